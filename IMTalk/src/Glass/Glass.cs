/*
 * Holds a parameterless delegate type that callers pass to BeginInvoke, an aspect-ratio thumbnail
 * helper and the shared split character.
 */
using System;
using System.Drawing;
using IMSys;

namespace Glass
{
    public delegate void SafeInvoke();

    public class ImgThumbnail
    {
        /// <summary>
        /// 缩略图：按比例缩到 w×h 以内（小图不放大）；无图返回 null。
        /// </summary>
        public static Image GetThumbnail(Image img, int w, int h)
        {
            if (img == null)
            {
                return null;
            }
            // Example: an 800×600 image into 200×200 gives scale min(1, 0.25, 0.333) = 0.25, so
            // 200×150; Math.Max keeps each side at least one pixel.
            double scale = Math.Min(1.0, Math.Min((double)w / img.Width, (double)h / img.Height));
            return new Bitmap(img, Math.Max(1, (int)(img.Width * scale)), Math.Max(1, (int)(img.Height * scale)));
        }
    }

    public class SplitHandler
    {
        /// <summary>原文与译文之间的分隔符，与 SysHandler.splitchar 相同。</summary>
        public static string splitchar = SysHandler.splitchar;
    }
}
