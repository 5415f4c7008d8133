// Stand-in for the Unity engine's assets: Texture2D is a real pixel buffer whose PNG and JPG
// coding hands on to StbImageSharp and StbImageWriteSharp; Resources.Load builds prefabs from
// Resources/<path>.prefab and gives a blank placeholder, named after its path, for missing art.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public enum TextureFormat { DXT1, RGB24, ARGB32 }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		internal bool blank;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}
		/// <summary>
		/// The format, mipmap and linear arguments are ignored: every texture holds full RGBA float
		/// colours.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height) { }

		internal static Texture2D Placeholder(string name) { return new Texture2D(64, 64) { name = name }; }
		internal static Texture2D Blank() { return new Texture2D(64, 64) { blank = true }; }

		// Rows run from the bottom up, as in Unity.
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[x + y * width] = c; }
		/// <summary>
		/// Apply and Compress do nothing here, whereas in Unity Apply uploads the pixels to the GPU
		/// and Compress changes the format; pixels set here can be read at once without Apply.
		/// </summary>
		public void Apply() { }
		public void Compress(bool highQuality) { }

		public bool LoadImage(byte[] data)
		{
			ImageResult image;
			try { image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			width = image.Width;
			height = image.Height;
			pixels = new Color[width * height];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					int i = (x + (height - 1 - y) * width) * 4;
					pixels[x + y * width] = new Color(image.Data[i] / 255f, image.Data[i + 1] / 255f, image.Data[i + 2] / 255f, image.Data[i + 3] / 255f);
				}
			return true;
		}

		byte[] Rgba()
		{
			byte[] data = new byte[width * height * 4];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Color c = pixels[x + (height - 1 - y) * width];
					int i = (x + y * width) * 4;
					data[i] = Byte(c.r); data[i + 1] = Byte(c.g); data[i + 2] = Byte(c.b); data[i + 3] = Byte(c.a);
				}
			return data;
		}

		static byte Byte(float f) { return (byte)Math.Clamp((int)Math.Round(f * 255f), 0, 255); }

		public byte[] EncodeToPNG()
		{
			var stream = new MemoryStream();
			new ImageWriter().WritePng(Rgba(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
			return stream.ToArray();
		}

		public byte[] EncodeToJPG()
		{
			var stream = new MemoryStream();
			new ImageWriter().WriteJpg(Rgba(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, 75);
			return stream.ToArray();
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public Vector2 pivot;
		internal static Sprite Placeholder(string name) { Texture2D t = Texture2D.Placeholder(name); return new Sprite { name = name, texture = t, rect = new Rect(0, 0, t.width, t.height), pivot = new Vector2(t.width / 2f, t.height / 2f) }; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = texture.name, texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) }; }
	}

	public class AudioClip : Object { }

	public static class Resources
	{
		static readonly Dictionary<string, Object> art = new Dictionary<string, Object>();

		public static Object Load(string path) { return Player.LoadPrefab(path); }

		public static Object Load(string path, Type type)
		{
			// Load(path), and Load of GameObject or Object, find only prefab files here, while in
			// Unity they load any asset at that path.
			if (type == typeof(GameObject) || type == typeof(Object)) return Player.LoadPrefab(path);
			string key = type.Name + ":" + path;
			if (!art.TryGetValue(key, out Object asset))
			{
				if (type == typeof(Texture2D) || type == typeof(Texture)) asset = Texture2D.Placeholder(path);
				else if (type == typeof(Sprite)) asset = Sprite.Placeholder(path);
				else if (type == typeof(AudioClip)) asset = new AudioClip { name = path };
				art[key] = asset;
			}
			return asset;
		}

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
	}
}
