// Stands in for Android.Graphics: BitmapFactory reads only the width and height from a PNG or JPEG header (no pixels
// are decoded); Color is only carried, since nothing is drawn on this host.
using System.Linq;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb)
        {
        }
    }

    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }
    }

    public static class BitmapFactory
    {
        static readonly byte[] PngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        // Null when the bytes are neither a PNG nor a JPEG, as Android answers for data it cannot decode.
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            var end = offset + length;

            if (length >= 24 && data.Skip(offset).Take(8).SequenceEqual(PngSignature))
            {
                return new Bitmap(ReadInt32(data, offset + 16), ReadInt32(data, offset + 20));
            }

            if (length < 4 || data[offset] != 0xFF || data[offset + 1] != 0xD8)
            {
                return null;
            }

            // JPEG: walk the segments up to a start-of-frame marker, which holds the height and then the width.
            for (var i = offset + 2; i + 9 < end && data[i] == 0xFF;)
            {
                var marker = data[i + 1];

                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    return new Bitmap(ReadUInt16(data, i + 7), ReadUInt16(data, i + 5));
                }

                i += marker == 0xFF ? 1 : 2 + ReadUInt16(data, i + 2);
            }

            return null;
        }

        static int ReadUInt16(byte[] data, int index)
        {
            return (data[index] << 8) | data[index + 1];
        }

        static int ReadInt32(byte[] data, int index)
        {
            return (ReadUInt16(data, index) << 16) | ReadUInt16(data, index + 2);
        }
    }
}
