/*
 * Holds named int and float values in memory only as encrypted text. Each setter formats the
 * number with the invariant culture and encrypts its UTF-16 bytes with Rijndael, using k2 as the
 * key and k1 as the IV. It stores the Base64 result in one of two hashtables, and the getters and
 * Add methods reverse those steps. The single shared instance is created on first use of Instance
 * or createInstance.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Globalization;

namespace TorroNor
{
	public class SafeMemory
	{
		#region Singleton
		
		public static SafeMemory _instance;
		
		public static SafeMemory Instance { 
			get{ 
				return createInstance();
			}
			
		}
		#endregion
		
		static string k1 = "1234567812345678"; //16 chars = 128 bits
		static string k2 = "12345678123456781234567812345678"; //32 chars = 256 bits
		
		Hashtable hashFloats = new Hashtable();
		Hashtable hashInts = new Hashtable();
		
		public SafeMemory() {}

		public static SafeMemory createInstance()
		{
			if(_instance==null)
			{
				_instance = new SafeMemory();
			}
			return _instance;
		}
		
		#region Accessors
		
		public float AddToFloat(string name, float value)
		{
			// A missing name counts as zero, so the first AddToFloat just stores the given value.
			if(hashFloats[name] == null)
				return SetFloat(name, value);
			string decrypted = Decrypt(hashFloats[name].ToString());
			// Using the invariant culture on both write and read keeps "1.5" from being misread
			// under a locale that uses a decimal comma.
			float old = float.Parse(decrypted, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
		
			return SetFloat(name, old + value);
		}
		
		public float SetFloat(string name, float value)
		{
			hashFloats[name] = Encrypt(value.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
			return value;
		}
		
		public float GetFloat(string name)
		{
			// Unknown names hold null, which reads back as 0.
			string val = (string)hashFloats[name];
			
			if(!String.IsNullOrEmpty(val))
				return float.Parse(Decrypt(val), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
			return 0f;
		}
		
		
		public int AddToInt(string name, int value)
		{
			if(hashInts[name] == null)
				return SetInt(name, value);
			string decrypted = Decrypt((string)hashInts[name]);
			int old = int.Parse(decrypted, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
			
			return SetInt(name, old + value);
		}
		
		public int SetInt(string name, int value)
		{
			hashInts[name] = Encrypt(value.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
			return value;
		}
		
		public int GetInt(string name)
		{
			string val = (string)hashInts[name];
		
			if(!String.IsNullOrEmpty(val))
				return int.Parse(Decrypt(val), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
			return 0;
		}
		
		
		#endregion
		#region Helper Functions
		
		static string Encrypt(string data)
		{
			if(String.IsNullOrEmpty(data)) return "";

			Rijndael rCipher = Rijndael.Create();	
			rCipher.Padding = PaddingMode.PKCS7;
			rCipher.IV = Encoding.ASCII.GetBytes(k1);
			rCipher.Key = Encoding.ASCII.GetBytes(k2);		
			
			byte[] toEncrypt = Encoding.Unicode.GetBytes(data);		
					
			MemoryStream ms=new MemoryStream();
		   	CryptoStream cs=new CryptoStream(ms,rCipher.CreateEncryptor(),CryptoStreamMode.Write);					 
			cs.Write(toEncrypt,0,toEncrypt.Length);
			// FlushFinalBlock writes the last PKCS7-padded block; e.g. "5" is 2 UTF-16 bytes,
			// padded to 16, which Base64 turns into 24 characters.
			cs.FlushFinalBlock();
			cs.Close();
			
			// ToArray still works after closing the crypto stream has also closed the
			// MemoryStream.
			byte[] encrypted = ms.ToArray();
			ms.Close();
			
			return Convert.ToBase64String(encrypted);
		}
		
		static string Decrypt( string data)
		{
			if(String.IsNullOrEmpty(data)) return "";
			
			byte[] encryptedBytes=Convert.FromBase64String(data);
			// Any real ciphertext is a whole number of 16-byte blocks, so shorter input is refused
			// before decrypting.
			if(encryptedBytes.Length<8) {
				throw new ArgumentException("Invalid input data");
			}
			
			Rijndael rCipher = Rijndael.Create();	
			rCipher.Padding = PaddingMode.PKCS7;
			rCipher.IV = Encoding.ASCII.GetBytes(k1);
			rCipher.Key = Encoding.ASCII.GetBytes(k2);
				
			MemoryStream ms=new MemoryStream();
			CryptoStream cs=new CryptoStream(ms,rCipher.CreateDecryptor(),CryptoStreamMode.Write);					
			cs.Write(encryptedBytes,0,encryptedBytes.Length);
			cs.FlushFinalBlock();
			cs.Close();
			
			byte[] decrypted=ms.ToArray();
			ms.Close();
			
			// Must match the Unicode encoding used in Encrypt, or the text comes back garbled.
			return Encoding.Unicode.GetString(decrypted);
		}
		
		#endregion
	}
}
