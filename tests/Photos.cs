/*
 * Builds test JPEG files in a folder. The picture is drawn by a caller's callback and encoded with
 * GDI+, and when any camera detail is given, an Exif segment built by Exif is spliced in after the
 * start-of-image marker. The colour checks and BlueRows read pixels back from saved output to
 * judge where a crop landed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;

namespace FrameSize.Tests
{
    /// <summary>
    /// Makes the photos the tests open: a JPEG painted by the test, with an Exif segment when
    /// camera details are given.
    /// </summary>
    static class Photos
    {
        public static string Jpeg(string folder, string name, int width, int height, Action<Graphics> paint, string make = null, string title = null, string dateTaken = null)
        {
            string path = Path.Combine(folder, name);
            var stream = new MemoryStream();
            using (var bitmap = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(bitmap)) { paint(g); }
                bitmap.Save(stream, ImageFormat.Jpeg);
            }
            byte[] jpeg = stream.ToArray();
            byte[] exif = make == null && title == null && dateTaken == null ? new byte[0] : Exif(make, title, dateTaken);
            // The Exif segment goes right after the first two bytes, the JPEG start-of-image
            // marker, so it comes before every other segment; with no details it is empty and the
            // file is the plain encoding.
            File.WriteAllBytes(path, jpeg.Take(2).Concat(exif).Concat(jpeg.Skip(2)).ToArray());
            return path;
        }

        /// <summary>
        /// An APP1 Exif segment, little-endian: IFD0 holds Make and XPTitle and points to the Exif
        /// IFD, which holds DateTimeOriginal.
        /// </summary>
        static byte[] Exif(string make, string title, string dateTaken)
        {
            // SortedDictionary keeps each directory's entries in ascending tag order, which TIFF
            // directories require; each value pairs the TIFF field type with its bytes.
            var ifd0 = new SortedDictionary<int, Tuple<short, byte[]>>();
            var exif = new SortedDictionary<int, Tuple<short, byte[]>>();
            if (make != null) { ifd0[271] = Tuple.Create((short)2, Encoding.ASCII.GetBytes(make + "\0")); }
            if (title != null) { ifd0[40091] = Tuple.Create((short)1, Encoding.Unicode.GetBytes(title + "\0")); }
            if (dateTaken != null) { exif[36867] = Tuple.Create((short)2, Encoding.ASCII.GetBytes(dateTaken + "\0")); }
            // Offsets count from the TIFF header: 8 header bytes, a 2-byte entry count, 12 bytes
            // per entry and a 4-byte next-directory link, with +1 for the pointer entry added
            // below, e.g. make and title give 8 + 2 + 36 + 4 = 50, and one date entry then puts
            // the data area at 50 + 2 + 12 + 4 = 68.
            int exifAt = 8 + 2 + 12 * (ifd0.Count + 1) + 4;
            ifd0[34665] = Tuple.Create((short)4, BitConverter.GetBytes(exifAt));
            int dataAt = exifAt + 2 + 12 * exif.Count + 4;

            var tiff = new MemoryStream();
            var data = new MemoryStream();
            var w = new BinaryWriter(tiff);
            w.Write(new byte[] { (byte)'I', (byte)'I', 42, 0 });
            // The first directory starts right after the 8-byte header.
            w.Write(8);
            foreach (var ifd in new[] { ifd0, exif })
            {
                w.Write((short)ifd.Count);
                foreach (var entry in ifd)
                {
                    byte[] value = entry.Value.Item2;
                    w.Write((short)entry.Key);
                    w.Write(entry.Value.Item1);
                    // A type 4 entry holds one 4-byte integer, so its count is 1; the other types
                    // count their bytes.
                    w.Write(entry.Value.Item1 == 4 ? 1 : value.Length);
                    // Values of up to four bytes sit in the entry itself, padded with zeros;
                    // longer ones go to the data area after both directories, and the entry holds
                    // their offset.
                    if (value.Length <= 4) { w.Write(value.Concat(new byte[4 - value.Length]).ToArray()); }
                    else { w.Write(dataAt + (int)data.Length); data.Write(value, 0, value.Length); }
                }
                // A zero next-directory link ends each directory.
                w.Write(0);
            }
            w.Write(data.ToArray());
            byte[] body = Encoding.ASCII.GetBytes("Exif\0\0").Concat(tiff.ToArray()).ToArray();
            // The APP1 length field is big-endian and counts its own two bytes but not the marker.
            return new byte[] { 0xFF, 0xE1, (byte)((body.Length + 2) >> 8), (byte)(body.Length + 2) }.Concat(body).ToArray();
        }

        /// <summary>
        /// Loose thresholds accept colours near pure blue, red and green as they read back after
        /// JPEG compression.
        /// </summary>
        public static bool IsBlue(Color c) { return c.B > 150 && c.R < 100 && c.G < 100; }
        public static bool IsRed(Color c) { return c.R > 150 && c.G < 100 && c.B < 100; }
        public static bool IsGreen(Color c) { return c.G > 150 && c.R < 100 && c.B < 100; }

        /// <summary>Rows of the image blue a quarter of the way across.</summary>
        public static int BlueRows(Bitmap b)
        {
            return Enumerable.Range(0, b.Height).Count(y => IsBlue(b.GetPixel(b.Width / 4, y)));
        }
    }
}
