// PENDING (issue 7): compile-only placeholder; replaced by the real class.
using System;
using System.Windows.Forms;

namespace WindowsApplication1.UCControl
{
    public class groupinfo : UserControl
    {
        public groupinfo(string text, int width) { throw new NotImplementedException(); }
    }
}
