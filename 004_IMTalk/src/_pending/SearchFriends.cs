// PENDING (issue 7): compile-only placeholder; replaced by the real class.
using System;
using System.Drawing;
using IMTalk.IMControls;

namespace IMTalk.Dlg
{
    public class SearchFriends : UCPanel
    {
        public SearchFriends(Point location, string text) { throw new NotImplementedException(); }
        public event doubleClicked OndoubleClicked;
        public void frommove(Point location) { }
    }
}
