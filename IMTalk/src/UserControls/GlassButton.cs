/*
 * Replaces the button's BackColor with GlowColor while the mouse is over it, and puts the previous
 * colour back when the mouse leaves.
 */
using System.Drawing;
using System.Windows.Forms;

namespace IMTalk.UserControls
{
    /// <summary>
    /// 玻璃按钮：鼠标移上时以 GlowColor 为底色。
    /// </summary>
    public class GlassButton : Button
    {
        private Color normalColor;

        public Color GlowColor { get; set; }

        protected override void OnMouseEnter(System.EventArgs e)
        {
            // The colour is captured on every enter, so a BackColor set while the mouse was
            // outside is the one restored.
            normalColor = BackColor;
            BackColor = GlowColor;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            BackColor = normalColor;
            base.OnMouseLeave(e);
        }
    }
}
