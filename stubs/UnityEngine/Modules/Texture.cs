// Stand-in for Unity's Texture, Texture2D, RenderTexture, ImageConversion and Sprite: textures keep their size,
// format and pixels (row 0 at the bottom, as in Unity). PNG data is encoded and decoded (8-bit colour types);
// of JPEG data only the size is read, and EncodeToJPG writes PNG data (there is no JPEG encoder here).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }

        protected Texture()
        {
        }
    }

    public class RenderTexture : Texture
    {
        RenderTexture()
        {
            width = 256;
            height = 256;
        }
    }

    public class Texture2D : Texture
    {
        [NonSerialized] Color[] pixels;
        [NonSerialized] int w;
        [NonSerialized] int h;

        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Resize(width, height);
        }

        // A blank placeholder (missing art).
        Texture2D() : this(2, 2)
        {
        }

        public override int width
        {
            get { return w; }
            set { throw new Exception("Not implemented: Texture2D.width is read-only"); }
        }

        public override int height
        {
            get { return h; }
            set { throw new Exception("Not implemented: Texture2D.height is read-only"); }
        }

        public bool Resize(int width, int height)
        {
            w = Math.Max(1, width);
            h = Math.Max(1, height);
            pixels = new Color[w * h];
            return true;
        }

        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are always clamped in this stub; Unity clamps or repeats
            // them according to the texture's wrap mode.
            x = Mathf.Clamp(x, 0, w - 1);
            y = Mathf.Clamp(y, 0, h - 1);
            return pixels[y * w + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < w && y < h)
            {
                pixels[y * w + x] = color;
            }
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length)
            {
                throw new ArgumentException("Texture2D.SetPixels: size of data to be filled was larger than the size of data available");
            }
            Array.Copy(colors, pixels, colors.Length);
        }

        /// <summary>
        /// Empty in this stub, since the pixels live only in memory; Unity's Apply uploads the
        /// changed pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>
        /// Both arguments are ignored here. In Unity, makeNoLongerReadable set to true drops the
        /// CPU copy, and reading pixels afterwards fails.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false)
        {
        }

        public bool LoadImage(byte[] data)
        {
            return LoadImage(data, false);
        }

        /// <summary>
        /// markNonReadable is ignored here, so the texture stays readable, unlike Unity.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            int width, height;
            Color[] decoded;
            if (data == null || !ImageCodec.Decode(data, out width, out height, out decoded))
            {
                return false;
            }
            w = width;
            h = height;
            pixels = decoded;
            return true;
        }

        public byte[] EncodeToPNG()
        {
            return ImageCodec.EncodePng(w, h, pixels);
        }

        public byte[] EncodeToJPG()
        {
            return EncodeToPNG();
        }
    }

    public static class ImageConversion
    {
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            return tex.EncodeToPNG();
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public Rect textureRect
        {
            get { return rect; }
        }

        // A blank placeholder (missing art): a sprite over a blank texture.
        Sprite()
        {
            texture = (Texture2D)Activator.CreateInstance(typeof(Texture2D), true);
            rect = new Rect(0, 0, texture.width, texture.height);
            pixelsPerUnit = 100f;
        }

        Sprite(Texture2D texture, Rect rect, float pixelsPerUnit)
        {
            this.texture = texture;
            this.rect = rect;
            this.pixelsPerUnit = pixelsPerUnit;
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null)
            {
                throw new ArgumentNullException("texture");
            }
            // The pivot is dropped in this stub; Unity keeps it as Sprite.pivot.
            return new Sprite(texture, rect, pixelsPerUnit);
        }
    }

    // PNG reading and writing (8-bit grey, RGB, palette, grey+alpha and RGBA, not interlaced) and the size
    // of a JPEG.
    static class ImageCodec
    {
        static readonly byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static uint[] crcTable;

        internal static bool Decode(byte[] data, out int width, out int height, out Color[] pixels)
        {
            width = height = 0;
            pixels = null;
            if (data.Length > 8 && Starts(data, signature))
            {
                return DecodePng(data, out width, out height, out pixels);
            }
            if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8 && JpegSize(data, out width, out height))
            {
                // JPEG pixels are not decoded in this stub: the image is grey at the size read
                // from the header, while Unity decodes them.
                pixels = new Color[width * height];
                for (int i = 0; i < pixels.Length; i++)
                {
                    pixels[i] = Color.gray;
                }
                return true;
            }
            return false;
        }

        static bool Starts(byte[] data, byte[] prefix)
        {
            for (int i = 0; i < prefix.Length; i++)
            {
                if (data[i] != prefix[i])
                {
                    return false;
                }
            }
            return true;
        }

        static int Int32BE(byte[] d, int p)
        {
            return (d[p] << 24) | (d[p + 1] << 16) | (d[p + 2] << 8) | d[p + 3];
        }

        static bool JpegSize(byte[] d, out int width, out int height)
        {
            width = height = 0;
            int p = 2;
            while (p + 9 < d.Length)
            {
                if (d[p] != 0xFF)
                {
                    return false;
                }
                byte marker = d[p + 1];
                int length = (d[p + 2] << 8) | d[p + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = (d[p + 5] << 8) | d[p + 6];
                    width = (d[p + 7] << 8) | d[p + 8];
                    return width > 0 && height > 0;
                }
                p += 2 + length;
            }
            return false;
        }

        static bool DecodePng(byte[] d, out int width, out int height, out Color[] pixels)
        {
            width = height = 0;
            pixels = null;
            int bitDepth = 0, colorType = 0, interlace = 0;
            byte[] palette = null, alpha = null;
            var idat = new MemoryStream();
            int p = 8;
            while (p + 8 <= d.Length)
            {
                int length = Int32BE(d, p);
                string type = System.Text.Encoding.ASCII.GetString(d, p + 4, 4);
                int start = p + 8;
                if (length < 0 || start + length > d.Length)
                {
                    return false;
                }
                switch (type)
                {
                    case "IHDR":
                        width = Int32BE(d, start);
                        height = Int32BE(d, start + 4);
                        bitDepth = d[start + 8];
                        colorType = d[start + 9];
                        interlace = d[start + 12];
                        break;
                    case "PLTE":
                        palette = new byte[length];
                        Array.Copy(d, start, palette, 0, length);
                        break;
                    case "tRNS":
                        alpha = new byte[length];
                        Array.Copy(d, start, alpha, 0, length);
                        break;
                    case "IDAT":
                        idat.Write(d, start, length);
                        break;
                }
                if (type == "IEND")
                {
                    break;
                }
                p = start + length + 4;
            }
            if (width <= 0 || height <= 0)
            {
                return false;
            }
            pixels = new Color[width * height];
            int channels = colorType == 2 ? 3 : colorType == 4 ? 2 : colorType == 6 ? 4 : 1;
            // Other bit depths and interlaced images give a transparent black image of the right
            // size here, where Unity decodes them.
            if (bitDepth != 8 || interlace != 0 || (colorType == 3 && palette == null))
            {
                return true; // size only
            }
            byte[] raw;
            try
            {
                idat.Position = 0;
                using (var z = new ZLibStream(idat, CompressionMode.Decompress))
                using (var output = new MemoryStream())
                {
                    z.CopyTo(output);
                    raw = output.ToArray();
                }
            }
            catch (InvalidDataException)
            {
                return false;
            }
            int stride = width * channels;
            if (raw.Length < height * (stride + 1))
            {
                return false;
            }
            var previous = new byte[stride];
            var line = new byte[stride];
            for (int row = 0; row < height; row++)
            {
                int offset = row * (stride + 1);
                byte filter = raw[offset];
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= channels ? line[i - channels] : 0;
                    int b = previous[i];
                    int c = i >= channels ? previous[i - channels] : 0;
                    int x = raw[offset + 1 + i];
                    switch (filter)
                    {
                        case 1: x += a; break;
                        case 2: x += b; break;
                        case 3: x += (a + b) / 2; break;
                        case 4: x += Paeth(a, b, c); break;
                    }
                    line[i] = (byte)x;
                }
                int y = height - 1 - row;
                for (int col = 0; col < width; col++)
                {
                    int q = col * channels;
                    Color32 c32;
                    switch (colorType)
                    {
                        case 0: c32 = new Color32(line[q], line[q], line[q], 255); break;
                        case 2: c32 = new Color32(line[q], line[q + 1], line[q + 2], 255); break;
                        case 3:
                            int index = line[q];
                            c32 = 3 * index + 2 < palette.Length
                                ? new Color32(palette[3 * index], palette[3 * index + 1], palette[3 * index + 2],
                                    alpha != null && index < alpha.Length ? alpha[index] : (byte)255)
                                : new Color32(0, 0, 0, 255);
                            break;
                        case 4: c32 = new Color32(line[q], line[q], line[q], line[q + 1]); break;
                        default: c32 = new Color32(line[q], line[q + 1], line[q + 2], line[q + 3]); break;
                    }
                    pixels[y * width + col] = c32;
                }
                byte[] swap = previous;
                previous = line;
                line = swap;
            }
            return true;
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c;
            int pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        internal static byte[] EncodePng(int width, int height, Color[] pixels)
        {
            var raw = new MemoryStream();
            for (int row = 0; row < height; row++)
            {
                raw.WriteByte(0);
                int y = height - 1 - row;
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    raw.WriteByte(c.r);
                    raw.WriteByte(c.g);
                    raw.WriteByte(c.b);
                    raw.WriteByte(c.a);
                }
            }
            var compressed = new MemoryStream();
            using (var z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                raw.Position = 0;
                raw.CopyTo(z);
            }
            var png = new MemoryStream();
            png.Write(signature, 0, signature.Length);
            var header = new byte[13];
            PutInt32BE(header, 0, width);
            PutInt32BE(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void PutInt32BE(byte[] d, int p, int value)
        {
            d[p] = (byte)(value >> 24);
            d[p + 1] = (byte)(value >> 16);
            d[p + 2] = (byte)(value >> 8);
            d[p + 3] = (byte)value;
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            var buffer = new byte[12 + data.Length];
            PutInt32BE(buffer, 0, data.Length);
            System.Text.Encoding.ASCII.GetBytes(type, 0, 4, buffer, 4);
            Array.Copy(data, 0, buffer, 8, data.Length);
            PutInt32BE(buffer, 8 + data.Length, (int)Crc(buffer, 4, 4 + data.Length));
            s.Write(buffer, 0, buffer.Length);
        }

        static uint Crc(byte[] d, int start, int count)
        {
            if (crcTable == null)
            {
                crcTable = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    crcTable[n] = c;
                }
            }
            uint crc = 0xFFFFFFFFu;
            for (int i = start; i < start + count; i++)
            {
                crc = crcTable[(crc ^ d[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFFu;
        }
    }
}
