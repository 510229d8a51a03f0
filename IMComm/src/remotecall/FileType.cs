/*
 * Named integer constants for kinds of file transfer, used as plain ints. The values run from 1 to
 * 14, each used exactly once, though they are declared out of numeric order. A new code must avoid
 * all fourteen values.
 */
namespace IMComm.remotecall
{
    public class FileType
    {
        public const int DOWNFILEAVR = 1;
        public const int DOWNABAVR = 14;
        public const int DOWNFILE = 2;
        public const int DOWNUSERAVR = 7;
        public const int DOWNGROUPSAVR = 8;
        public const int DOWNGROUPSMEMBERAVR = 10;
        public const int DOWNQUERYUSERAVR = 11;
        public const int DOWNFRIENDSCHATPIC = 12;
        public const int DOWNGROUPCHATPIC = 13;
        public const int DOWNFRIENDSAVR = 9;
        public const int UPFILEAVR = 3;
        public const int UPFILE = 4;
        public const int USERAVR = 5;
        public const int GROUPAVR = 6;
    }
}
