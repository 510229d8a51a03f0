// Stand-in for the outside library AxWMPLib, written from IMTalk's callers. A media player is a device and
// is not rebuilt: this plain control keeps the URL it is given and shows it as text.
using System.ComponentModel;
using System.Windows.Forms;

namespace AxWMPLib
{
    public class AxWindowsMediaPlayer : Control, ISupportInitialize
    {
        private string url;

        public string URL
        {
            get { return url; }
            set { url = value; Invalidate(); }
        }

        public AxHost.State OcxState { get; set; }

        public void BeginInit() { }

        public void EndInit() { }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, url, Font, ClientRectangle, ForeColor, TextFormatFlags.WordBreak);
        }
    }
}
