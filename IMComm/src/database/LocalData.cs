/*
 * Persists the chat client's local data in a SQLite database reached through the shared
 * IMTalkDBDAO.BizDb and its per-table DAOs: friends, user profiles, blacklist, verify requests,
 * groups, group members, messages and user remarks. Writes either build SQL text by concatenation,
 * passing string fields through escapeSql, or bind parameters through execute. Each method wraps
 * its work in a Begin, then Commit or Rollback, then Release sequence, and caught errors are not
 * rethrown. Friend and member reads run one joined select through a SQLiteDataReader and copy
 * columns by index into model objects, while queryUserFromUserID, queryGroupWithGroupID and
 * queryContacterWithUserID check static Hashtable caches first. The list saves empty a table,
 * reinsert the given items, and some then prune session status rows that no longer match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using IMComm.model;
using MIVATIX.DBComm;
using Lanletec.EAP.DB.SQLite;
using Newtonsoft.Json.Linq;
using System.Data.SQLite;
using System.Data;

namespace IMComm.database
{
    /// <summary>
    /// Static storage layer over the local SQLite database. Every write runs as one BizDb
    /// transaction: Begin, then Commit or Rollback, with Release always in finally. The Hashtable
    /// fields below are process-wide caches shared by all callers.
    /// </summary>
    public class LocalData
    {
        /// <summary>
        /// In-memory caches keyed by id. Entries are added on lookup and handed out as shared
        /// objects, so a caller that mutates a returned object changes the cached copy too.
        /// </summary>
        private static Hashtable groupMessageTables = new Hashtable();
        private static Hashtable userRemarks = new Hashtable();
        /// <summary>
        /// Filled only by queryUserFromUserID, keyed by the long ID it was called with. None of the
        /// save methods in this class update or remove entries, so a cached User keeps the values
        /// it had when first loaded.
        /// </summary>
        private static Hashtable myUsers = new Hashtable();
        /// <summary>
        /// Filled only by queryGroupWithGroupID. saveGroup, saveMyGroupList and deleteGroup change
        /// the T_GROUPS rows but not this table, so a Group read earlier is returned unchanged on
        /// later lookups.
        /// </summary>
        private static Hashtable myGroups = new Hashtable();
        /// <summary>
        /// The two contacter caches hold the same Contacter instance under its session ID and under
        /// its friend ID. Both are refreshed together whenever a contacter row is read.
        /// </summary>
        private static Hashtable myContactersWithSessionID = new Hashtable();
        /// <summary>
        /// Read first by queryContacterWithUserID, which returns a hit without touching the
        /// database. Written by both contacter query methods after every successful row read.
        /// </summary>
        private static Hashtable myContactersWithUserID = new Hashtable();

        /// <summary>
        /// Makes a value safe to place inside a single-quoted SQL literal by doubling each quote,
        /// so O'Brien becomes O''Brien. A null value becomes an empty string, so a null column is
        /// stored as '' rather than NULL.
        /// </summary>
        private static string escapeSql(object value)
        {
            // Only the single quote changes, since it is the one character with special meaning
            // inside a SQLite string literal. Non-string values such as numbers go through their
            // ToString text first, so 5 becomes 5 and then sits inside the quotes the caller adds.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        #region 记录联系人验证信息
        /// <summary>
        /// 保存联系人验证信息
        /// </summary>
        /// <param name="contacterVerify"></param>
        public static void saveContacterVerify(ContacterVerify contacterVerify)
        {
            // Builds an insert first. It is kept only when no verify row exists yet for this user.
            string sql = "insert into T_VERIFY(UID,TC,ST,MI,VFD,STATUS,FROMUID,READED)" +
                    "values('" + contacterVerify.getUser().getUserID() + "'," +
                    "'" + escapeSql(contacterVerify.getTradeCode()) + "'," +
                    "'" + escapeSql(contacterVerify.getOccurTime()) + "'," +
                    "'" + escapeSql(contacterVerify.getMessageID()) + "'," +
                    "'" + escapeSql(contacterVerify.getVerifyData()) + "'," +
                    "'" + contacterVerify.getStatus() + "'," +
                    "'" + contacterVerify.getFromUserID() + "'," +
                    "'" + (contacterVerify.isReaded() ? 1 : 0) + "')";

            // The insert text above already calls getUser().getUserID(), so this method needs a
            // non-null user. A null user throws before this try is entered, and no transaction is
            // opened.
            try
            {
                IMTalkDBDAO.BizDb.BeginTransaction();
                // getVerify returns the stored T_VERIFY row for this user ID, or null. That result
                // alone decides whether the prepared insert or the update below is executed.
                IMTalkDB.DBObject.Verify v = IMTalkDBDAO.BizDb.DaoVerify.getVerify(contacterVerify.getUser().getUserID());
                // For a user who already has a verify row, the row is overwritten in place. STATUS
                // goes back to '0' whatever status was passed in. The MI <> condition makes a
                // repeat save of the same message ID change nothing.
                if (v != null)
                {
                    sql = "update T_VERIFY set ST='" + escapeSql(contacterVerify.getOccurTime()) + "',MI='" + escapeSql(contacterVerify.getMessageID()) + "',VFD='" + escapeSql(contacterVerify.getVerifyData()) + "',STATUS='0',FROMUID='" + contacterVerify.getFromUserID() + "' ,READED='" + (contacterVerify.isReaded() ? 1 : 0) + "'  where UID = '" + contacterVerify.getUser().getUserID() + "' and MI <> '" + escapeSql(contacterVerify.getMessageID()) + "'";
                }
                // One execution covers both cases: the original insert text when v was null,
                // otherwise the update. An update that matches no row, because MI already equals
                // the new message ID, raises no error, and the user step below still runs.
                IMTalkDBDAO.BizDb.DaoVerify.excSql(sql);
                if (contacterVerify.getUser() != null)
                {
                    // The user object is taken from the verify request itself. Its profile is
                    // stored so that later joins on T_USERS can find the sender.
                    User user = contacterVerify.getUser();

                    // The (int) cast truncates the user ID, so an ID above Int32.MaxValue wraps to
                    // a different key.
                    MIVATIX.DBComm.DBObject.User use = IMTalkDBDAO.BizDb.DaoUser.getUserforUid((int)user.getUserID());
                    // A null result means T_USERS has no row for this ID, which selects the full
                    // fourteen-column insert. Otherwise only a few columns are rewritten.
                    if (use == null)
                    {
                        // A new user row keeps the incoming user version.
                        sql = " insert into T_USERS(" +
                                "UID,SEX,NICK,ACC,PHONE," +
                                "LANGUAGE,BIRTHDAY,EMAIL, AVATARD,AVATAR," +
                                "DEPTID,UVER,SIGNINFO,ADDRESS)" +
                                "values(" +
                                "'" + user.getUserID() + "'," +
                                "'" + escapeSql(user.getSex()) + "'," +
                                "'" + escapeSql(user.getNick()) + "'," +
                                "'" + escapeSql(user.getAccount()) + "'," +
                                "'" + escapeSql(user.getPhone()) + "'," +
                                "'" + escapeSql(user.getLanguage()) + "'," +
                                "'" + escapeSql(user.getBirthday()) + "'," +
                                "'" + escapeSql(user.getEmail()) + "'," +
                                "'" + escapeSql(user.getAvatarDownload()) + "'," +
                                "'" + escapeSql(user.getAvatar()) + "'," +
                                "'" + user.getDeptID() + "'," +
                                "'" + user.getUserVersion() + "'," +
                                "'" + escapeSql(user.getSignInfo()) + "'," +
                                "'" + escapeSql(user.getAddress()) + "')";
                        // Runs on the same BizDb transaction as the verify write above. A failure
                        // here also undoes the verify insert or update.
                        IMTalkDBDAO.BizDb.DaoUser.excsql(sql);
                    }
                    else
                    {
                        // An existing user row refreshes only nick, language, avatar and
                        // department, and resets UVER to 0.
                        sql = "update T_USERS set " +
                             " NICK='" + escapeSql(user.getNick()) + "', " +
                             " LANGUAGE='" + escapeSql(user.getLanguage()) + "', " +
                             " AVATAR='" + escapeSql(user.getAvatar()) + "', " +
                             " DEPTID='" + user.getDeptID() + "', " +
                             " UVER=0 where UID = '" + user.getUserID() + "'";
                        // Fields not listed, such as account, phone, email, birthday, sex and
                        // address, keep their stored values on this path.
                        IMTalkDBDAO.BizDb.DaoUser.excsql(sql);
                    }


                }

                // The verify row and the user row commit together, or both roll back.
                IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception ex)
            {
                // Any failure in the verify write, the user lookup or the user write ends here.
                // The exception is not rethrown, so the method returns normally whether or not the
                // data was stored.
                IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                // Runs after Commit on success and after Rollback on failure. BizDb needs this
                // call to end the transaction it opened.
                IMTalkDBDAO.BizDb.ReleaseTransaction();
            }
        }

        public static void deleteContacterVerify(long contacterID)
        {



        }

        public static void updateContacterVerifyStatus(long contacterID, int status)
        {
            // Both values are bound as parameters by execute, so no quoting is needed. For status
            // 1 and contacterID 42, every T_VERIFY row with UID 42 gets STATUS 1.
            execute("update T_VERIFY set STATUS=@VALUE where UID=@ID", status, contacterID);
        }

        /// <summary>
        /// Runs one update with its two values as parameters, in a transaction of its own.
        /// </summary>
        private static void execute(string sql, object value, long id)
        {
            // The caller's SQL must use exactly the placeholders @VALUE and @ID, because those are
            // the only two names bound below.
            try
            {
                IMTalkDBDAO.BizDb.BeginTransaction();
                // The command is given BizDb's current connection and current transaction, so the
                // statement commits or rolls back together with the BeginTransaction call just
                // made.
                using (SQLiteCommand cmd = new SQLiteCommand(sql, IMTalkDBDAO.BizDb.CurrentConnection, IMTalkDBDAO.BizDb.CurrentTransaction))
                {
                    // SQLiteCommandUtils.Add attaches the value under the given name. The value
                    // keeps the type the caller passed, for example a string for saveGroupStat and
                    // an int for updateContacterVerifyStatus.
                    SQLiteCommandUtils.Add(cmd, "@VALUE", value);
                    SQLiteCommandUtils.Add(cmd, "@ID", id);
                    // The affected-row count is discarded. An update whose WHERE matches nothing
                    // still counts as success and is committed.
                    cmd.ExecuteNonQuery();
                }
                IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception)
            {
                // Errors are rolled back and not rethrown. The caller gets no sign that the update
                // failed.
                IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                IMTalkDBDAO.BizDb.ReleaseTransaction();
            }
        }

        public static void markAllContacterVerifyReaded()
        {


        }

        public static int totalContacterVerifyNotRead()
        {


            return 0;
        }

        public static List<ContacterVerify> queryContacterVerifyList()
        {

            return null;
        }

        #endregion

        #region 黑名单

        public static void saveBlacklist(Blacklist blacklist)
        {


        }

        /// <summary>
        /// 保存黑名单信息（存在替换，不存在插入）
        /// </summary>
        /// <param name="blacklists"></param>
        public static void saveMyBlacklist(List<Blacklist> blacklists)
        {
            try
            {
                // The whole replacement runs in one transaction. Until Commit, the old blacklist
                // can still be restored by rollback.
                IMTalkDBDAO.BizDb.BeginTransaction();
                // The table is emptied first, so the given list becomes the entire blacklist. An
                // empty list commits an empty table.
                IMTalkDBDAO.BizDb.DaoBlackList.delAll();
                // A null list throws here, after delAll. The catch then rolls the deletion back,
                // and the old blacklist stays.
                foreach (Blacklist blacklist in blacklists)
                {

                    // Each entry gets one insert with no duplicate check. Two entries with the
                    // same black user ID either give two rows or, if the table rejects the second,
                    // make the whole transaction roll back.
                    string sql = "insert into T_BLACKLIST(BLACKUID,REMARK,UPTIME,CRTTIME)" +
                    "values('" + blacklist.getBlackUserID() + "'," +
                    "'" + escapeSql(blacklist.getRemark()) + "'," +
                    "'" + escapeSql(blacklist.getUpdateTime()) + "'," +
                    "'" + escapeSql(blacklist.getCreateTime()) + "')";
                    IMTalkDBDAO.BizDb.DaoBlackList.excSql(sql);
                    // The profile is optional. Entries without a user object only write the
                    // T_BLACKLIST row.
                    User user = blacklist.getUser();
                    if (user != null)
                    {

                        // Blacklisted users are also upserted into T_USERS, so later joins on UID
                        // can find them.
                        MIVATIX.DBComm.DBObject.User u = IMTalkDBDAO.BizDb.DaoUser.getUserforUid((int)blacklist.getUser().getUserID());
                        // No T_USERS row yet, so the full profile is inserted with its incoming
                        // UVER.
                        if (u == null)
                        {

                            sql = " insert into T_USERS(" +
                                   "UID,SEX,NICK,ACC,PHONE," +
                                   "LANGUAGE,BIRTHDAY,EMAIL, AVATARD,AVATAR," +
                                   "DEPTID,UVER,SIGNINFO,ADDRESS)" +
                                   "values(" +
                                   "'" + user.getUserID() + "'," +
                                   "'" + escapeSql(user.getSex()) + "'," +
                                   "'" + escapeSql(user.getNick()) + "'," +
                                   "'" + escapeSql(user.getAccount()) + "'," +
                                   "'" + escapeSql(user.getPhone()) + "'," +
                                   "'" + escapeSql(user.getLanguage()) + "'," +
                                   "'" + escapeSql(user.getBirthday()) + "'," +
                                   "'" + escapeSql(user.getEmail()) + "'," +
                                   "'" + escapeSql(user.getAvatarDownload()) + "'," +
                                   "'" + escapeSql(user.getAvatar()) + "'," +
                                   "'" + user.getDeptID() + "'," +
                                   "'" + user.getUserVersion() + "'," +
                                   "'" + escapeSql(user.getSignInfo()) + "'," +
                                   "'" + escapeSql(user.getAddress()) + "')";
                            IMTalkDBDAO.BizDb.DaoUser.excsql(sql);
                        }
                        else
                        {
                            // This path keeps the stored account, phone, email, birthday, sex,
                            // signature and address. Only nick, language, avatar and department
                            // come from the blacklist entry, and UVER is set to 0.
                            sql = "update T_USERS set " +
                                " NICK='" + escapeSql(user.getNick()) + "', " +
                                " LANGUAGE='" + escapeSql(user.getLanguage()) + "', " +
                                " AVATAR='" + escapeSql(user.getAvatar()) + "', " +
                                " DEPTID='" + user.getDeptID() + "', " +
                                " UVER=0 where UID = '" + user.getUserID() + "'";
                            IMTalkDBDAO.BizDb.DaoUser.excsql(sql);
                        }
                    }

                }
                // Commits the delete, every blacklist insert and every user upsert together. A
                // failure on any entry rolls back all of them and leaves the previous blacklist in
                // place.
                IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception ex)
            {
                // The exception is dropped after rollback, and the caller gets no signal.
                IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                // Ends the BizDb transaction whether it was committed or rolled back.
                IMTalkDBDAO.BizDb.ReleaseTransaction();
            }

        }


        public static void deleteBlackList(long blacklistID)
        {


        }

        public static List<Blacklist> queryBlackList()
        {

            return null;
        }

        #endregion

        #region 个人信息管理

        public static void updateUserLanguage(string lanuageCode, long userID)
        {


        }

        public static void saveUser(User user)
        {


        }

        #endregion

        #region  会话管理

        public static void setSessionTop(long sessionID, int sessionType, bool isTop)
        {


        }

        public static bool querySessionTop(long sessionID, int sessionType)
        {

            return true;
        }

        public static int getSessionUnreadNumbers(long sessionID, int sessionType)
        {


            return 0;
        }

        public static List<SessionMessage> queryChatMsgByUserID(long sessionID)
        {

            return null;
        }

        public static void markedSessionRead(long sessionID, int sessionType)
        {


        }

        /// <summary>
        /// 删除会话
        /// </summary>
        /// <param name="sessionID"></param>
        /// <param name="sessionType"></param>
        public static void deleteSession(long sessionID, int sessionType)
        {


            try
            {
                // Both values are numeric, so the literals built from them contain digits only and
                // need no escaping.
                long sid = sessionID;
                int stype = sessionType;

                // For session 7 of type t, the text becomes delete from T_SESSIONSTAT where
                // SESSIONID='7' and STYPE='t' with t written as its digits.
                string sql = "delete from T_SESSIONSTAT where SESSIONID='" + sid + "' and STYPE='" + stype + "'";

                // The transaction begins only after the SQL text exists. The status delete and the
                // message delete below then commit or roll back as one unit.
                IMTalkDBDAO.BizDb.BeginTransaction();
                // The session's status row is removed first. Its messages go in the branch below.
                IMTalkDBDAO.BizDb.DaoSessionStat.excSql(sql);
                // Only the friend and group session types also delete messages. Any other type
                // value removes just the status row and commits.
                if (stype == SessionStat.SESSIONOFFRIEND)
                {
                   
                    //Delete friends msg
                    string DELCHAT_MSG = "delete from T_FRIENDMSG where SESSIONID='" + sid + "'";
                    // Every friend message stored under this session ID is removed. Other
                    // sessions' rows are untouched.
                    IMTalkDBDAO.BizDb.DaoFriendsMsg.excSql(DELCHAT_MSG);
                }
                else if (stype == SessionStat.SESSIONOFGROUP)
                {
                    // Group sessions use the group ID as session ID, so the group message rows are
                    // removed by that ID.
                    IMTalkDBDAO.BizDb.DaoGmGid.delGroupsGmGid(sid);
                   
                }
                // Commits the status delete and the message delete together.
                IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception ex)
            {
                // A failed delete is rolled back. Both the status row and the messages then
                // remain, and the exception is not passed on.
                IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                IMTalkDBDAO.BizDb.ReleaseTransaction();
            }

        }


        private static SessionStat toSessionStatFromCursor(Cursor cursor)
        {

            return null;
        }

        public static SessionStat getSessionStatus(long sessionID, int sessionType)
        {


            return null;
        }

        public static List<SessionStat> getSessionStatusList()
        {


            return null;
        }

        public static int totalSessionUnread()
        {


            return 0;
        }

        #endregion

        #region 联系人管理

        private static User toUserFromCursor(Cursor cursor)
        {


            return null;
        }

        /// <summary>
        /// 查询用户信息
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static User queryUserFromUserID(long userID)
        {



            try
            {
                // Hashtable returns null for an absent key, and that null is the miss signal. A
                // hit hands back the cached object without rereading T_USERS.
                User user = (User)myUsers[userID];
                if (user == null)
                {
                    // The ID is cast to int here, so IDs beyond the Int32 range map to a different
                    // row.
                    MIVATIX.DBComm.DBObject.User use = IMTalkDBDAO.BizDb.DaoUser.getUserforUid((int)userID);

                    // When no row exists, nothing is cached. A later call for the same ID queries
                    // the database again.
                    if (use != null)
                    {
                        // Every column of the T_USERS row is copied into a new User, so the cached
                        // object carries the full profile stored at load time.
                        user = new User();
                        user.setAccount(use.ACC);
                        user.setAddress(use.ADDRESS);
                        user.setAvatar(use.AVATAR);
                        user.setAvatarDownload(use.AVATARD);
                        user.setBirthday(use.BIRTHDAY);
                        user.setDeptID(use.DEPTID);
                        user.setEmail(use.EMAIL);
                        user.setLanguage(use.LANGUAGE);
                        user.setNick(use.NICK);
                        user.setPhone(use.PHONE);
                        user.setSex(use.SEX);
                        user.setSignInfo(use.SIGNINFO);
                        user.setUserID(use.UID);
                        user.setUserVersion(use.UVER);

                        // Add is reached only after a cache miss for this key, so it cannot
                        // collide with an existing entry.
                        myUsers.Add(userID, user);
                    }
                }
                // On a hit or a fresh load this is the User. A null here means the ID has no row.
                return user;
            }
            catch (Exception ex)
            {

            }

            // Reached only after an exception in the lookup or mapping. The caller sees the same
            // null as for an unknown user.
            return null;

        }

        /// <summary>
        /// Upserts one friend together with its user profile in one transaction. The existence
        /// check runs before the transaction begins.
        /// </summary>
        public static void saveContacter(Contacter c)
        {
            try
            {


                // Convert.ToInt32 throws OverflowException for a friend ID outside the int range,
                // rather than wrapping as an (int) cast does. This lookup runs before
                // BeginTransaction.
                IMTalkDB.DBObject.Friends ffs = IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(Convert.ToInt32(c.getFriendID()));
                // The friend insert or update and the user upsert below share this one
                // transaction.
                IMTalkDBDAO.BizDb.BeginTransaction();
                if (ffs == null)
                {
                    //不存在，插入

                    string sql = " insert into T_FRIENDS" +
                            "(SESSIONID,FRIENDID,STAT,REMARK,UPTIME,CRTTIME,TRANS)" +
                            "values(" +
                            "'" + c.getSessionID() + "'," +
                            "'" + c.getFriendID() + "'," +
                            "'" + c.getStatus() + "'," +
                            "'" + escapeSql(c.getRemark()) + "'," +
                            "'" + escapeSql(c.getUpdateTime()) + "'," +
                            "'" + escapeSql(c.getCreateTime()) + "'," +
                            "'" + (c.isTrans() ? 1 : 0) + "')";
                    // A new friend row stores the session ID, status, remark, both times and the
                    // trans flag as 1 or 0.
                    IMTalkDBDAO.BizDb.DaoFriends.excsql(sql);

                }
                else
                {
                    //存在，更新 (the row found by FRIENDID, which may get a new SESSIONID)
                    string sql = "update T_FRIENDS set SESSIONID='" + c.getSessionID() + "', STAT='" + c.getStatus() + "'," +
                          "REMARK='" + escapeSql(c.getRemark()) + "'," +
                          "UPTIME='" + escapeSql(c.getUpdateTime()) + "'," +
                          "TRANS='" + (c.isTrans() ? 1 : 0) + "'" +
                          " where FRIENDID='" + c.getFriendID() + "'";
                    // CRTTIME is not in this update, so an existing friend keeps its original
                    // creation time.
                    IMTalkDBDAO.BizDb.DaoFriends.excsql(sql);
                }

                // The profile is optional. A contacter without a user object writes only the
                // T_FRIENDS row.
                User user = c.getUser();
                if (user != null)
                {

                    // Like the friend lookup above, this uses Convert.ToInt32, so an out-of-range
                    // user ID throws. The catch then rolls back the friend write too.
                    MIVATIX.DBComm.DBObject.User use = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(c.getUser().getUserID()));
                    if (use == null)
                    {
                        string sql = " insert into T_USERS(" +
                         "UID,SEX,NICK,ACC,PHONE," +
                         "LANGUAGE,BIRTHDAY,EMAIL, AVATARD,AVATAR," +
                         "DEPTID,UVER,SIGNINFO,ADDRESS)" +
                         "values(" +
                         "'" + user.getUserID() + "'," +
                         "'" + escapeSql(user.getSex()) + "'," +
                         "'" + escapeSql(user.getNick()) + "'," +
                         "'" + escapeSql(user.getAccount()) + "'," +
                         "'" + escapeSql(user.getPhone()) + "'," +
                         "'" + escapeSql(user.getLanguage()) + "'," +
                         "'" + escapeSql(user.getBirthday()) + "'," +
                         "'" + escapeSql(user.getEmail()) + "'," +
                         "'" + escapeSql(user.getAvatarDownload()) + "'," +
                         "'" + escapeSql(user.getAvatar()) + "'," +
                         "'" + user.getDeptID() + "'," +
                         "'" + user.getUserVersion() + "'," +
                         "'" + escapeSql(user.getSignInfo()) + "'," +
                         "'" + escapeSql(user.getAddress()) + "')";
                        // New profiles keep their incoming UVER, while the update path below sets
                        // UVER to 0.
                        IMTalkDBDAO.BizDb.DaoUser.excsql(sql);
                    }
                    else
                    {
                        // This path also refreshes account, phone and signature, unlike the user
                        // updates in the other save methods.
                        string sql = "update T_USERS set " +
                            " ACC='" + escapeSql(user.getAccount()) + "', " +
                            " PHONE='" + escapeSql(user.getPhone()) + "', " +
                            " NICK='" + escapeSql(user.getNick()) + "', " +
                            " LANGUAGE='" + escapeSql(user.getLanguage()) + "', " +
                            " AVATAR='" + escapeSql(user.getAvatar()) + "', " +
                            " DEPTID='" + user.getDeptID() + "', " +
                            " UVER=0" +
                            ",SIGNINFO='" + escapeSql(user.getSignInfo()) + "'  where UID = '" + user.getUserID() + "'";
                        IMTalkDBDAO.BizDb.DaoUser.excsql(sql);
                    }


                }

                // Neither contacter cache is updated here. queryContacterWithSessionID rereads the
                // row and replaces the cached entry, while queryContacterWithUserID keeps
                // returning an already cached entry.
                IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception ex)
            {
                // Rolls back both the friend write and the user write, and the exception is not
                // rethrown.
                IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                IMTalkDBDAO.BizDb.ReleaseTransaction();
            }


        }

        /// <summary>
        /// Full replace of the friend list. T_FRIENDS is emptied first, so the list passed in
        /// becomes the complete set of friends.
        /// </summary>
        public static void saveMyContacterList(List<Contacter> contacters)
        {
            try
            {
                // The delete, every insert and the session prune at the end all run in this one
                // transaction.
                IMTalkDBDAO.BizDb.BeginTransaction();

                // Every friend row goes before the loop. An empty list commits an empty T_FRIENDS,
                // and the prune below then removes every friend session status row.
                IMTalkDBDAO.BizDb.DaoFriends.DeleteAll();

                // A null list throws here. The catch rolls back the DeleteAll, so the old friend
                // list survives.
                foreach (Contacter c in contacters)
                {
                    // Rows are inserted without any existence check, which works because the table
                    // was just emptied. Duplicate friend IDs within the list each get their own
                    // insert.
                    string sql = " insert into T_FRIENDS" +
                            "(SESSIONID,FRIENDID,STAT,REMARK,UPTIME,CRTTIME,TRANS)" +
                            "values(" +
                            "'" + c.getSessionID() + "'," +
                            "'" + c.getFriendID() + "'," +
                            "'" + c.getStatus() + "'," +
                            "'" + escapeSql(c.getRemark()) + "'," +
                            "'" + escapeSql(c.getUpdateTime()) + "'," +
                            "'" + escapeSql(c.getCreateTime()) + "'," +
                            "'" + (c.isTrans() ? 1 : 0) + "')";
                    // Executed on the same transaction as DeleteAll, so the table is never seen
                    // half-replaced after commit.
                    IMTalkDBDAO.BizDb.DaoFriends.excsql(sql);


                    User user = c.getUser();
                    if (user != null)
                    {

                        // Uses an (int) cast, as saveMyBlacklist does, while saveContacter uses
                        // Convert.ToInt32. An ID outside the int range wraps here instead of
                        // throwing.
                        MIVATIX.DBComm.DBObject.User use = IMTalkDBDAO.BizDb.DaoUser.getUserforUid((int)c.getUser().getUserID());
                        if (use == null)
                        {
                            sql = " insert into T_USERS(" +
                            "UID,SEX,NICK,ACC,PHONE," +
                            "LANGUAGE,BIRTHDAY,EMAIL, AVATARD,AVATAR," +
                            "DEPTID,UVER,SIGNINFO,ADDRESS)" +
                            "values(" +
                            "'" + user.getUserID() + "'," +
                            "'" + escapeSql(user.getSex()) + "'," +
                            "'" + escapeSql(user.getNick()) + "'," +
                            "'" + escapeSql(user.getAccount()) + "'," +
                            "'" + escapeSql(user.getPhone()) + "'," +
                            "'" + escapeSql(user.getLanguage()) + "'," +
                            "'" + escapeSql(user.getBirthday()) + "'," +
                            "'" + escapeSql(user.getEmail()) + "'," +
                            "'" + escapeSql(user.getAvatarDownload()) + "'," +
                            "'" + escapeSql(user.getAvatar()) + "'," +
                            "'" + user.getDeptID() + "'," +
                            "'" + user.getUserVersion() + "'," +
                            "'" + escapeSql(user.getSignInfo()) + "'," +
                                "'" + escapeSql(user.getAddress()) + "')";
                            IMTalkDBDAO.BizDb.DaoUser.excsql(sql);
                        }
                        else
                        {
                            // Only nick, language, avatar and department are refreshed, and UVER
                            // goes to 0. Account, phone and signature keep their stored values on
                            // this path.
                            sql = "update T_USERS set " +
                                 " NICK='" + escapeSql(user.getNick()) + "', " +
                                 " LANGUAGE='" + escapeSql(user.getLanguage()) + "', " +
                                 " AVATAR='" + escapeSql(user.getAvatar()) + "', " +
                                 " DEPTID='" + user.getDeptID() + "', " +
                                 " UVER=0 where UID = '" + user.getUserID() + "'";
                            IMTalkDBDAO.BizDb.DaoUser.excsql(sql);
                        }

                    }

                }
                // Must run after the inserts. It drops friend-session status rows whose session no
                // longer appears in T_FRIENDS. Running it before the inserts would wipe the status
                // of every friend.
                string s = "delete from T_SESSIONSTAT where " +
                        " STYPE=" + SessionStat.SESSIONOFFRIEND + " and SESSIONID not in (" +
                        " select SESSIONID from T_FRIENDS) ";
                IMTalkDBDAO.BizDb.DaoSessionStat.excSql(s);

                // Commits the new friend list and the pruned session status rows together.
                IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception ex)
            {
                // Any failure restores the previous friend list and its session status rows.
                IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                IMTalkDBDAO.BizDb.ReleaseTransaction();
            }


        }

        public static void deleteContacter(Contacter contacter)
        {


        }

        private static Contacter toContacterFromCursor(Cursor cursor)
        {


            return null;
        }

        /// <summary>
        /// 查询联系人
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static Contacter queryContacterWithUserID(long userID)
        {

            try
            {

                // The user ID is appended as plain digits, so for 1001 the filter reads where
                // f.FRIENDID= 1001.
                StringBuilder sbSql = new StringBuilder(512);
                // REMARK is taken from T_USERREMARKS through a left join. It is NULL when the user
                // has no remark.
                sbSql.Append("select f.TRANS,f.SESSIONID,f.FRIENDID,f.STAT,M.NICK REMARK,f.UPTIME,")
                        .Append(" f.CRTTIME,u.UID,u.SEX,u.NICK,u.ACC,u.PHONE,u.LANGUAGE,u.BIRTHDAY,")
                        .Append(" u.EMAIL,u.AVATARD,u.AVATAR,u.DEPTID,u.UVER,u.SIGNINFO,u.ADDRESS ")
                        .Append("  from T_friends f ")
                        .Append(" inner join T_users u on u.uid=f.FRIENDID ")
                        .Append(" left join T_USERREMARKS M on m.USERID = f.FRIENDID  ")
                        .Append(" where f.FRIENDID= " + userID);
                // Stays null unless a cache hit or a read row sets it. Null is the result when the
                // friend or its T_USERS row is absent, because of the inner join.
                Contacter contacter = null;
                try
                {
                    // A cache hit returns the shared instance without opening a reader.
                    contacter = (Contacter)myContactersWithUserID[userID];
                    // A cache hit returns before BeginTransaction. The finally below still runs on
                    // that return, as it does on every exit from this try.
                    if (contacter != null)
                    {
                        return contacter;
                    }
                    // Reached only on a cache miss.
                    IMTalkDBDAO.BizDb.BeginTransaction();
                    using (
                        SQLiteCommand cmd = new SQLiteCommand(sbSql.ToString(), IMTalkDBDAO.BizDb.CurrentConnection))
                    {
                        // The reader is disposed by its using block before the command is
                        // disposed. Both close before the finally releases the transaction.
                        using (SQLiteDataReader cursor = cmd.ExecuteReader())
                        {

                            // Only the first matching row is read. With no match, contacter stays
                            // null, nothing is cached, and null is returned.
                            if (cursor.Read())
                            {
                                contacter = new Contacter();
                                // TRANS is read as text, and only the exact value "1" counts as
                                // true.
                                contacter.setTrans(cursor.GetString(0).ToString().Equals("1"));
                                // Column indexes follow the select list above: 0 TRANS, 1
                                // SESSIONID, 2 FRIENDID, 3 STAT, 4 REMARK, 5 UPTIME, 6 CRTTIME,
                                // then 7 to 20 for the user columns.
                                contacter.setSessionID(cursor.GetInt32(1));
                                contacter.setFriendID(cursor.GetInt32(2));
                                // STAT is read as text and parsed. A non-numeric value throws
                                // FormatException, which is not a SQLiteException, so the outer
                                // catch takes it and the method returns null.
                                contacter.setStatus(Convert.ToInt32(cursor.GetString(3)));
                                // GetString throws on the NULL remark from the left join. The
                                // empty string stands in for "no remark".
                                try
                                {
                                    contacter.setRemark(cursor.GetString(4));
                                }
                                catch (Exception e)
                                {
                                    contacter.setRemark("");
                                }
                                // Read with GetString, so a NULL UPTIME or CRTTIME throws and ends
                                // with a null result, unlike REMARK, which has its own fallback.
                                contacter.setUpdateTime(cursor.GetString(5));
                                contacter.setCreateTime(cursor.GetString(6));

                                // A new User is built from the joined columns. It is a separate
                                // object from any User held in myUsers for the same ID.
                                User user = new User();
                                user.setUserID(cursor.GetInt32(7));
                                user.setSex(cursor.GetString(8));
                                user.setNick(cursor.GetString(9));
                                user.setAccount(cursor.GetString(10));
                                user.setPhone(cursor.GetString(11));
                                user.setLanguage(cursor.GetString(12));
                                user.setBirthday(cursor.GetString(13));
                                user.setEmail(cursor.GetString(14));
                                user.setAvatarDownload(cursor.GetString(15));
                                user.setAvatar(cursor.GetString(16));
                                // DEPTID and UVER are read as integers, while the other user
                                // columns are read as strings.
                                user.setDeptID(cursor.GetInt32(17));
                                user.setUserVersion(cursor.GetInt32(18));
                                user.setSignInfo(cursor.GetString(19));
                                user.setAddress(cursor.GetString(20));

                                // The profile becomes part of the contacter, so both caches hold
                                // the user data as read by this query.
                                contacter.setUser(user);
                                // Remove then Add replaces an existing entry, because
                                // Hashtable.Add throws on a duplicate key.
                                if (myContactersWithSessionID[contacter.getSessionID()] == null)
                                {
                                    myContactersWithSessionID.Add(contacter.getSessionID(), contacter);
                                }
                                else
                                {
                                    myContactersWithSessionID.Remove(contacter.getSessionID());
                                    myContactersWithSessionID.Add(contacter.getSessionID(), contacter);

                                }
                                // After both blocks, the session cache and the user cache point at
                                // this same Contacter instance.
                                if (myContactersWithUserID[contacter.getFriendID()] == null)
                                {
                                    myContactersWithUserID.Add(contacter.getFriendID(), contacter);

                                }
                                else
                                {
                                    myContactersWithUserID.Remove(contacter.getFriendID());
                                    myContactersWithUserID.Add(contacter.getFriendID(), contacter);

                                }
                            }

                        }


                    }

                    // Returned from inside the try. The finally still runs ReleaseTransaction
                    // before the caller gets the value.
                    return contacter;
                }
                catch (SQLiteException e)
                {
                    // Handles SQLite errors from the command or reader. The method then falls
                    // through to the null at the end.
                    IMTalkDBDAO.BizDb.RollbackTransaction();
                }
                finally
                {
                    // Runs on every exit from the inner try, including the early cache-hit return
                    // and the normal return.
                    IMTalkDBDAO.BizDb.ReleaseTransaction();
                }





            }
            catch (Exception ex)
            {

            }



            // Reached only after a caught exception.
            return null;
        }

        /// <summary>
        /// 根据会话ID查询联系人
        /// </summary>
        /// <param name="sessionID"></param>
        /// <returns></returns>
        public static Contacter queryContacterWithSessionID(long sessionID)
        {

            try
            {



                StringBuilder sbSql = new StringBuilder();
                // Same column list and joins as queryContacterWithUserID, so indexes 0 to 20 map
                // the same way. Only the WHERE differs, filtering on the quoted session ID.
                sbSql.Append("select f.TRANS,f.SESSIONID,f.FRIENDID,f.STAT,M.NICK REMARK,f.UPTIME,")
                        .Append(" f.CRTTIME,u.UID,u.SEX,u.NICK,u.ACC,u.PHONE,u.LANGUAGE,u.BIRTHDAY,")
                        .Append(" u.EMAIL,u.AVATARD,u.AVATAR,u.DEPTID,u.UVER,u.SIGNINFO,u.ADDRESS ")
                        .Append("  from T_friends f ")
                        .Append(" inner join T_users u on u.uid=f.FRIENDID ")
                        .Append(" left join T_USERREMARKS M on m.USERID = f.FRIENDID  ")
                        .Append(" where f.SESSIONID='" + sessionID + "'");

                // No cache is read before this, so every call queries the database, even when
                // myContactersWithSessionID already holds the session.
                IMTalkDBDAO.BizDb.BeginTransaction();

                Contacter contacter = null;

                using (
                    SQLiteCommand cmd = new SQLiteCommand(sbSql.ToString(), IMTalkDBDAO.BizDb.CurrentConnection))
                {


                    using (SQLiteDataReader cursor = cmd.ExecuteReader())
                    {
                        // Only the first matching row is read. With none, null is returned and
                        // neither cache changes.
                        if (cursor.Read())
                        {
                            contacter = new Contacter();
                            contacter.setTrans(cursor.GetString(0).ToString().Equals("1"));
                            contacter.setSessionID(cursor.GetInt32(1));
                            contacter.setFriendID(cursor.GetInt32(2));
                            // A non-numeric STAT throws FormatException here. The catch below
                            // rolls back, and the method returns null.
                            contacter.setStatus(Convert.ToInt32(cursor.GetString(3)));
                            // The left join gives a NULL remark when the friend has none.
                            // GetString throws on it, and the empty string is stored instead.
                            try
                            {
                                contacter.setRemark(cursor.GetString(4));
                            }
                            catch (Exception e)
                            {
                                contacter.setRemark("");
                            }
                            contacter.setUpdateTime(cursor.GetString(5));
                            contacter.setCreateTime(cursor.GetString(6));

                            User user = new User();
                            user.setUserID(cursor.GetInt32(7));
                            user.setSex(cursor.GetString(8));
                            user.setNick(cursor.GetString(9));
                            user.setAccount(cursor.GetString(10));
                            user.setPhone(cursor.GetString(11));
                            user.setLanguage(cursor.GetString(12));
                            user.setBirthday(cursor.GetString(13));
                            user.setEmail(cursor.GetString(14));
                            user.setAvatarDownload(cursor.GetString(15));
                            user.setAvatar(cursor.GetString(16));
                            user.setDeptID(cursor.GetInt32(17));
                            user.setUserVersion(cursor.GetInt32(18));
                            user.setSignInfo(cursor.GetString(19));
                            user.setAddress(cursor.GetString(20));

                            contacter.setUser(user);
                            // A fresh read replaces any cached entry. This lookup therefore also
                            // refreshes the object that queryContacterWithUserID returns from its
                            // cache for the same friend.
                            if (myContactersWithSessionID[contacter.getSessionID()] == null)
                            {
                                myContactersWithSessionID.Add(contacter.getSessionID(), contacter);
                            }
                            else
                            {
                                myContactersWithSessionID.Remove(contacter.getSessionID());
                                myContactersWithSessionID.Add(contacter.getSessionID(), contacter);

                            }
                            if (myContactersWithUserID[contacter.getFriendID()] == null)
                            {
                                myContactersWithUserID.Add(contacter.getFriendID(), contacter);

                            }
                            else
                            {
                                myContactersWithUserID.Remove(contacter.getFriendID());
                                myContactersWithUserID.Add(contacter.getFriendID(), contacter);

                            }
                        }
                    }
                }


                // Returned from inside the try. The finally releases the transaction first.
                return contacter;

            }
            catch (Exception ex)
            {
                // Any exception, from SQLite or from parsing a column, is rolled back here. The
                // method then returns null.
                IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                IMTalkDBDAO.BizDb.ReleaseTransaction();
            }
            // Reached only after a caught exception.
            return null;
        }

        public static List<Contacter> queryContacterList()
        {


            return null;
        }

        public static List<Contacter> queryContacterLisNotInGroup(long groupID)
        {


            return null;
        }

        #endregion

        #region 组管理

        /// <summary>
        /// Upserts a group by GID. For an existing group, the stored avatar columns are kept and
        /// the incoming avatar values are ignored.
        /// </summary>
        public static void saveGroup(Group group, bool isNewGroup)
        {
            try
            {
                // This text is replaced in both branches below. It only takes effect if neither
                // branch runs.
                string sql = "update T_GROUPS set " +
                                "NAME='" + escapeSql(group.getGroupName()) + "'," +
                                "AVATARD='" + escapeSql(group.getAvatarDownload()) + "'," +
                                "AVATAR='" + escapeSql(group.getAvatar()) + "'," +
                                "NOTICE='" + escapeSql(group.getNotice()) + "'," +
                                "MNGERID='" + group.getManagerID() + "'," +
                                "STAT='" + group.getStatus() + "'," +
                                "MEMBERVER='" + group.getMemberVersion() + "'," +
                                "UPTIME='" + escapeSql(group.getUpdateTime()) + "'," +
                                "TRANS='" + (group.isTrans() ? (1) : (0)) + "'" +
                                " where GID='" + group.getGroupID() + "'";
                // The existence check and the write run inside this transaction.
                IMTalkDBDAO.BizDb.BeginTransaction();
                // The group ID is cast to int for the DAO lookup.
                IMTalkDB.DBObject.Groups g = IMTalkDBDAO.BizDb.DaoGroups.getGroupId((int)group.getGroupID());
                // The existing row supplies AVATARD and AVATAR, so an update writes back the
                // stored avatar values.
                if (g != null)
                {
                    sql = "update T_GROUPS set " +
                                "NAME='" + escapeSql(group.getGroupName()) + "'," +
                                "AVATARD='" + escapeSql(g.AVATARD) + "'," +
                                "AVATAR='" + escapeSql(g.AVATAR) + "'," +
                                "NOTICE='" + escapeSql(group.getNotice()) + "'," +
                                "MNGERID='" + group.getManagerID() + "'," +
                                "STAT='" + group.getStatus() + "'," +
                                "MEMBERVER='" + group.getMemberVersion() + "'," +
                                "UPTIME='" + escapeSql(group.getUpdateTime()) + "'," +
                                "TRANS='" + (group.isTrans() ? (1) : (0)) + "'" +
                                " where GID='" + group.getGroupID() + "'";
                }


                // Handled as a separate branch from the one above. Exactly one of the two texts is
                // executed, chosen by whether g is null.
                if (g == null)
                {
                    // A new group starts at DATAVER 0.
                    sql = "insert into T_GROUPS(" +
                                 "GID,NAME,AVATARD,AVATAR,NOTICE,MNGERID,STAT,DATAVER,MEMBERVER,UPTIME,CRTTIME,TRANS)" +
                                 "values(" +
                                 "'" + group.getGroupID() + "'," +
                                 "'" + escapeSql(group.getGroupName()) + "'," +
                                 "'" + escapeSql(group.getAvatarDownload()) + "'," +
                                 "'" + escapeSql(group.getAvatar()) + "'," +
                                 "'" + escapeSql(group.getNotice()) + "'," +
                                 "'" + group.getManagerID() + "'," +
                                 "'" + group.getStatus() + "'," +
                                 "0" + "," +
                                 "'" + group.getMemberVersion() + "'," +
                                 "'" + escapeSql(group.getUpdateTime()) + "'," +
                                 "'" + escapeSql(group.getCreateTime()) + "'," +
                                 "'" + (group.isTrans() ? (1) : (0)) + "')";
                    // Inserts the new group, with avatar values taken from the incoming object.
                    IMTalkDBDAO.BizDb.DaoGroups.excSql(sql);
                }
                else
                {
                    // Executes the update built from the stored row, so NAME, NOTICE, MNGERID,
                    // STAT, MEMBERVER, UPTIME and TRANS change, while CRTTIME and DATAVER keep
                    // their stored values.
                    IMTalkDBDAO.BizDb.DaoGroups.excSql(sql);
                }

                // A single statement is committed, either the insert or the update.
                IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception ex)
            {
                // The exception is dropped after rollback, and the group row is left as it was.
                IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                IMTalkDBDAO.BizDb.ReleaseTransaction();
            }

        }



        public static void saveGroupStat(long groupid, int stat)
        {
            // The status is converted to text before binding, so STAT receives a string. For stat
            // 3 the parameter is "3", and only the row whose GID matches groupid changes.
            execute("update T_GROUPS set STAT=@VALUE where GID=@ID", stat.ToString(), groupid);
        }



        public static void saveGroup(Group group)
        {
            // Delegates to the two-argument overload, so the same existence check on GID chooses
            // between insert and update.
            saveGroup(group, false);

        }

        public static void saveGroupNoload(Group group)
        {


        }

        /// <summary>
        /// Full replace of the group list, followed by removal of group-session status rows whose
        /// group is gone. The order matters: the prune must see the newly inserted GIDs.
        /// </summary>
        public static void saveMyGroupList(List<Group> groups)
        {
            try
            {
                // The delete, the inserts and the session prune share this transaction.
                IMTalkDBDAO.BizDb.BeginTransaction();
                // All groups go before the loop. An empty list commits an empty T_GROUPS, and the
                // prune then removes every group session status row.
                IMTalkDBDAO.BizDb.DaoGroups.delAll();

                // A null list throws here. The catch rolls back delAll, and the old group list
                // remains.
                foreach (Group g in groups)
                {
                    // DATAVER is written as the quoted text '0' here, where saveGroup writes an
                    // unquoted 0. Every group in the list starts at that version.
                    string sql = "insert into T_GROUPS(" +
                                 "GID,NAME,AVATARD,AVATAR,NOTICE,MNGERID,STAT,DATAVER,MEMBERVER,UPTIME,CRTTIME,TRANS)" +
                                 "values(" +
                                 "'" + g.getGroupID() + "'," +
                                 "'" + escapeSql(g.getGroupName()) + "'," +
                                 "'" + escapeSql(g.getAvatarDownload()) + "'," +
                                 "'" + escapeSql(g.getAvatar()) + "'," +
                                 "'" + escapeSql(g.getNotice()) + "'," +
                                 "'" + g.getManagerID() + "'," +
                                 "'" + g.getStatus() + "'," +
                                 "'" + 0 + "'" + "," +
                                 "'" + g.getMemberVersion() + "'," +
                                 "'" + escapeSql(g.getUpdateTime()) + "'," +
                                 "'" + escapeSql(g.getCreateTime()) + "'," +
                                 "'" + (g.isTrans() ? (1) : (0)) + "')";
                    // Each insert statement is printed to the console before it is executed.
                    Console.WriteLine(sql);
                    // Each insert runs with no existence check, which relies on the table having
                    // been emptied above.
                    IMTalkDBDAO.BizDb.DaoGroups.excSql(sql);
                }

                //delete
                string s = "delete from T_SESSIONSTAT where " +
                        " STYPE=" + SessionStat.SESSIONOFGROUP + " and SESSIONID not in (" +
                        " select GID from T_GROUPS) ";
                // Drops group session status rows whose SESSIONID matches no GID still in
                // T_GROUPS, so status survives only for groups in the new list.
                IMTalkDBDAO.BizDb.DaoSessionStat.excSql(s);

                // Commits the new group list and the pruned session status rows together.
                IMTalkDBDAO.BizDb.CommitTransaction();
            }


            catch (Exception ex)
            {
                // Any failure restores the previous group list and its session status rows.
                IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                IMTalkDBDAO.BizDb.ReleaseTransaction();
            }

        }

        /// <summary>
        /// Deletes the group row, its members and its messages in one transaction. Cached Group
        /// objects are left in place.
        /// </summary>
        public static void deleteGroup(long groupID)
        {


            try
            {
                IMTalkDBDAO.BizDb.BeginTransaction();
                // The group row, its member rows and its message rows are deleted one after
                // another inside a single transaction.
                IMTalkDBDAO.BizDb.DaoGroups.delGroup(groupID);
                // The member delete takes the group ID as a string, while the other two calls take
                // the long.
                IMTalkDBDAO.BizDb.DaoGroupsMember.deleteGroupId(groupID.ToString());
                // Uses the same call deleteSession uses for group sessions, so the group's
                // messages are removed by its ID. The session status row stays; deleteSession or
                // the prune in saveMyGroupList removes it.
                IMTalkDBDAO.BizDb.DaoGmGid.delGroupsGmGid(groupID);

                // All three deletes commit together, and a failure in any of them rolls back all
                // three.
                IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception ex)
            {
                IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                IMTalkDBDAO.BizDb.ReleaseTransaction();
            }

        }

        private static Group toGroupFromCursor(Cursor cursor)
        {

            return null;
        }

        /// <summary>
        /// 查询组
        /// </summary>
        /// <param name="groupID"></param>
        /// <returns></returns>
        public static Group queryGroupWithGroupID(long groupID)
        {

            try
            {
                // A cached Group is returned as is, without reading T_GROUPS.
                Group group = (Group)myGroups[groupID];
                if (group == null)
                {
                    // The object is built before the lookup. If no row exists, it is discarded and
                    // null is returned.
                    group = new Group();


                    // The ID is cast to int for the DAO, as in saveGroup.
                    IMTalkDB.DBObject.Groups g = IMTalkDBDAO.BizDb.DaoGroups.getGroupId((int)groupID);
                    if (g != null)
                    {
                        // Avatar, avatar download, notice and status are each set inside their own
                        // try. A failure in one leaves that field at its default while the others
                        // still load.
                        try
                        {
                            group.setAvatar(g.AVATAR);
                        }
                        catch (Exception e)
                        {

                        }
                        // Only TRANS == 1 counts as true. Any other value counts as false.
                        group.setTrans((g.TRANS == 1 ? 1 : 0) != 0);
                        try
                        {
                            group.setAvatarDownload(g.AVATARD);
                        }
                        catch (Exception e)
                        {

                        }
                        // These setters sit outside any inner try. An exception here abandons the
                        // load, nothing is cached, and the outer catch returns null.
                        group.setCreateTime(g.CRTTIME);
                        group.setGroupID(g.GID);
                        group.setGroupName(g.NAME);
                        group.setManagerID(g.MNGERID);
                        group.setMemberVersion(g.MEMBERVER);
                        try
                        {
                            group.setNotice(g.NOTICE);
                        }
                        catch (Exception e)
                        {

                        }
                        try
                        {
                            // STAT is stored as text and parsed here. A non-numeric value throws,
                            // is ignored, and leaves the status unset.
                            group.setStatus(Convert.ToInt32(g.STAT));
                        }
                        catch (Exception e)
                        {

                        }
                        group.setUpdateTime(g.UPTIME);

                        // Cached under the GID read from the row, which matches the requested ID.
                        myGroups.Add(group.getGroupID(), group);
                    }
                    else
                    {
                        // No row for this ID, so nothing is cached. Another call queries again.
                        return null;
                    }
                }
                // Either the cached Group or the one just loaded and cached.
                return group;

            }
            catch (Exception ex)
            {
                // Any exception during lookup or mapping gives null, the same result as an unknown
                // group.
                return null;
            }


        }


        public static List<Group> queryGroupList()
        {


            return null;

        }

        public static List<Group> queryNewGroupList()
        {

            return null;
        }

        #endregion

        #region  组成员管理

        /// <summary>
        /// Upserts a membership on the pair (group, user). An update keeps the original CRTTIME.
        /// The member's user profile is upserted in the same transaction.
        /// </summary>
        public static void saveGroupMember(GroupMember member)
        {
            try
            {
                // The insert is built first. It is kept only when no member row exists yet for
                // this pair.
                string sql = "insert into T_GROUPMEMBER(" +
                                "USERID,GROUPID,NICK,REMARK,CRTTIME,STAT)" +
                                "values(" +
                                "'" + member.getUserID() + "'," +
                                "'" + member.getGroupID() + "'," +
                                "'" + escapeSql(member.getNick()) + "'," +
                                "'" + escapeSql(member.getRemark()) + "'," +
                                "'" + escapeSql(member.getCreateTime()) + "'," +
                                "'" + member.getStatus() + "')";
                // The membership lookup, the membership write and the user upsert all share this
                // transaction.
                IMTalkDBDAO.BizDb.BeginTransaction();
                // Looks up the membership by group ID, then user ID, both converted with
                // Convert.ToInt32. An ID outside the int range throws, and the transaction rolls
                // back.
                IMTalkDB.DBObject.GroupMember g = IMTalkDBDAO.BizDb.DaoGroupsMember.getListGroupId(
                    Convert.ToInt32(member.getGroupID()),
                    Convert.ToInt32(member.getUserID()));
                if (g != null)
                {
                    // An existing membership gets a new nick, remark and status. The WHERE matches
                    // on both user ID and group ID.
                    sql = "update T_GROUPMEMBER set " +
                        " NICK = '" + escapeSql(member.getNick()) + "'," +
                        " REMARK='" + escapeSql(member.getRemark()) + "'," +
                        " STAT='" + member.getStatus() + "'" +
                        " where USERID ='" + member.getUserID() + "' and " +
                        " GROUPID='" + member.getGroupID() + "'";
                }
                // One execution for whichever text was chosen, insert or update.
                IMTalkDBDAO.BizDb.DaoGroupsMember.excSql(sql);

                // The profile is optional. A member without a user object only writes
                // T_GROUPMEMBER.
                User user = member.getUser();
                if (user != null)
                {

                    // Uses an (int) cast, while the membership lookup above uses Convert.ToInt32.
                    MIVATIX.DBComm.DBObject.User use = IMTalkDBDAO.BizDb.DaoUser.getUserforUid((int)member.getUser().getUserID());
                    if (use == null)
                    {
                        sql = " insert into T_USERS(" +
                        "UID,SEX,NICK,ACC,PHONE," +
                        "LANGUAGE,BIRTHDAY,EMAIL, AVATARD,AVATAR," +
                        "DEPTID,UVER,SIGNINFO,ADDRESS)" +
                        "values(" +
                        "'" + user.getUserID() + "'," +
                        "'" + escapeSql(user.getSex()) + "'," +
                        "'" + escapeSql(user.getNick()) + "'," +
                        "'" + escapeSql(user.getAccount()) + "'," +
                        "'" + escapeSql(user.getPhone()) + "'," +
                        "'" + escapeSql(user.getLanguage()) + "'," +
                        "'" + escapeSql(user.getBirthday()) + "'," +
                        "'" + escapeSql(user.getEmail()) + "'," +
                        "'" + escapeSql(user.getAvatarDownload()) + "'," +
                        "'" + escapeSql(user.getAvatar()) + "'," +
                        "'" + user.getDeptID() + "'," +
                        "'" + user.getUserVersion() + "'," +
                        "'" + escapeSql(user.getSignInfo()) + "'," +
                        "'" + escapeSql(user.getAddress()) + "')";
                        IMTalkDBDAO.BizDb.DaoUser.excsql(sql);
                    }
                    else
                    {
                        // As in the other save methods, only nick, language, avatar and department
                        // are refreshed, and UVER is set to 0.
                        sql = "update T_USERS set " +
                             " NICK='" + escapeSql(user.getNick()) + "', " +
                             " LANGUAGE='" + escapeSql(user.getLanguage()) + "', " +
                             " AVATAR='" + escapeSql(user.getAvatar()) + "', " +
                             " DEPTID='" + user.getDeptID() + "', " +
                             " UVER=0 where UID = '" + user.getUserID() + "'";
                        IMTalkDBDAO.BizDb.DaoUser.excsql(sql);
                    }

                }


                // The membership and the user profile commit together.
                IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception ex)
            {
                // Rolls back both writes. The exception is not passed to the caller.
                IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                IMTalkDBDAO.BizDb.ReleaseTransaction();
            }


        }
        /// <summary>
        /// Each member is saved in its own transaction, so one failure does not undo the others.
        /// The method always returns true.
        /// </summary>
        public static bool addGroupMemberList(List<GroupMember> menberList)
        {
            // A null list throws NullReferenceException at Count, since nothing here catches it.
            for (int i = 0; i < menberList.Count; i++)
            {
                // Each call opens and ends its own transaction. Members saved before a failing one
                // stay saved.
                saveGroupMember(menberList[i]);
            }
            return true;
        }
        /// <summary>
        /// Replaces every member of one group. Rows are deleted by groupID, while the inserts use
        /// each member's own group ID. The method returns true even when the transaction was rolled
        /// back.
        /// </summary>
        public static bool saveGroupMemberList(long groupID, List<GroupMember> menberList)
        {
            try
            {
                IMTalkDBDAO.BizDb.BeginTransaction();
                // Only rows for groupID are deleted. For groupID 5 and a member whose group ID is
                // 6, group 5 is emptied and the new row lands under group 6.
                IMTalkDBDAO.BizDb.DaoGroupsMember.deleteGroupId(groupID.ToString());

                // A null list throws here. The catch rolls back the delete, and the old members
                // stay.
                foreach (GroupMember member in menberList)
                {
                    // Plain inserts with no existence check. They rely on the delete above, which
                    // covers only members whose group ID equals groupID.
                    string sql = "insert into T_GROUPMEMBER(" +
                                "USERID,GROUPID,NICK,REMARK,CRTTIME,STAT)" +
                                "values(" +
                                "'" + member.getUserID() + "'," +
                                "'" + member.getGroupID() + "'," +
                                "'" + escapeSql(member.getNick()) + "'," +
                                "'" + escapeSql(member.getRemark()) + "'," +
                                "'" + escapeSql(member.getCreateTime()) + "'," +
                                "'" + member.getStatus() + "')";
                    // Each membership insert runs on the shared transaction. A failure on any
                    // member undoes the delete and every earlier insert.
                    IMTalkDBDAO.BizDb.DaoGroupsMember.excSql(sql);
                    User user = member.getUser();
                    if (user != null)
                    {

                        // Same user upsert as saveGroupMember, with the ID cast to int.
                        MIVATIX.DBComm.DBObject.User use = IMTalkDBDAO.BizDb.DaoUser.getUserforUid((int)member.getUser().getUserID());
                        if (use == null)
                        {
                            sql = " insert into T_USERS(" +
                            "UID,SEX,NICK,ACC,PHONE," +
                            "LANGUAGE,BIRTHDAY,EMAIL, AVATARD,AVATAR," +
                            "DEPTID,UVER,SIGNINFO,ADDRESS)" +
                            "values(" +
                            "'" + user.getUserID() + "'," +
                            "'" + escapeSql(user.getSex()) + "'," +
                            "'" + escapeSql(user.getNick()) + "'," +
                            "'" + escapeSql(user.getAccount()) + "'," +
                            "'" + escapeSql(user.getPhone()) + "'," +
                            "'" + escapeSql(user.getLanguage()) + "'," +
                            "'" + escapeSql(user.getBirthday()) + "'," +
                            "'" + escapeSql(user.getEmail()) + "'," +
                            "'" + escapeSql(user.getAvatarDownload()) + "'," +
                            "'" + escapeSql(user.getAvatar()) + "'," +
                            "'" + user.getDeptID() + "'," +
                            "'" + user.getUserVersion() + "'," +
                            "'" + escapeSql(user.getSignInfo()) + "'," +
                                "'" + escapeSql(user.getAddress()) + "')";
                            IMTalkDBDAO.BizDb.DaoUser.excsql(sql);
                        }
                        else
                        {
                            sql = "update T_USERS set " +
                                " NICK='" + escapeSql(user.getNick()) + "', " +
                                " LANGUAGE='" + escapeSql(user.getLanguage()) + "', " +
                                " AVATAR='" + escapeSql(user.getAvatar()) + "', " +
                                " DEPTID='" + user.getDeptID() + "', " +
                                " UVER=0 where UID = '" + user.getUserID() + "'";
                            IMTalkDBDAO.BizDb.DaoUser.excsql(sql);
                        }

                    }


                }


                // Commits the delete, all membership inserts and all user upserts together.
                IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception ex)
            {
                // Rolls back the whole replacement. The return below still reports true.
                IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                IMTalkDBDAO.BizDb.ReleaseTransaction();
            }
            return true;
        }

        /// <summary>
        /// All deletions share one transaction. An empty array commits nothing.
        /// </summary>
        public static void deleteGroupMember(long groupID, long[] userIDList)
        {


            try
            {
                // All deletions run in one transaction, so either every listed member is removed
                // or none is.
                IMTalkDBDAO.BizDb.BeginTransaction();
                long[] longs = userIDList;
                // A null array throws at Length inside the try. The catch then rolls back,
                // although nothing has been deleted yet.
                for (int i = 0; i < longs.Length; i++)
                {
                    // For group 5 and user 9 the statement is delete from T_GROUPMEMBER where
                    // USERID='9' and GROUPID='5'. An ID that is not a member deletes nothing and
                    // raises no error.
                    string DELETE_GROUP_MEMBER = "delete from T_GROUPMEMBER where USERID='"
                           + longs[i] + "' and GROUPID='" + groupID + "'";

                    // Each statement runs on the shared transaction.
                    IMTalkDBDAO.BizDb.DaoGroupsMember.excSql(DELETE_GROUP_MEMBER);
                }
                // Commits every deletion together.
                IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception ex)
            {
                IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                IMTalkDBDAO.BizDb.ReleaseTransaction();
            }
        }

        /// <summary>
        /// 查询组成员
        /// </summary>
        /// <param name="groupID"></param>
        /// <param name="userID"></param>
        /// <returns></returns>

        public static GroupMember queryGroupMember(long groupID, long userID)
        {
            // A case expression picks the remark. With M.NICK null and g.NICK set to Al, REMARK is
            // Al; with both null or empty, it falls back to u.NICK.
            StringBuilder sbSql = new StringBuilder(512);
            // REMARK is the first non-empty of: the user remark nick, the group nick, then the
            // user's own nick.
            sbSql.Append("select g.USERID,g.GROUPID,g.NICK,")
                    .Append("case when M.NICK is not null and M.NICK <> '' then M.NICK when g.NICK is not null and g.NICK <> ''")
                    .Append(" then g.NICK else u.NICK end REMARK,g.CRTTIME,g.STAT,")
                    .Append("  u.UID,u.SEX,u.NICK,u.ACC,u.PHONE,u.LANGUAGE,u.BIRTHDAY,")
                    .Append("   u.EMAIL,u.AVATARD,u.AVATAR,u.DEPTID,u.UVER,u.SIGNINFO,u.ADDRESS ")
                    .Append("from T_GROUPMEMBER g ")
                    .Append("inner join T_users u on u.uid=g.USERID  ")
                    .Append(" left join T_USERREMARKS M on m.USERID = g.USERID  ")
                    // 修改对列表的排序规则
                    .Append("where g.GROUPID='" + groupID + "' and g.USERID='" + userID + "' order by u.NICK");
            // The inner join on T_USERS means a member without a profile row returns no row, and
            // therefore null.
            try
            {
                // The read runs inside a BizDb transaction that the finally below always releases.
                IMTalkDBDAO.BizDb.BeginTransaction();
                using (
                    SQLiteCommand cmd = new SQLiteCommand(sbSql.ToString(), IMTalkDBDAO.BizDb.CurrentConnection))
                {


                    // The reader is closed by its using block before the finally runs.
                    using (SQLiteDataReader cursor = cmd.ExecuteReader())
                    {

                        if (cursor.Read())
                        {

                            GroupMember member = new GroupMember();
                            // Column indexes follow the select list: 0 USERID, 1 GROUPID, 2 NICK,
                            // 3 REMARK, 4 CRTTIME, 5 STAT, then 6 to 19 for the user columns.
                            member.setUserID(cursor.GetInt32(0));
                            member.setGroupID(cursor.GetInt32(1));
                            member.setNick(cursor.GetString(2));
                            // REMARK is the first non-empty of three nicks, so GetString gets text
                            // unless all three are NULL or u.NICK itself is NULL. In that case
                            // GetString throws, and the method returns null.
                            member.setRemark(cursor.GetString(3));
                            member.setCreateTime(cursor.GetString(4));
                            // STAT is stored as text and parsed. A non-numeric value throws, and
                            // the catch returns null.
                            member.setStatus(Convert.ToInt32(cursor.GetString(5)));

                            // A new User is filled from the joined columns. It is not taken from
                            // or added to myUsers.
                            User user = new User();
                            user.setUserID(cursor.GetInt32(6));
                            user.setSex(cursor.GetString(7));
                            user.setNick(cursor.GetString(8));
                            user.setAccount(cursor.GetString(9));
                            user.setPhone(cursor.GetString(10));
                            user.setLanguage(cursor.GetString(11));
                            user.setBirthday(cursor.GetString(12));
                            user.setEmail(cursor.GetString(13));
                            user.setAvatarDownload(cursor.GetString(14));
                            user.setAvatar(cursor.GetString(15));
                            user.setDeptID(cursor.GetInt32(16));
                            user.setUserVersion(cursor.GetInt32(17));
                            user.setSignInfo(cursor.GetString(18));
                            user.setAddress(cursor.GetString(19));

                            // The member object owns this profile copy, and no cache holds the
                            // result.
                            member.setUser(user);

                            // The order by only matters if more than one row matches. Only the
                            // first row is read.
                            return member;
                        }

                        // No matching row returns null. The finally still releases the
                        // transaction.
                        return null;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from SQLite or from reading a column are rolled back and reported as
                // null.
                IMTalkDBDAO.BizDb.RollbackTransaction();
                return null;
            }
            finally
            {
                // Runs on every return path, including the successful return from inside the
                // reader.
                IMTalkDBDAO.BizDb.ReleaseTransaction();
            }


        }

        public static List<GroupMember> queryGroupMemberList(long groupID)
        {


            return null;
        }

        #endregion

        #region  会话消息管理

        /// <summary>
        /// 保存朋友聊天信息
        /// </summary>
        /// <param name="message"></param>
        public static SessionMessage saveFriendMessage(SessionMessage message)
        {
            try
            {

                // mg and message refer to the same object, and both names are used below.
                SessionMessage mg = message;

                IMTalkDB.DBObject.FriendMsg f = new IMTalkDB.DBObject.FriendMsg();
                // getContent must be JSON text. Invalid JSON throws here, before any transaction,
                // and the outer catch swallows it.
                JObject msjson = JObject.Parse(mg.getContent());

                // Only the mb property becomes CONTENT. If mb is absent, the indexer gives null
                // and ToString throws, with the same outcome as invalid JSON.
                f.CONTENT = msjson["mb"].ToString();
                f.CRTTIME = mg.getCreateTime();
                // The sender and session IDs are cast to int for the FriendMsg fields.
                f.FROMID = (int)mg.getFromUserID();
                f.MID = mg.getMessageID();
                f.MSGTYPE = mg.getMessageType();
                // The full JSON is kept next to the extracted mb text, so both forms are stored.
                f.JSONCONTENT = message.getContent();
                // The next OBJID is the current maximum plus 1, computed before the transaction
                // starts. For example, a maximum of 41 gives 42.
                f.OBJID = (IMTalkDBDAO.BizDb.DaoFriendsMsg.getfriendmsgMax() + 1);
                f.OCCTIME = mg.getOccurTime();
                f.SESSIONID = (int)mg.getSessionID();

                // New messages are stored with status "2".
                f.STAT = "2";
                f.TRADECODE = mg.getTradeCode();

                try
                {
                    // Only the Insert runs inside the transaction. The OBJID lookup above ran
                    // outside it.
                    IMTalkDBDAO.BizDb.BeginTransaction();
                    // The DAO inserts the FriendMsg object built above. No SQL text is assembled
                    // here.
                    IMTalkDBDAO.BizDb.DaoFriendsMsg.Insert(f);
                    IMTalkDBDAO.BizDb.CommitTransaction();

                }
                catch (Exception ex)
                {
                    // A failed insert is rolled back, and the exception is not rethrown.
                    IMTalkDBDAO.BizDb.RollbackTransaction();
                }
                finally
                {
                    IMTalkDBDAO.BizDb.ReleaseTransaction();
                }


            }
            catch (Exception ex)
            {

            }

            // Returns null on every path, including after a successful insert.
            return null;
        }

        /// <summary>
        /// 保存组聊天信息
        /// </summary>
        /// <param name="message"></param>
        public static SessionMessage saveGroupMessage(SessionMessage message)
        {
            SessionMessage mg = message;

            // Message rows go to T_GM_GID, with the session ID placed in the SESSIONID column.
            StringBuilder sbSql = new StringBuilder(512);
            // STAT is written as '2', as for friend messages, and CONTENT as an empty string.
            // Unlike saveFriendMessage, the JSON is stored whole without extracting mb, and no
            // OBJID is assigned.
            sbSql.Append("insert into ")
                    .Append("T_GM_GID")
                    .Append("(MID,SESSIONID,FROMID,TRADECODE,MSGTYPE,JSONCONTENT,EXTCOL1,EXTCOL2,OCCTIME,CRTTIME,STAT,CONTENT)")
                    .Append("values(" +
                    "'" + escapeSql(mg.getMessageID()) + "'," +
                    "'" + mg.getSessionID() + "'," +
                    "'" + mg.getFromUserID() + "'," +
                    "'" + escapeSql(mg.getTradeCode()) + "'," +
                    "'" + escapeSql(mg.getMessageType()) + "'," +
                    "'" + escapeSql(mg.getContent()) + "'," +
                    "'" + escapeSql(mg.getExtendCol1()) + "'," +
                    "'" + escapeSql(mg.getExtendCol2()) + "'," +
                    "'" + escapeSql(mg.getOccurTime()) + "'," +
                    "'" + escapeSql(mg.getCreateTime()) + "'" + ",'" + "2" + "'" + ",'" + "'" + ")");
            // The insert text is built before the try, so a null message throws before any
            // transaction is opened.
            try
            {
                IMTalkDBDAO.BizDb.BeginTransaction();
                // The single insert runs on the BizDb transaction just opened.
                IMTalkDBDAO.BizDb.DaoGmGid.excsq(sbSql.ToString());
                IMTalkDBDAO.BizDb.CommitTransaction();

            }
            catch (Exception ex)
            {
                IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                IMTalkDBDAO.BizDb.ReleaseTransaction();
            }
            // Returns null on every path.
            return null;
        }

        public static void updateSendStatus(long sessionID, int stype, String messageID,
                int status, String sendText)
        {


        }

        public static void updateMsgTranslate(long sessionID, String messageID, String translate)
        {


        }

        public static void updateGroupMsgTranslate(long sessionID, String messageID, String translate)
        {


        }

        private static void updateSessionStatStatus(long sessionID, Int32 stype, String messageID, Int32 status)
        {


        }

        public static void updateFriendMessageStatus(long sessionID, String messageID, Int32 status)
        {


        }

        public static void updateGroupMessageStatus(long sessionID, String messageID, Int32 status, String sendText)
        {


        }

        public static void deleteFriendMessageStatus(long sessionID, String messageID)
        {


        }

        public static void deleteGroupMessageStatus(long sessionID, String messageID)
        {


        }

        private static List<SessionMessage> querySessionMessageWithSql(string sql, object[] paramsObj)
        {

            return null;
        }

        private static string getTableOfSession(long sessionID, int sessionType)
        {

            return "";
        }

        public static List<SessionMessage> queryChatMsgByGroupID(long groupID)
        {

            return null;
        }

        public static List<SessionMessage> querySessionMessageAfterRow(long sessionID, int sessionType, long startRowID, int rowCount)
        {


            return null;
        }

        public static List<SessionMessage> querySessionMessageBeforeRow(long sessionID, int sessionType, long startRowID, int rowCount)
        {


            return null;
        }

        public static void deleteAllSessionMessage(long sessionID, int sessionType)
        {



        }

        public static void updateSessionMessageExtendColumn(long sessionID, int sessionType, string messageID, string extendCol1, string extendCol2)
        {


        }

        public static void deleteMsgByRowid(long sessionID, int sessionType, int rowID)
        {


        }

        public static List<string> queryAllGroupAvatar()
        {


            return null;
        }

        public static List<string> queryAllUserAvatar()
        {


            return null;
        }

        #endregion

        #region

        /// <summary>
        /// 保存用户的备注信息
        /// </summary>
        /// <param name="marks"></param>
        public static void saveUserRemarks(Hashtable marks)
        {
            try
            {
                // Deleting the old remarks and inserting the new ones happen in one transaction.
                IMTalkDBDAO.BizDb.BeginTransaction();
                // All remark rows go first, so the Hashtable passed in becomes the complete remark
                // set. An empty table commits no remarks.
                IMTalkDBDAO.BizDb.DaoUserRemarks.DeleteAll();
                List<IMTalkDB.DBObject.UserRemarks> markList = new List<IMTalkDB.DBObject.UserRemarks>();
                // Each entry's key is a user ID and its value the remark nick. A key of 1001 with
                // value Bob gives a row with USERID 1001 and NICK Bob.
                foreach (DictionaryEntry elem in marks)
                {
                    IMTalkDB.DBObject.UserRemarks remarks = new IMTalkDB.DBObject.UserRemarks();
                    // A null value throws NullReferenceException. The catch rolls back the delete,
                    // and the old remarks remain.
                    remarks.NICK = elem.Value.ToString();
                    // The key goes through ToString and then Convert.ToInt32, so a key that is not
                    // numeric text, or is out of the int range, throws and rolls everything back.
                    remarks.USERID = Convert.ToInt32(elem.Key.ToString());
                    markList.Add(remarks);
                }

                // The rows are inserted as one batch after the old rows are deleted. Both steps
                // share the transaction.
                IMTalkDBDAO.BizDb.DaoUserRemarks.InsertList(markList);


                // Commits the delete and the batch insert together.
                IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception ex)
            {
                // The previous remarks stay in place after rollback. The exception is not passed
                // on.
                IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                IMTalkDBDAO.BizDb.ReleaseTransaction();
            }
        }


        /// <summary>
        /// 保存用户的备注信息
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="nick"></param>
        public static void saveUserRemark(long userid, string nick)
        {
            try
            {
                // The profile update and the member update share this transaction.
                IMTalkDBDAO.BizDb.BeginTransaction();

                // The user ID is appended without quotes. For 1001 and O'Neil the text is update
                // T_USERS set NICK='O''Neil' where UID = 1001.
                string sql = "update T_USERS set NICK='" + escapeSql(nick) + "' where UID = " + userid + "";
                IMTalkDBDAO.BizDb.DaoUser.excsql(sql);

                // Sets this nick on the user's membership in every group, not just one.
                string sql2 = "update T_GROUPMEMBER set NICK='" + escapeSql(nick) + "' where USERID = " + userid + "";
                // The member update is run through the groups DAO. It still shares the open
                // transaction.
                IMTalkDBDAO.BizDb.DaoGroups.excSql(sql2);

                // Both updates commit together. Cached User and Contacter objects are not touched
                // and keep the old nick until reread.
                IMTalkDBDAO.BizDb.CommitTransaction();
            }
            catch (Exception ex)
            {
                // Both updates are undone, and the exception is not passed to the caller.
                IMTalkDBDAO.BizDb.RollbackTransaction();
            }
            finally
            {
                IMTalkDBDAO.BizDb.ReleaseTransaction();
            }
        }
        public static void cacheReset()
        {


        }

        public static string getFriendNick(long userid, string userNick)
        {

            return "";
        }

        public static string getGroupUserNick(long userid, string userNick, string userGroupNick)
        {

            return "";
        }

        public static void saveUserNick(string p, string notice)
        {


        }

        #endregion


    }
}
