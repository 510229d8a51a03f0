/*
 * Converts integer and string codes from server data into enum values or display text. Each method
 * is a plain lookup with a fallback: unknown notify codes become Finished, unknown download types
 * become user, unknown status codes become an empty string, and unknown sex or language codes
 * become the male or Han text.
 */
using System;

namespace IMComm
{
   public class IMTalkHelper
    {
       /// <summary>
       /// 服务控制器
       /// </summary>
       /// <param name="notifyval"></param>
       /// <returns></returns>
       public static NotifyRet GetNotifyRet(int notifyval)
       {
           // 3 maps to SendAddFriends. Both 2 and any value outside 0..3 give Finished, so the
           // result cannot tell them apart.
           switch (notifyval)
           {
               case 0:
                   return NotifyRet.Agree;
               case 1:
                   return NotifyRet.Refuse;
               case 2:
                   return NotifyRet.Finished;
               case 3:
                   return NotifyRet.SendAddFriends;
               default:
                   return NotifyRet.Finished;
           }
       }

       /// <summary>
       /// http状态码检测
       /// </summary>
       /// <param name="value"></param>
       /// <returns></returns>
       public static string GetHttpsContext(int value)
       {
           switch (value)
           {
               case 0:
                   return "成功";
                case 9999:
                   return "系统异常";
                case 2:
                   return "输入验证码";
               // Codes other than 0, 2 and 9999 yield an empty string, so an empty result marks an
               // unlisted code.
               default:
                   return "";
           }
       }

       /// <summary>
       /// 文件列表下载
       /// </summary>
       /// <param name="value"></param>
       /// <returns></returns>
       public static DownFileType GetDownFileType(int value)
       {
           switch (value)
           {
               case 0:
                   return DownFileType.user;
               case 1:
                   return DownFileType.friendsvar;
               case 2:
                   return DownFileType.group;
                   case 3:
                    return DownFileType.groupmember;
                   case 4:
                    return DownFileType.friendmsg;
                   case 5:
                    return DownFileType.groupmsg;

               // Values outside 0..5 fall back to user, the same result as 0.
               default:
                   return DownFileType.user;
           }
       }

        #region
       public static string GetSex(string sex)
       {
           // Null, empty, "1" and any unknown value all give "男"; only "2" gives "女". Matching is
           // exact and case-sensitive.
           if (String.IsNullOrEmpty(sex))
           {
               return "男";
           }
           else
           {
               if (sex.Equals("1"))
               {
                   return "男";
               }
               else if (sex.Equals("2"))
               {
                   return "女";
               }
               else
               {
                   return "男";
               }

           }
       }

       public static string GetLn(string ln)
       {
           // ln must not be null, because Equals is called on it directly. Codes are matched
           // exactly, so "HW" falls through to the final else and still returns "汉文".
           if (ln.Equals("hw"))//汉文
           {
               return "汉文";
           }
           else if (ln.Equals("mgw"))//蒙古文
           {
               return "蒙古文";
           }
           else if (ln.Equals("zw"))//藏文
           {
               return "藏文";
           }
           else if (ln.Equals("www"))//维吾尔文
           {
               return "维吾尔文";
           }
           else if (ln.Equals("hsw"))//哈萨克文
           {
               return "哈萨克文";
           }
           else if (ln.Equals("cxw"))//朝鲜文
           {
               return "朝鲜文";
           }
           else if (ln.Equals("lw"))//彝文
           {
               return "彝文";
           }
           else if (ln.Equals("zhw"))//壮文
           {
               return "壮文";
           }
           else
               return "汉文";
       }
        #endregion

    }
}
