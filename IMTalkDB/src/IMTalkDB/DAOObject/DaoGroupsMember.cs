/*
 * Stores and queries group-membership rows in T_GROUPMEMBER, where a member is identified by the
 * pair of GROUPID and USERID. Inserts and updates go through SQLiteDBUtils and report failure as
 * false when it returns a negative count. Queries read through the base Connection and return a
 * single GroupMember for a pair lookup, or a list for a group or a user. The two member deletes
 * act only while DataBase.CurrentTransaction is set and otherwise return silently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanletec.EAP.DB.SQLite;
using IMTalkDB.DBObject;
using System.Data.SQLite;
namespace IMTalkDB.DAOObject
{
    public class DaoGroupsMember : SQLiteDao
    {
        private string tablename = "T_GROUPMEMBER";
        internal DaoGroupsMember(SQLiteDataBase database)
            : base(database)
        {
        }
        /// <summary>
        /// Unlike the Insert of the other DAOs, this reduces the count to a bool, where negative
        /// means failure.
        /// </summary>
        public Boolean Insert(GroupMember _user)
        {
            if(SQLiteDBUtils.Insert(_user, tablename, DataBase)<0){
                return false;
            }else {
                return true;
            }
        }
        public  bool InsertList(List<GroupMember> _user)
        {
            if (SQLiteDBUtils.InsertList(_user, tablename, DataBase) < 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public bool updateForUUid(GroupMember _user)
        {
            // Both column names are handed to Update together, the same pair that UpdateList uses.
            String[] colnames = { "GROUPID", "USERID" };
            if (SQLiteDBUtils.Update(_user, tablename, colnames, DataBase) < 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }


        public List<GroupMember> getListGroupId(int groupid)
        {
            string sql = "select * from " + tablename + " where GROUPID=" + groupid;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                return SQLiteDBUtils.ReadList<GroupMember>(reader);
            }

        }

        public void deleteGroupId(String groupId)
        {
            if (DataBase.CurrentTransaction != null)
            {
                SQLiteTransaction trans = DataBase.CurrentTransaction;
                SQLiteConnection con = trans.Connection;
                // groupId arrives as a string and is bound as a parameter rather than joined into
                // the SQL.
                String sql = "delete from " + tablename + " where  GROUPID=@groupId";
                using (SQLiteCommand cmd = new SQLiteCommand(sql, con))
                {
                    cmd.Parameters.AddWithValue("@groupId", groupId);
                    cmd.ExecuteNonQuery();
                }
            
            }
        }
        /// <summary>
        /// For groupId 3, userid 5 and status 1 the query ends "where GROUPID=3 and USERID = 5 and
        /// STAT = 1". Read maps the result to one GroupMember.
        /// </summary>
        public GroupMember getListGroupId(int groupId, int userid, int groupmemberstatu)
        {
            string sql = "select * from " + tablename + " where GROUPID=" + groupId + " and USERID = " + userid + " and STAT = " + groupmemberstatu;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                return SQLiteDBUtils.Read<GroupMember>(reader);
            }
           
        }
        public bool UpdateList(List<GroupMember> addgroupmemberlist)
        {
            String[] colnames = { "GROUPID", "USERID" };
            if (SQLiteDBUtils.UpdateList(addgroupmemberlist, tablename, colnames, DataBase) < 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// This is the same pair lookup without the STAT filter, so a member matches whatever its
        /// status.
        /// </summary>
        public  GroupMember getListGroupId(int groupId, int userid)
        {
            string sql = "select * from " + tablename + " where GROUPID=" + groupId + " and USERID = " + userid ;
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                return SQLiteDBUtils.Read<GroupMember>(reader);
            }
        }

        public void delGroupMember(int groupId, int groupmemberid)
        {
         
            // Returns without deleting when no transaction is open.
            if (DataBase.CurrentTransaction != null)
            {
                SQLiteTransaction trans = DataBase.CurrentTransaction;
                SQLiteConnection con = trans.Connection;
                string sql = "delete from " + tablename + " where  USERID='" + groupmemberid + "' and GROUPID='" + groupId + "'";
                
                using (SQLiteCommand cmd = new SQLiteCommand(sql, con))
                {
                    // Writes the number of deleted rows to the console; 0 means no row had that
                    // USERID and GROUPID.
                    int i=cmd.ExecuteNonQuery();
                    System.Console.WriteLine(i.ToString());
                }

            }
        }

        /// <summary>
        /// Unlike excSql in the other DAOs, this runs on the plain Connection with no transaction
        /// attached.
        /// </summary>
        public void excSql(String sql)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection)) {
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 获取群组成员 根据群组状态
        /// </summary>
        public List<GroupMember> getListGroupIdForStatus(int groupid ,string status)
        {
            // groupid is joined into the SQL, while status is bound as @status.
            string sql = "select * from " + tablename + " where GROUPID=" + groupid + " and STAT = @status";
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            {
                cmd.Parameters.AddWithValue("@status", status);
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    return SQLiteDBUtils.ReadList<GroupMember>(reader);
                }
            }
        }



        /// <summary>
        /// Lists every membership row of one user across all groups, for example USERID = 5.
        /// </summary>
        public List<GroupMember> getListUserId(int userid)
        {
            string sql = "select * from " + tablename + " where  USERID = " + userid;
         
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                return SQLiteDBUtils.ReadList<GroupMember>(reader);
            }

        }
    }
}
