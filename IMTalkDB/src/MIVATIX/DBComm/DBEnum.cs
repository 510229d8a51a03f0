/*
 * Maps a stored integer user type to the user_type enum.
 */
namespace MIVATIX.DBComm
{
    public class DBEnum
    {
        public static user_type getUserType(int usertype)
        {
            switch (usertype)
            {
                case 0:
                    return user_type.administrator;
                case 1:
                    return user_type.General;
                case 2:
                    return user_type.adminManage;
                // Unknown codes such as 7 or -1 fall back to General.
                default:
                    return user_type.General;

            }
        }
    }
}
