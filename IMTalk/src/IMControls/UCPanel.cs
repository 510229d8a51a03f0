/*
 * Base borderless form for the app's windows: it draws an optional title, lets the user drag the
 * window with the left mouse button, exposes the user32 class-style calls used to add a drop
 * shadow, and supplies empty virtual hooks that derived windows override. Dragging records the
 * mouse and form positions at mouse-down and applies the mouse's movement to the form on each move
 * until mouse-up.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace IMTalk.IMControls
{
    /// <summary>
    /// 皮肤窗体基类：无边框，按住窗体（或子控件转来的鼠标事件）拖动，标题由 settitle 画在左上角。
    /// The chat windows and dialogs derive from it; the virtual members are the updates their owner sends.
    /// </summary>
    public class UCPanel : Form
    {
        /// <summary>
        /// Subclasses call these with GCL_STYLE to OR in CS_DropSHADOW; reading Handle for the call
        /// creates the window if needed.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetClassLong", CharSet = CharSet.Auto)]
        public static extern int SetClassLong(IntPtr hwnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", EntryPoint = "GetClassLong", CharSet = CharSet.Auto)]
        public static extern int GetClassLong(IntPtr hwnd, int nIndex);

        public const int CS_DropSHADOW = 0x20000;
        public const int GCL_STYLE = (-26);

        private string title;
        private Point mouseStart;
        private Point formStart;
        private bool dragging;

        public UCPanel()
        {
            FormBorderStyle = FormBorderStyle.None;
        }

        protected void settitle(string text)
        {
            title = text;
            // Invalidate makes OnPaint draw the new title at (10, 12) in the form's Font and
            // ForeColor; a null or empty title draws nothing.
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!string.IsNullOrEmpty(title))
            {
                TextRenderer.DrawText(e.Graphics, title, Font, new Point(10, 12), ForeColor);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                dragging = true;
                // Screen coordinates are used because the form moves under the cursor during the
                // drag; client coordinates would shift with it.
                mouseStart = Control.MousePosition;
                formStart = Location;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragging && e.Button == MouseButtons.Left)
            {
                Point p = Control.MousePosition;
                // Example: form at (100, 100), mouse down at (150, 120) and now at (170, 130)
                // moves the form to (120, 110).
                Location = new Point(formStart.X + p.X - mouseStart.X, formStart.Y + p.Y - mouseStart.Y);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Cleared on any button release, so a drag never continues after the button is let go.
            dragging = false;
        }

        /// <summary>
        /// Many dialogs close themselves with Dispose(); a modal one must then also end its ShowDialog, which
        /// Mono does only through Close.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && Modal)
            {
                Close();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The default hooks do nothing and uidStr returns an empty string, so a window that does
        /// not override them ignores these calls.
        /// </summary>
        public virtual void updateUI() { }

        public virtual void updateUI(object obj) { }

        public virtual void updateUI(object obj, bool isfriends) { }

        public virtual void updatename(string name) { }

        public virtual void showMsg(string msg) { }

        public virtual void receiveDlg() { }

        public virtual string uidStr()
        {
            return "";
        }
    }
}
