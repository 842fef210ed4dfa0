// Stand-in for the game engine: the PNG reading and writing behind Texture2D.LoadImage and
// EncodeToPNG (8-bit, non-interlaced images; the engine's rows run bottom to top).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    static class Png
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static uint[] crcTable;

        public static byte[] Encode(int width, int height, Color[] pixels)
        {
            var raw = new MemoryStream();
            for (int row = height - 1; row >= 0; row--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[row * width + x];
                    raw.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4);
                }
            }
            var compressed = new MemoryStream();
            using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true)) raw.WriteTo(zlib);

            var png = new MemoryStream();
            png.Write(Signature, 0, Signature.Length);
            var header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        public static bool TryDecode(byte[] data, out int width, out int height, out Color[] pixels)
        {
            width = height = 0;
            pixels = null;
            // Only PNG data is accepted, whereas Unity's LoadImage also reads JPG data.
            if (data == null || data.Length < 8 || !data.AsSpan(0, 8).SequenceEqual(Signature)) return false;
            int bitDepth = 0, colorType = 0, interlace = 0;
            byte[] palette = null;
            var idat = new MemoryStream();
            for (int at = 8; at + 8 <= data.Length;)
            {
                int length = (int)ReadBigEndian(data, at);
                string type = Encoding.ASCII.GetString(data, at + 4, 4);
                int body = at + 8;
                if (body + length > data.Length) return false;
                if (type == "IHDR")
                {
                    width = (int)ReadBigEndian(data, body);
                    height = (int)ReadBigEndian(data, body + 4);
                    bitDepth = data[body + 8];
                    colorType = data[body + 9];
                    interlace = data[body + 12];
                }
                else if (type == "PLTE") palette = data.AsSpan(body, length).ToArray();
                else if (type == "IDAT") idat.Write(data, body, length);
                else if (type == "IEND") break;
                at = body + length + 4;
            }
            int channels = colorType switch { 0 => 1, 2 => 3, 3 => 1, 4 => 2, 6 => 4, _ => 0 };
            if (bitDepth != 8 || interlace != 0 || channels == 0 || width <= 0 || height <= 0) return false;

            int stride = width * channels;
            var raw = new byte[(stride + 1) * height];
            idat.Position = 0;
            using (var zlib = new ZLibStream(idat, CompressionMode.Decompress))
            {
                int read = 0, n;
                while (read < raw.Length && (n = zlib.Read(raw, read, raw.Length - read)) > 0) read += n;
                if (read < raw.Length) return false;
            }

            pixels = new Color[width * height];
            var previous = new byte[stride];
            var line = new byte[stride];
            for (int row = 0; row < height; row++)
            {
                int filter = raw[row * (stride + 1)];
                Array.Copy(raw, row * (stride + 1) + 1, line, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int left = i >= channels ? line[i - channels] : 0, up = previous[i], upLeft = i >= channels ? previous[i - channels] : 0;
                    int add = filter switch
                    {
                        1 => left,
                        2 => up,
                        3 => (left + up) / 2,
                        4 => Paeth(left, up, upLeft),
                        _ => 0,
                    };
                    line[i] = (byte)(line[i] + add);
                }
                for (int x = 0; x < width; x++)
                {
                    int p = x * channels;
                    Color32 c = colorType switch
                    {
                        0 => new Color32(line[p], line[p], line[p], 255),
                        2 => new Color32(line[p], line[p + 1], line[p + 2], 255),
                        3 => palette != null && line[p] * 3 + 2 < palette.Length
                            ? new Color32(palette[line[p] * 3], palette[line[p] * 3 + 1], palette[line[p] * 3 + 2], 255)
                            : new Color32(0, 0, 0, 255),
                        4 => new Color32(line[p], line[p], line[p], line[p + 1]),
                        _ => new Color32(line[p], line[p + 1], line[p + 2], line[p + 3]),
                    };
                    pixels[(height - 1 - row) * width + x] = c;
                }
                (previous, line) = (line, previous);
            }
            return true;
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        static void WriteChunk(Stream png, string type, byte[] body)
        {
            var length = new byte[4];
            WriteBigEndian(length, 0, (uint)body.Length);
            png.Write(length, 0, 4);
            byte[] typeAndBody = new byte[4 + body.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, typeAndBody, 0);
            body.CopyTo(typeAndBody, 4);
            png.Write(typeAndBody, 0, typeAndBody.Length);
            var crc = new byte[4];
            WriteBigEndian(crc, 0, Crc(typeAndBody));
            png.Write(crc, 0, 4);
        }

        static uint Crc(byte[] bytes)
        {
            if (crcTable == null)
            {
                crcTable = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    crcTable[n] = c;
                }
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in bytes) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }

        static void WriteBigEndian(byte[] buffer, int at, uint value)
        {
            buffer[at] = (byte)(value >> 24);
            buffer[at + 1] = (byte)(value >> 16);
            buffer[at + 2] = (byte)(value >> 8);
            buffer[at + 3] = (byte)value;
        }

        static uint ReadBigEndian(byte[] buffer, int at)
            => (uint)(buffer[at] << 24 | buffer[at + 1] << 16 | buffer[at + 2] << 8 | buffer[at + 3]);
    }
}
