// Stand-in for Android.Graphics' Bitmap and BitmapFactory, the members ImageServices calls: a bitmap
// is only its size (read from a PNG file's header); scaling changes the size; Compress writes a blank
// white PNG of that size.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Android.Graphics
{
    public class Bitmap
    {
        Bitmap(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }

        public sealed class CompressFormat
        {
            public static readonly CompressFormat Jpeg = new CompressFormat();
            public static readonly CompressFormat Png = new CompressFormat();
            public static readonly CompressFormat Webp = new CompressFormat();
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            return new Bitmap(dstWidth, dstHeight);
        }

        internal static Bitmap OfSize(int width, int height)
        {
            return new Bitmap(width, height);
        }

        // Whatever the format asked, the stream gets a white PNG of the bitmap's size.
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var rows = new byte[Height * (1 + Width * 3)];
            for (int i = 0; i < rows.Length; i++)
            {
                rows[i] = (byte)(i % (1 + Width * 3) == 0 ? 0 : 0xFF);
            }

            var data = new MemoryStream();
            using (var zlib = new ZLibStream(data, CompressionLevel.Fastest, true))
            {
                zlib.Write(rows, 0, rows.Length);
            }

            var header = new byte[13];
            BigEndian(header, 0, (uint)Width);
            BigEndian(header, 4, (uint)Height);
            header[8] = 8;
            header[9] = 2;
            stream.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            Chunk(stream, "IHDR", header);
            Chunk(stream, "IDAT", data.ToArray());
            Chunk(stream, "IEND", new byte[0]);
            return true;
        }

        static void Chunk(Stream stream, string type, byte[] data)
        {
            var chunk = new byte[12 + data.Length];
            BigEndian(chunk, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
            Buffer.BlockCopy(data, 0, chunk, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= chunk[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }

            BigEndian(chunk, 8 + data.Length, ~crc);
            stream.Write(chunk, 0, chunk.Length);
        }

        static void BigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }

    public static class BitmapFactory
    {
        // The size from a PNG's IHDR; null for a file that is not a PNG, as Android gives for a
        // file it cannot decode.
        public static Bitmap DecodeFile(string pathName)
        {
            var bytes = File.ReadAllBytes(pathName);
            if (bytes.Length < 24 || bytes[1] != 'P' || bytes[2] != 'N' || bytes[3] != 'G')
            {
                return null;
            }

            return Bitmap.OfSize(ReadBigEndian(bytes, 16), ReadBigEndian(bytes, 20));
        }

        static int ReadBigEndian(byte[] bytes, int offset)
        {
            return (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
        }
    }
}
