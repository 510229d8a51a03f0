// PENDING (issue 8): compile-only placeholder; replaced by the real start-up (login, database, IMMain).
namespace IMTalk
{
    static class Program
    {
        static void Main() { }
    }
}
