using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace IMSys
{
    /// <summary>
    /// Checksums, the program version and picture helpers.
    /// </summary>
    public static class SysHandler
    {
        /// <summary>
        /// The program's version, such as "1.0.0.0".
        /// </summary>
        public static string sysVersion = (Assembly.GetEntryAssembly() ?? typeof(SysHandler).Assembly).GetName().Version.ToString();

        /// <summary>
        /// Separates a message from its translation in a chat row.
        /// </summary>
        public static string splitchar = "\r\n";

        /// <summary>
        /// Size of the preview of a received picture.
        /// </summary>
        public static Size fileSize = new Size(160, 100);

        /// <summary>
        /// The raw 16-byte MD5 digest.
        /// </summary>
        public static byte[] getMD5Str(byte[] data)
        {
            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(data);
            }
        }

        /// <summary>
        /// The MD5 digest as 32 lower-case hex digits.
        /// </summary>
        public static string getMD5Fileinfo(byte[] data)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in getMD5Str(data))
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Draws a captcha text from the server on a picture, over noise lines.
        /// </summary>
        public static Image GenerateImage(string code)
        {
            Bitmap bmp = new Bitmap(code.Length * 18 + 10, 30);
            Random rnd = new Random();
            using (Graphics g = Graphics.FromImage(bmp))
            using (Font font = new Font(FontFamily.GenericSansSerif, 14, FontStyle.Bold))
            {
                g.Clear(Color.White);
                for (int i = 0; i < 8; i++)
                {
                    g.DrawLine(Pens.Silver, rnd.Next(bmp.Width), rnd.Next(bmp.Height), rnd.Next(bmp.Width), rnd.Next(bmp.Height));
                }
                for (int i = 0; i < code.Length; i++)
                {
                    g.DrawString(code[i].ToString(), font, Brushes.DarkBlue, 5 + i * 18, rnd.Next(4));
                }
            }
            return bmp;
        }

        /// <summary>
        /// Writes a JPEG copy of the picture src to dst, shrunk to fit w by h, at the given
        /// quality (0 to 100).
        /// </summary>
        public static void GetPicThumbnail(string src, string dst, int w, int h, int quality)
        {
            using (Image img = FileHandler.getContentImg(src, w, h))
            {
                ImageCodecInfo jpeg = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Jpeg.Guid);
                EncoderParameters ep = new EncoderParameters(1);
                ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
                img.Save(dst, jpeg, ep);
            }
        }
    }
}
