// Part of the stand-in for the Unity engine (not the engine): assets - materials, shaders,
// textures as pixel buffers with a real PNG encoder, text assets, audio clips and fonts.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		/// <summary>Every shader name is known; the same name gives the same shader.</summary>
		public static Shader Find(string name)
		{
			Shader s;
			// Unity's Shader.Find gives null for an unknown name, but here any name makes a
			// shader.
			if (!shaders.TryGetValue(name, out s))
			{
				s = new Shader();
				s.name = name;
				shaders[name] = s;
			}
			return s;
		}
	}

	public sealed class Material : Object
	{
		internal Renderer owner;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Shader shader;

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			name = source.name;
			CopyPropertiesFromMaterial(source);
		}

		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }

		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : new Color(0, 0, 0, 0);
		}

		/// <summary>Takes the shader and every property of the other material.</summary>
		public void CopyPropertiesFromMaterial(Material source)
		{
			shader = source.shader;
			colors = new Dictionary<string, Color>(source.colors);
		}
	}

	public enum TextureFormat { ARGB32 = 5, RGB24 = 3 }
	public enum TextureWrapMode { Repeat }

	public class Texture : Object
	{
		public TextureWrapMode wrapMode;
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	/// <summary>A pixel buffer, row 0 at the bottom.</summary>
	public sealed class Texture2D : Texture
	{
		internal Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

		/// <summary>
		/// format and mipmap are ignored here: every texture keeps plain Colors with no mip levels,
		/// unlike Unity.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
			for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color(1, 1, 1, 1);
		}

		/// <summary>Coordinates outside the texture wrap around.</summary>
		public void SetPixel(int x, int y, Color color) { pixels[Index(x, y)] = color; }

		int Index(int x, int y)
		{
			return (((y % height) + height) % height) * width + ((x % width) + width) % width;
		}

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
		/// <summary>
		/// Empty here; in Unity, Apply uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply() { }

		/// <summary>Copies the active render texture's pixels in; with none active, nothing changes.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture rt = RenderTexture.active;
			// Unity reads from the screen when no render texture is active; this stub keeps the
			// pixels unchanged.
			if (rt == null) return;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
				{
					int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
					if (sx < rt.width && sy < rt.height && dx < width && dy < height)
						pixels[dy * width + dx] = rt.pixels[sy * rt.width + sx];
				}
		}

		/// <summary>An 8 bit RGBA PNG of the pixels.</summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				for (int y = height - 1; y >= 0; y--)
				{
					z.WriteByte(0);
					for (int x = 0; x < width; x++)
					{
						Color c = pixels[y * width + x];
						z.WriteByte(Byte(c.r)); z.WriteByte(Byte(c.g)); z.WriteByte(Byte(c.b)); z.WriteByte(Byte(c.a));
					}
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			BigEndian(header, 0, (uint)width);
			BigEndian(header, 4, (uint)height);
			header[8] = 8;
			header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte Byte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255); }

		static void BigEndian(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] b = new byte[12 + data.Length];
			BigEndian(b, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
			Array.Copy(data, 0, b, 8, data.Length);
			uint crc = 0xffffffff;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
			}
			BigEndian(b, 8 + data.Length, crc ^ 0xffffffff);
			s.Write(b, 0, b.Length);
		}
	}

	public sealed class RenderTexture : Texture
	{
		internal Color[] pixels;

		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}
	}

	public static class Graphics
	{
		/// <summary>Copies the texture's pixels into the render texture, scaled to its size.</summary>
		public static void Blit(Texture source, RenderTexture dest)
		{
			Texture2D src = source as Texture2D;
			// Unity also blits from render textures and, with a null dest, to the screen; this
			// stub copies only from a Texture2D source.
			if (src == null || dest == null) return;
			for (int y = 0; y < dest.height; y++)
				for (int x = 0; x < dest.width; x++)
					dest.pixels[y * dest.width + x] = src.pixels[(y * src.height / dest.height) * src.width + x * src.width / dest.width];
		}
	}

	public sealed class TextAsset : Object
	{
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }

		public string text = "";
	}

	public sealed class AudioClip : Object
	{
		public AudioClip() { }
		public AudioClip(string name) { this.name = name; }
	}

	public sealed class Font : Object { }
}
