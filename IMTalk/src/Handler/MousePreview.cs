/*
 * Forwards mouse activity on the UI thread to one control that would otherwise not receive it. The
 * constructor installs a mouse hook limited to the current thread. Each mouse event whose cursor
 * lies inside the control's client area but targets another window is re-sent to the control with
 * client-relative coordinates. The hook is removed when the control is disposed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

namespace IMTalk.Handler
{
    /// <summary>
    /// 用于控制MousePreview类
    /// </summary>
    public class MousePreview
    {
        private Control m_Control;
        /// <summary>
        /// Kept in a field so the delegate handed to native code stays reachable while the hook is
        /// installed.
        /// </summary>
        private HOOKPROC m_HookProc;
        private int m_Hook;

        [DllImport("kernel32", CharSet = CharSet.Auto)]
        public static extern int GetCurrentThreadId();
        [DllImport("user32", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int SetWindowsHookEx(int idHook, HOOKPROC lpfn, int hmod, int dwThreadId);
        [DllImport("user32")]
        private static extern bool UnhookWindowsHookEx(int hhk);
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);  //发送消息函数


        public delegate int HOOKPROC(int nCode, int wParam, int lParam);

        public MousePreview(Control p_Control)
        {
            m_HookProc = new HOOKPROC(MyMouseProc);
            // Hook id 7 is WH_MOUSE, and a zero module handle with the current thread id keeps the
            // hook on this thread.
            m_Hook = SetWindowsHookEx(7, m_HookProc, 0, GetCurrentThreadId());
            m_Control = p_Control;
            p_Control.Disposed += delegate { UnhookWindowsHookEx(m_Hook); };
        }

        public int MyMouseProc(int nCode, int wParam, int lParam)
        {
            if (nCode == 0)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                Rectangle rect;
                rect = m_Control.RectangleToScreen(m_Control.ClientRectangle);
                if (!rect.Contains(Cursor.Position))
                {
                    return 0;
                }
                short X, Y;
                int iLParam;
                Point p = Cursor.Position;
                // The cursor is inside the client rectangle, so both values are non-negative:
                // cursor (530, 240) with client origin (500, 200) gives X=30, Y=40.
                X = (short)(p.X - rect.X);
                Y = (short)(Cursor.Position.Y - rect.Y);
                // Y goes in the high word and X in the low word, the layout mouse messages use for
                // lParam, so Y=40, X=30 gives 40*65536+30 = 2621470.
                iLParam = Y << 16;
                iLParam = iLParam + X;
                // lParam points to a MOUSEHOOKSTRUCT, and offset 8 follows its POINT and holds the
                // target window. Events already aimed at the control are skipped so it does not
                // get them twice.
                if (Marshal.ReadIntPtr(new IntPtr(lParam), 8) == m_Control.Handle)
                {
                    return 0;
                }
                // Only move and left or right button down and up are forwarded, and other mouse
                // messages are ignored.
                switch (wParam)
                {
                    case 0x0200:
                        SendMessage(m_Control.Handle, 0x0200, wParam, iLParam);
                        break;
                    case 0x0201:
                        SendMessage(m_Control.Handle, 0x0201, wParam, iLParam);
                        break;
                    case 0x0202:
                        SendMessage(m_Control.Handle, 0x0202, wParam, iLParam);
                        break;
                    case 0x0204:
                        SendMessage(m_Control.Handle, 0x0204, wParam, iLParam);
                        break;
                    case 0x0205:
                        SendMessage(m_Control.Handle, 0x0205, wParam, iLParam);
                        break;
                }
            }
            return 0;
        }
    }
}
