// Stand-in for the Unity engine's Texture, Texture2D and Sprite (UnityEngine): pixels held in memory, PNG/JPEG via StbImageSharp.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}

	public class Texture : Object
	{
		public Texture() { name = ""; }
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		int w, h;
		Color32[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// The mipChain argument is ignored and only the full-size pixels are kept, whereas Unity
		/// allocates mipmap levels when it is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			Allocate(width, height, textureFormat);
		}

		void Allocate(int width, int height, TextureFormat textureFormat)
		{
			w = width;
			h = height;
			format = textureFormat;
			pixels = new Color32[width * height];
		}

		public override int width { get { return w; } set { throw new NotSupportedException("Texture2D width is read-only"); } }
		public override int height { get { return h; } set { throw new NotSupportedException("Texture2D height is read-only"); } }
		public TextureFormat format { get; private set; }

		static Texture2D black;
		public static Texture2D blackTexture
		{
			get
			{
				if ((object)black == null || !black)
					black = new Texture2D(4, 4) { name = "UnityBlack" };
				return black;
			}
		}

		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Repeat)
			{
				x = ((x % w) + w) % w;
				y = ((y % h) + h) % h;
			}
			else
			{
				x = Math.Clamp(x, 0, w - 1);
				y = Math.Clamp(y, 0, h - 1);
			}
			return y * w + x;
		}

		Color32 Store(Color32 c)
		{
			if (format == TextureFormat.RGB24)
				c.a = 255;
			return c;
		}

		public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < w && y < h)
				pixels[y * w + x] = Store(color);
		}

		public Color[] GetPixels() { return GetPixels(0, 0, w, h); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			var result = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					result[j * blockWidth + i] = pixels[(y + j) * w + x + i];
			return result;
		}
		public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
		public bool Resize(int width, int height) { Allocate(width, height, format); return true; }

		public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			if (colors.Length < blockWidth * blockHeight)
				throw new ArgumentException("Array size must be at least width*height");
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					pixels[(y + j) * w + x + i] = Store(colors[j * blockWidth + i]);
		}
		public void SetPixels32(Color32[] colors)
		{
			if (colors.Length < pixels.Length)
				throw new ArgumentException("Array size must be at least width*height");
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = Store(colors[i]);
		}

		void CheckBlock(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > w || y + blockHeight > h)
				throw new ArgumentException("Texture rectangle is out of bounds (" + x + ", " + y + ", " + blockWidth + ", " + blockHeight + ") in a " + w + "x" + h + " texture");
		}

		/// <summary>
		/// This does nothing here, and the pixels stay readable even with makeNoLongerReadable set,
		/// whereas Unity uploads them to the GPU and, with that flag, frees the readable copy so
		/// later pixel reads fail.
		/// </summary>
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

		// Nothing is rendered here, so the screen holds the cleared (opaque black) frame.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++)
					SetPixel(destX + i, destY + j, Color.black);
		}

		public bool LoadImage(byte[] data)
		{
			ImageResult image;
			try
			{
				image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			}
			catch (Exception)
			{
				return false;
			}
			bool jpeg = data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8;
			Allocate(image.Width, image.Height, jpeg ? TextureFormat.RGB24 : TextureFormat.ARGB32);
			byte[] d = image.Data;
			for (int y = 0; y < h; y++)
			{
				int src = (h - 1 - y) * w * 4;
				for (int x = 0; x < w; x++, src += 4)
					pixels[y * w + x] = new Color32(d[src], d[src + 1], d[src + 2], d[src + 3]);
			}
			return true;
		}

		byte[] Rows(int components)
		{
			var data = new byte[w * h * components];
			int k = 0;
			for (int y = h - 1; y >= 0; y--)
				for (int x = 0; x < w; x++)
				{
					Color32 c = pixels[y * w + x];
					data[k++] = c.r;
					data[k++] = c.g;
					data[k++] = c.b;
					if (components == 4)
						data[k++] = c.a;
				}
			return data;
		}

		public byte[] EncodeToPNG()
		{
			bool alpha = format != TextureFormat.RGB24;
			using (var stream = new MemoryStream())
			{
				new ImageWriter().WritePng(Rows(alpha ? 4 : 3), w, h, alpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, stream);
				return stream.ToArray();
			}
		}

		public byte[] EncodeToJPG() { return EncodeToJPG(75); }
		public byte[] EncodeToJPG(int quality)
		{
			using (var stream = new MemoryStream())
			{
				new ImageWriter().WriteJpg(Rows(3), w, h, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, Math.Clamp(quality, 1, 100));
				return stream.ToArray();
			}
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		/// <summary>
		/// The rect and pivot are ignored, so the sprite always covers the whole texture, whereas
		/// Unity's Sprite.Create uses rect to choose the sprite's area and pivot as its origin.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, name = texture.name };
		}
	}
}
