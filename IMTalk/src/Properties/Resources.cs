/*
 * Supplies, by name, each image the UI refers to, as Bitmap properties. Most properties return
 * Icon(), a 16×16 transparent bitmap with a silver one-pixel outline. _316x109, _328x569_03 and
 * 聊天窗口背景图 return an empty 1×1 bitmap. Nothing is cached: every property read builds a new Bitmap.
 * Two reads of the same property give different objects, and each caller owns the one it receives.
 */
using System.Drawing;

namespace IMTalk.Properties
{
    /// <summary>
    /// 程序用到的图片。原图缺失：图标是 16×16 的空白方框占位图，背景图是透明的 1×1 占位图。
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Builds the image returned by most of the properties below.
        /// </summary>
        private static Bitmap Icon()
        {
            // A new Bitmap starts with every pixel transparent, so only the outline drawn below is
            // visible.
            Bitmap bmp = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // A 15×15 rectangle drawn from 0,0 covers pixel columns and rows 0 to 15. That is
                // the outermost ring of the 16×16 image.
                g.DrawRectangle(Pens.Silver, 0, 0, 15, 15);
            }
            // The using block has already disposed the Graphics. The bitmap itself is handed to
            // the caller undisposed.
            return bmp;
        }

        /// <summary>
        /// Each get calls Icon() again. For example, guanbi assigned to two PictureBoxes gives two
        /// separate bitmaps.
        /// </summary>
        internal static Bitmap QQ2 { get { return Icon(); } }
        internal static Bitmap _0 { get { return Icon(); } }
        /// <summary>
        /// The three properties that return new Bitmap(1, 1) give an image with no visible pixels.
        /// </summary>
        internal static Bitmap _316x109 { get { return new Bitmap(1, 1); } }
        internal static Bitmap _328x569_03 { get { return new Bitmap(1, 1); } }
        internal static Bitmap aio_quickbar_font { get { return Icon(); } }
        internal static Bitmap caidan_03 { get { return Icon(); } }
        internal static Bitmap code { get { return Icon(); } }
        internal static Bitmap control_pause_blue { get { return Icon(); } }
        internal static Bitmap guanbi { get { return Icon(); } }
        internal static Bitmap hujiao { get { return Icon(); } }
        internal static Bitmap hujiaojueju { get { return Icon(); } }
        internal static Bitmap imonline__2_ { get { return Icon(); } }
        internal static Bitmap lianxiren { get { return Icon(); } }
        internal static Bitmap lianxiren_xuanzhong { get { return Icon(); } }
        internal static Bitmap loding { get { return Icon(); } }
        internal static Bitmap process { get { return Icon(); } }
        internal static Bitmap qq1 { get { return Icon(); } }
        internal static Bitmap qunzu { get { return Icon(); } }
        internal static Bitmap qunzu_xuanzhong { get { return Icon(); } }
        internal static Bitmap shanchuhaoyou { get { return Icon(); } }
        internal static Bitmap suoxiao { get { return Icon(); } }
        internal static Bitmap xiaoxi { get { return Icon(); } }
        internal static Bitmap xiaoxi_xuanzhong { get { return Icon(); } }
        internal static Bitmap xiaoxitonzghi { get { return Icon(); } }
        internal static Bitmap xiugaibeizhu { get { return Icon(); } }
        internal static Bitmap yonghuziliao { get { return Icon(); } }
        internal static Bitmap zhucaidan { get { return Icon(); } }
        /// <summary>
        /// The Chinese-named properties behave like the others: each read returns a fresh Icon().
        /// </summary>
        internal static Bitmap 二维码 { get { return Icon(); } }
        internal static Bitmap 停止_16x16 { get { return Icon(); } }
        internal static Bitmap 加好友 { get { return Icon(); } }
        internal static Bitmap 历史消息 { get { return Icon(); } }
        internal static Bitmap 呼叫 { get { return Icon(); } }
        internal static Bitmap 审批 { get { return Icon(); } }
        internal static Bitmap 审批01 { get { return Icon(); } }
        internal static Bitmap 挂断_16x16 { get { return Icon(); } }
        internal static Bitmap 消息 { get { return Icon(); } }
        internal static Bitmap 消息_选中1 { get { return Icon(); } }
        internal static Bitmap 消息通知 { get { return Icon(); } }
        internal static Bitmap 群组 { get { return Icon(); } }
        internal static Bitmap 群组_选中p { get { return Icon(); } }
        internal static Bitmap 群资料 { get { return Icon(); } }
        internal static Bitmap 聊天窗口背景图 { get { return new Bitmap(1, 1); } }
        internal static Bitmap 联系人 { get { return Icon(); } }
        internal static Bitmap 联系人_选中 { get { return Icon(); } }
        internal static Bitmap 设置 { get { return Icon(); } }
        internal static Bitmap 识别 { get { return Icon(); } }
        internal static Bitmap 语音 { get { return Icon(); } }
        internal static Bitmap 退_出 { get { return Icon(); } }
        /// <summary>
        /// 默认头像 is also just the outlined 16×16 icon.
        /// </summary>
        internal static Bitmap 默认头像 { get { return Icon(); } }
    }
}
