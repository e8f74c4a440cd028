// Stand-in for the Unity engine: Texture and Texture2D, with real pixel storage and PNG encoding.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width
		{
			get { return 0; }
		}

		public virtual int height
		{
			get { return 0; }
		}
	}

	public sealed class Texture2D : Texture
	{
		int w;
		int h;
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			Allocate(width, height);
		}

		public override int width
		{
			get { return w; }
		}

		public override int height
		{
			get { return h; }
		}

		void Allocate(int width, int height)
		{
			w = Math.Max(width, 0);
			h = Math.Max(height, 0);
			pixels = new Color[w * h];
		}

		// Coordinates outside the texture repeat, as with the default wrap mode.
		int Index(int x, int y)
		{
			x %= w;
			y %= h;
			if (x < 0)
			{
				x += w;
			}
			if (y < 0)
			{
				y += h;
			}
			return y * w + x;
		}

		public Color GetPixel(int x, int y)
		{
			if (pixels.Length == 0)
			{
				return new Color(0f, 0f, 0f, 0f);
			}
			return pixels[Index(x, y)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (pixels.Length == 0)
			{
				return;
			}
			pixels[Index(x, y)] = color;
		}

		// Row by row from the bottom row up.
		public Color[] GetPixels()
		{
			return (Color[])pixels.Clone();
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
			{
				for (int i = 0; i < blockWidth; i++)
				{
					// Pixels outside the texture wrap around through Index, so an out-of-bounds
					// block reads repeated pixels, where Unity reports an out-of-bounds error.
					block[j * blockWidth + i] = GetPixel(x + i, y + j);
				}
			}
			return block;
		}

		public void SetPixels(Color[] colors)
		{
			if (colors == null || colors.Length < pixels.Length)
			{
				throw new ArgumentException("Array size must be at least width*height");
			}
			Array.Copy(colors, pixels, pixels.Length);
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors == null || colors.Length < blockWidth * blockHeight)
			{
				throw new ArgumentException("Array size must be at least blockWidth*blockHeight");
			}
			for (int j = 0; j < blockHeight; j++)
			{
				for (int i = 0; i < blockWidth; i++)
				{
					// Writes outside the texture wrap onto the opposite edge, where Unity reports
					// an out-of-bounds error.
					SetPixel(x + i, y + j, colors[j * blockWidth + i]);
				}
			}
		}

		// The pixels live on the CPU side only; there is nothing to upload.
		public void Apply()
		{
		}

		// The contents after a resize are cleared, as the engine leaves them undefined.
		public bool Resize(int width, int height)
		{
			Allocate(width, height);
			return true;
		}

		// An 8-bit RGBA PNG, top row first.
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + w * 4];
				for (int y = h - 1; y >= 0; y--)
				{
					for (int x = 0; x < w; x++)
					{
						Color c = pixels[y * w + x];
						row[1 + x * 4] = ToByte(c.r);
						row[2 + x * 4] = ToByte(c.g);
						row[3 + x * 4] = ToByte(c.b);
						row[4 + x * 4] = ToByte(c.a);
					}
					z.Write(row, 0, row.Length);
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			WriteInt(header, 0, w);
			WriteInt(header, 4, h);
			header[8] = 8;
			header[9] = 6;
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", raw.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte ToByte(float v)
		{
			return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);
		}

		static void WriteInt(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] chunk = new byte[12 + data.Length];
			WriteInt(chunk, 0, data.Length);
			for (int i = 0; i < 4; i++)
			{
				chunk[4 + i] = (byte)type[i];
			}
			Array.Copy(data, 0, chunk, 8, data.Length);
			WriteInt(chunk, 8 + data.Length, (int)Crc(chunk, 4, 4 + data.Length));
			s.Write(chunk, 0, chunk.Length);
		}

		static uint[] crcTable;

		static uint Crc(byte[] data, int offset, int count)
		{
			if (crcTable == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
					{
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					}
					table[n] = c;
				}
				crcTable = table;
			}
			uint crc = 0xFFFFFFFFu;
			for (int i = offset; i < offset + count; i++)
			{
				crc = crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			}
			return crc ^ 0xFFFFFFFFu;
		}
	}
}
