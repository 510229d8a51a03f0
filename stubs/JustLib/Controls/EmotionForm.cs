// Stand-in for the outside library JustLib, written from IMTalk's callers: the emotion picker. It shows the
// images it is given in rows of ten; a click raises EmotionClicked with the image's index and the image.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ESBasic;

namespace JustLib.Controls
{
    public class EmotionForm : Form
    {
        private const int Cell = 30;
        private readonly FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(1) };

        public event CbGeneric<int, Image> EmotionClicked;

        public EmotionForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            Controls.Add(panel);
        }

        public void Initialize(IList<Image> emotions)
        {
            panel.Controls.Clear();
            for (int i = 0; i < emotions.Count; i++)
            {
                int index = i;
                Image image = emotions[i];
                PictureBox box = new PictureBox { Image = image, Size = new Size(Cell - 2, Cell - 2), Margin = new Padding(1), SizeMode = PictureBoxSizeMode.Zoom, BorderStyle = BorderStyle.FixedSingle };
                box.Click += (s, e) => EmotionClicked?.Invoke(index, image);
                panel.Controls.Add(box);
            }
            ClientSize = new Size(10 * Cell + 2, Math.Max(1, (emotions.Count + 9) / 10) * Cell + 2);
        }
    }
}
