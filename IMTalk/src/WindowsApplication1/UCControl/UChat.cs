using System.Drawing;
using System.Windows.Forms;

namespace WindowsApplication1.UCControl
{
    /// <summary>聊天行中的图片。</summary>
    public class UChat : PictureBox
    {
        public void updateImg(Image img)
        {
            Image = img;
        }
    }
}
