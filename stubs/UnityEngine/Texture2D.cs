// Stand-in for UnityEngine's Texture2D: a pixel array kept in memory with Unity's orientation
// (x = 0 is the left column, y = 0 the bottom row). LoadImage (host-facing, also what Unity's own
// LoadImage does) decodes PNG/JPG bytes with System.Drawing so GetPixel/GetPixels give the real pixels.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public sealed class Texture2D : Texture
	{
		Color[] m_Pixels;

		public Texture2D(int width, int height)
		{
			Allocate(width, height);
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			Allocate(width, height);
		}

		internal Texture2D() : this(0, 0)
		{
		}

		public override int width { get { return m_Width; } set { Allocate(value, m_Height); } }
		public override int height { get { return m_Height; } set { Allocate(m_Width, value); } }

		void Allocate(int w, int h)
		{
			m_Width = Math.Max(0, w);
			m_Height = Math.Max(0, h);
			m_Pixels = new Color[m_Width * m_Height];
		}

		// Outside the texture, x and y repeat or clamp by wrapMode; an empty texture gives clear.
		public Color GetPixel(int x, int y)
		{
			if (m_Width == 0 || m_Height == 0)
				return Color.clear;
			return m_Pixels[Wrap(y, m_Height) * m_Width + Wrap(x, m_Width)];
		}

		int Wrap(int v, int size)
		{
			if (wrapMode == TextureWrapMode.Clamp)
				return v < 0 ? 0 : (v >= size ? size - 1 : v);
			v %= size;
			return v < 0 ? v + size : v;
		}

		public Color[] GetPixels()
		{
			return (Color[])m_Pixels.Clone();
		}

		// The block row by row from its bottom row.
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] block = new Color[Math.Max(0, blockWidth) * Math.Max(0, blockHeight)];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					block[j * blockWidth + i] = GetPixel(x + i, y + j);
			return block;
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && x < m_Width && y >= 0 && y < m_Height)
				m_Pixels[y * m_Width + x] = color;
		}

		public void SetPixels(Color[] colors)
		{
			Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length));
		}

		public void Apply()
		{
		}

		// There is no screen to read: the pixels stay as they are.
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		// Decodes PNG or JPG bytes into this texture, which takes the image's size. False (and the
		// texture unchanged) when the bytes are not an image.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length == 0)
				return false;
			try
			{
				using (MemoryStream stream = new MemoryStream(data))
				using (Bitmap bitmap = new Bitmap(stream))
				{
					int w = bitmap.Width, h = bitmap.Height;
					BitmapData locked = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
					byte[] bgra = new byte[w * 4];
					Color[] pixels = new Color[w * h];
					for (int row = 0; row < h; row++)
					{
						Marshal.Copy(locked.Scan0 + row * locked.Stride, bgra, 0, w * 4);
						// Bitmap rows go top down, Unity's bottom up.
						int y = h - 1 - row;
						for (int x = 0; x < w; x++)
						{
							int k = x * 4;
							pixels[y * w + x] = new Color32(bgra[k + 2], bgra[k + 1], bgra[k], bgra[k + 3]);
						}
					}
					bitmap.UnlockBits(locked);
					m_Width = w;
					m_Height = h;
					m_Pixels = pixels;
				}
				return true;
			}
			catch (ArgumentException)
			{
				return false;
			}
			catch (ExternalException)
			{
				return false;
			}
		}

		public byte[] EncodeToPNG()
		{
			using (Bitmap bitmap = new Bitmap(Math.Max(1, m_Width), Math.Max(1, m_Height), PixelFormat.Format32bppArgb))
			{
				if (m_Width > 0 && m_Height > 0)
				{
					BitmapData locked = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, m_Width, m_Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
					byte[] bgra = new byte[m_Width * 4];
					for (int row = 0; row < m_Height; row++)
					{
						int y = m_Height - 1 - row;
						for (int x = 0; x < m_Width; x++)
						{
							Color32 c = m_Pixels[y * m_Width + x];
							int k = x * 4;
							bgra[k] = c.b;
							bgra[k + 1] = c.g;
							bgra[k + 2] = c.r;
							bgra[k + 3] = c.a;
						}
						Marshal.Copy(bgra, 0, locked.Scan0 + row * locked.Stride, m_Width * 4);
					}
					bitmap.UnlockBits(locked);
				}
				using (MemoryStream stream = new MemoryStream())
				{
					bitmap.Save(stream, ImageFormat.Png);
					return stream.ToArray();
				}
			}
		}

		// Packs the textures into this one (rows of textures, padding pixels apart, a power-of-two size
		// up to maximumAtlasSize; halved until they fit) and returns each one's place as a 0..1 rect.
		public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize)
		{
			int scale = 1;
			while (true)
			{
				int[] px = new int[textures.Length];
				int[] py = new int[textures.Length];
				int atlasW, atlasH;
				if (TryPack(textures, scale, padding, maximumAtlasSize, px, py, out atlasW, out atlasH))
				{
					Allocate(atlasW, atlasH);
					Rect[] rects = new Rect[textures.Length];
					for (int t = 0; t < textures.Length; t++)
					{
						Texture2D tex = textures[t];
						int w = Math.Max(1, tex.m_Width / scale), h = Math.Max(1, tex.m_Height / scale);
						for (int j = 0; j < h; j++)
							for (int i = 0; i < w; i++)
								SetPixel(px[t] + i, py[t] + j, tex.GetPixel(i * scale, j * scale));
						rects[t] = new Rect(px[t] / (float)atlasW, py[t] / (float)atlasH, w / (float)atlasW, h / (float)atlasH);
					}
					return rects;
				}
				scale *= 2;
				if (scale > 1 << 16)
				{
					Allocate(0, 0);
					return new Rect[textures.Length];
				}
			}
		}

		static bool TryPack(Texture2D[] textures, int scale, int padding, int maxSize, int[] px, int[] py, out int atlasW, out int atlasH)
		{
			int widest = 1;
			foreach (Texture2D tex in textures)
				widest = Math.Max(widest, Math.Max(1, tex.m_Width / scale));
			for (atlasW = NextPowerOfTwo(widest); atlasW <= maxSize; atlasW *= 2)
			{
				int x = 0, y = 0, rowHeight = 0;
				for (int t = 0; t < textures.Length; t++)
				{
					int w = Math.Max(1, textures[t].m_Width / scale), h = Math.Max(1, textures[t].m_Height / scale);
					if (x > 0 && x + w > atlasW)
					{
						x = 0;
						y += rowHeight + padding;
						rowHeight = 0;
					}
					px[t] = x;
					py[t] = y;
					x += w + padding;
					rowHeight = Math.Max(rowHeight, h);
				}
				atlasH = NextPowerOfTwo(Math.Max(1, y + rowHeight));
				if (atlasH <= maxSize && atlasH <= atlasW)
					return true;
			}
			atlasW = atlasH = 0;
			return false;
		}

		static int NextPowerOfTwo(int v)
		{
			int p = 1;
			while (p < v)
				p *= 2;
			return p;
		}
	}
}
