/*
 * Exposes two fixed opaque colors as static properties, rebuilt by Color.FromArgb on each read.
 */
using System.Drawing;

namespace IMTalk.Handler
{
    /// <summary>
    /// 颜色设置
    /// </summary>
    public class ColorHandler
    {
        public static Color FrameColor
        {
            get { return Color.FromArgb(210, 218, 226); }
        }
        /// <summary>
        /// Equal channel values give a neutral gray.
        /// </summary>
        public static Color TitileColor
        {
            get { return Color.FromArgb(153, 153, 153); }
        }
    }
}
