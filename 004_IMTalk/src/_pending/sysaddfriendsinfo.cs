// PENDING (issue 7): compile-only placeholder; replaced by the real class.
namespace IMTalk.IMPanel
{
    public class sysaddfriendsinfo
    {
        public string uid = "";
        public int read = 1;
    }
}
