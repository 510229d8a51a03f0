/*
 * Logs the configured user into the IM client on a worker thread, then waits for the dispatcher's
 * download-finished message. When that message arrives, it reloads the user's row, rewrites it
 * inside a transaction, and copies it into the current socket context. The required order is exc,
 * then run, which subscribes to onMsgNotify and then starts the client, then the notify handler.
 * The handler unsubscribes itself and raises either onDownFinish or onDownException. Subscribers
 * must attach before exc, because the events can fire as soon as the client starts.
 */
using System;
using System.Threading;
using IMComm;
using IMComm.service;
using MIVATIX.DBComm;
using static MIVATIX.DBComm.IMTalkDBDAO;
using IMSys;
using IMComm.receiver;
using MIVATIX.DBComm.DBObject;
using IMComm.client;
using Lanletec.EAP.DB.SQLite;
namespace IMTalk.Handler
{
    public class LoginHandler
    {
        //下载完成
        public event OnDownFinish onDownFinish;
        /// <summary>
        /// With no subscribers the null check turns the raise into a no-op. Downing and
        /// DownException follow the same pattern.
        /// </summary>
        private void DownFinish()
        {
            if (onDownFinish != null)
            {
                onDownFinish();
            }
        }

        //正在下载
        public event OnDowning onDowning;
        private void Downing(int percent)
        {
            if (onDowning != null)
            {
                onDowning(percent);
            }
        }

        //下载失败
        public event OnDownException onDownException;
        private void DownException(Exception ex)
        {
            if (onDownException != null)
            {
                onDownException(ex);
            }
        }

        //是否成功
        private bool _IsScuess;
        public bool IsScuess
        {
            get { return _IsScuess; }
            set { _IsScuess = value; }
        }

        //失败原因
        private string _ErrMsg;
        public string ErrMsg
        {
            get { return _ErrMsg; }
            set { _ErrMsg = value; }
        }

        /// <summary>
        /// 执行
        /// </summary>
        public void exc()
        {
            // Exceptions from run are raised on this new thread, not on the caller's thread. The
            // thread is a foreground thread by default, so it keeps the process alive until run
            // returns.
            Thread thread = new Thread(new ThreadStart(run));
            thread.Start();
        }

        /// <summary>
        /// 线程方法
        /// </summary>
        public void run()
        {
            // A failure while starting the session is caught here and raised through
            // onDownException.
            try
            {
                IMSession i = new IMSession(Convert.ToInt32(SysConfig.GetParameterValue(SessionConfig.USER_ID)));
                SingletonService ss = SingletonService.getInstance();
                // The handler is attached before the client starts, so a download that finishes at
                // once is not missed.
                MessageDispatcher.onMsgNotify += new msgNotify(MessageDispatcher_onMsgNotify);
                ss.startFenvovioIMClient(i);
            }
            catch (Exception e)
            {
                // A new delegate instance still removes the earlier subscription, because
                // delegates compare equal when they have the same target and method.
                MessageDispatcher.onMsgNotify -= new msgNotify(MessageDispatcher_onMsgNotify);
                DownException(e);
            } 
        }

        private void MessageDispatcher_onMsgNotify(string msgtype)
        {
            // Every other message type is ignored, and the handler stays subscribed until this
            // message arrives.
            if (msgtype.Equals(ActionMessage.ACTION_DOWNLOAD_FINISHED))
            {
                #region 下载个人信息到数据库

                // This lookup uses the configured id. Its result survives only if the session
                // lookup below throws before the assignment.
                User user = IMTalkDBDAO.BizDb.DaoUser.getUserforUid(Convert.ToInt32(SysConfig.GetParameterValue(SessionConfig.USER_ID)));

                try
                {
                    User u = IMTalkDBDAO.BizDb.DaoUser.getUserforUid((int)MessageDispatcher.imSession.getUserID());
                    // If u is null, user becomes null. The next line then throws, the catch rolls
                    // back, and the null check below reports the failure.
                    user = u;

                    // The row is saved under the configured id even when the session's user id
                    // differed.
                    user.UID = Convert.ToInt32(SysConfig.GetParameterValue(SessionConfig.USER_ID));
                    IMTalkDBDAO.BizDb.BeginTransaction();

                    IMTalkDBDAO.BizDb.DaoUser.updateForUUid(user);
                    IMTalkDBDAO.BizDb.CommitTransaction();

                }
                catch (Exception ex)
                {
                    // The exception is swallowed after rollback. The outcome is judged only by
                    // whether user is null.
                    IMTalkDBDAO.BizDb.RollbackTransaction();
                }
                finally
                {
                    // Runs after both commit and rollback.
                    IMTalkDBDAO.BizDb.ReleaseTransaction();
                }

                // Without the user's row the download failed: raised through onDownException.
                if (user == null)
                {
                    MessageDispatcher.onMsgNotify -= new msgNotify(MessageDispatcher_onMsgNotify);
                    DownException(new Exception("用户信息下载失败"));
                    return;
                }
                IMSocketContext.GetCurrentUser.UserID = user.UID.ToString();
                IMSocketContext.GetCurrentUser.Signature = user.SIGNINFO;
                IMSocketContext.GetCurrentUser.CurrentUser = user;
                #endregion

                // Unsubscribing before raising stops a repeated finished message from reloading
                // the user and raising DownFinish again.
                MessageDispatcher.onMsgNotify -= new msgNotify(MessageDispatcher_onMsgNotify);
                DownFinish();
            }
        }

        private void LongConnectionThread_OnReveive(object obj, NotifyType notifyType)
        {
            switch (notifyType)
            {
            }
        }
  
    }
}
