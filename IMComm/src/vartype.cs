/*
 * USER, FRIEND and GROUPS equal the first three members, 0 to 2; groupmembervar is 3.
 */
namespace IMComm
{
    public enum vartype
    {
        uservar,
        friendvar, 
        groupvar,
        groupmembervar,
        USER = uservar,
        FRIEND = friendvar,
        GROUPS = groupvar,
     } 
 }
