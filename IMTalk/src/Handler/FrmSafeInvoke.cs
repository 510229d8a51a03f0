/*
 * Declares an empty public class in the IMTalk.Handler namespace.
 */
using System.Windows.Forms;
using IMTalk.IMControls;
using JustLib;

namespace IMTalk.Handler
{
    public class FrmSafeInvoke
    {
    }
}
