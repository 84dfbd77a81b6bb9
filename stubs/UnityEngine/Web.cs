// Part of the stand-in for the Unity engine (not the engine): downloads (WWW) and asset bundles,
// which here are zip files.
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public enum ThreadPriority { Low = 0 }

	/// <summary>Reads a file path, a file:// URL or an http(s):// URL (GET, or POST with a body).
	/// The request is made at once in the constructor, so it is done when that returns.</summary>
	public sealed class WWW
	{
		static readonly HttpClient http = new HttpClient();

		public byte[] bytes = new byte[0];
		public string error;
		public bool isDone;
		public float progress;
		public ThreadPriority threadPriority;
		AssetBundle bundle;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, byte[] postData)
		{
			try
			{
				if (url.StartsWith("http://") || url.StartsWith("https://"))
				{
					HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
					if (postData != null)
					{
						request.Content = new ByteArrayContent(postData);
						request.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
					}
					HttpResponseMessage response = http.Send(request);
					bytes = response.Content.ReadAsByteArrayAsync().Result;
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				else
				{
					string path = url.StartsWith("file://") ? url.Substring(7) : url;
					if (!File.Exists(path)) error = "Couldn't open file " + path;
					else bytes = File.ReadAllBytes(path);
				}
			}
			catch (Exception e)
			{
				error = e.GetBaseException().Message;
			}
			isDone = true;
			progress = 1f;
		}

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		/// <summary>The bundle in the downloaded zip; null when it is not one.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && error == null) bundle = AssetBundle.FromZip(bytes);
				return bundle;
			}
		}
	}

	public sealed class AssetBundleRequest
	{
		public Object asset;
	}

	/// <summary>A zip: text entries (metadata.xml among them) become TextAssets named without
	/// the extension; any other entry is a blank object of the engine type its extension names
	/// (png/jpg Texture2D, mat Material, wav/ogg/mp3 AudioClip, guiskin GUISkin, prefab/fbx a
	/// prefab GameObject, or the type's own name such as .texture2d).</summary>
	public sealed class AssetBundle : Object
	{
		System.Collections.Generic.List<Object> assets = new System.Collections.Generic.List<Object>();

		internal static AssetBundle FromZip(byte[] data)
		{
			AssetBundle b = new AssetBundle();
			try
			{
				using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry e in zip.Entries)
					{
						if (e.Name.Length == 0) continue;
						string name = Path.GetFileNameWithoutExtension(e.Name);
						string ext = Path.GetExtension(e.Name).TrimStart('.').ToLowerInvariant();
						Object o = Blank(ext, name);
						if (o is TextAsset)
						{
							using (StreamReader r = new StreamReader(e.Open(), Encoding.UTF8)) ((TextAsset)o).text = r.ReadToEnd();
						}
						o.name = name;
						b.assets.Add(o);
					}
				}
			}
			catch (InvalidDataException)
			{
				return null;
			}
			return b;
		}

		static Object Blank(string ext, string name)
		{
			switch (ext)
			{
				case "png": case "jpg": case "jpeg": return new Texture2D(1, 1);
				case "mat": return new Material((Shader)null);
				case "wav": case "ogg": case "mp3": return new AudioClip();
				case "prefab": case "fbx": case "gameobject": return Engine.Prefab(name);
			}
			foreach (Type t in typeof(Object).Assembly.GetTypes())
			{
				if (typeof(Object).IsAssignableFrom(t) && !t.IsAbstract && t.Name.ToLowerInvariant() == ext && t.GetConstructor(Type.EmptyTypes) != null)
					return (Object)Activator.CreateInstance(t);
			}
			return new TextAsset();
		}

		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			AssetBundleRequest r = new AssetBundleRequest();
			r.asset = assets.Find(a => a.name == name && type.IsInstanceOfType(a));
			return r;
		}
	}
}
