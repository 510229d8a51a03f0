// Stand-in for the outside library GG2014, written from IMTalk's callers: a dialog that shows the current
// avatar, lets the user choose a picture file as the new one, and returns OK with it in CurrentImage.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GG2014
{
    public class HeadImageForm : Form
    {
        private readonly PictureBox picture = new PictureBox();

        /// <param name="kind">The caller's kind of avatar (user or group); it does not change the dialog.</param>
        public HeadImageForm(Image currentImage, Enum kind)
        {
            Text = "更换头像";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(260, 200);
            CurrentImage = currentImage;
            picture.SetBounds(10, 10, 150, 150);
            picture.SizeMode = PictureBoxSizeMode.Zoom;
            picture.BorderStyle = BorderStyle.FixedSingle;
            picture.Image = currentImage;
            Button choose = new Button { Text = "选择图片", Bounds = new Rectangle(170, 10, 80, 28) };
            choose.Click += (s, e) => Choose();
            Button ok = new Button { Text = "确定", Bounds = new Rectangle(90, 166, 75, 28), DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "取消", Bounds = new Rectangle(175, 166, 75, 28), DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { picture, choose, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public Image CurrentImage { get; private set; }

        private void Choose()
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Title = "选择头像", Filter = "*.jpg;*.jpeg;*.png;*.bmp;*.gif|*.jpg;*.jpeg;*.png;*.bmp;*.gif" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                // A copy, so the file is not kept open while the program uses the picture.
                using (Image file = Image.FromFile(dialog.FileName))
                    CurrentImage = new Bitmap(file);
                picture.Image = CurrentImage;
            }
        }
    }
}
