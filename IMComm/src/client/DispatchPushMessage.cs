/*
 * Handles a batch of server push messages: it checks that the packet is encrypted, reads its JSON,
 * and sends each item in the "ms" array to a handler chosen by the item's "cd" code. Each handler
 * updates the local store through LocalData and reports the change through the static
 * OnUpdateNotify event, as an ActionMessage name plus a Hashtable payload. Most group handlers
 * write the structural change first and then pass the same JSON to processChatMessage. That call
 * records the event in the group chat and raises ACTION_GROUPCHAT_MESSAGE as well. Once every item
 * is handled, an acknowledgement packet echoing the batch's "mi" is returned.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IMComm.receiver;
using IMComm.database;
using IMComm.model;



namespace IMComm.client
{
	/// <summary>
	/// All members are static and the class holds no fields. The state the handlers share is the
	/// event delegates, the LocalData store and the IMSession passed into each call.
	/// </summary>
	public class DispatchPushMessage
	{
		/// <summary>
		/// Every handler in this class that notifies does so through this event. The Hashtable keys
		/// depend on the action: group events use "gid", contact events use "userid" or "user_id".
		/// </summary>
		public static event updateNotify OnUpdateNotify;

		private static void _onUpdateNofity(String msgType, Hashtable hashtable)
		{
			// The delegate is copied to a local before the null check, so a subscriber that
			// unsubscribes between the check and the call cannot leave a null delegate to be
			// invoked.
			updateNotify handler = OnUpdateNotify;
			if (handler != null)
			{
				handler(msgType, hashtable);
			}
		}

		public static event friendchat onFriendchat;

		private static void OnFriendchat(String msgType, Hashtable hashtable)
		{
			friendchat handler = onFriendchat;
			if (handler != null)
			{
				handler(msgType, hashtable);
			}
		}

		/// <summary>
		/// Expects JSON such as {"mi": id, "ms": [ {"cd": code, ...}, ... ]}. Returns an encoder
		/// that reuses the incoming packet's map message type and carries the body {"mi": mi, "ak":
		/// 0}. A missing "mi", "ms" or "cd" key makes ToString throw on the null token, and that
		/// ends up as an IOException.
		/// </summary>
		public static DataPacketEncoder dispatchMessage(IMSession session, DataPacketDecoder decoder)
		{
			try
			{
				// Plain packets are rejected before any JSON is read.
				if (!decoder.isEncrypt())
				{
					throw new IOException("It's not encrypt packet data!");
				}
				JObject jd = decoder.getJObject();
				if (jd == null)
				{
					throw new IOException("no json data!");
				}
				String mi = jd["mi"].ToString();
				if (mi == null)
				{
					throw new IOException("no property 'mi'!");
				}

				// "ms" is turned into text and parsed again, so it works whether the array arrives
				// as a JSON array or as a string holding one. If it is an object instead, the cast
				// to JArray throws.
				JArray jarray = (JArray)JsonConvert.DeserializeObject(jd["ms"].ToString());
				if (jarray == null || jarray.Count < 1)
				{
					throw new IOException("no property 'ms' or 'ms' is empty!");
				}
				int tradeCode = 0;
				for (int i = 0; i < jarray.Count; i++)
				{
					object o = jarray[i];
					if (!(o is JObject))
					{
						throw new IOException("不是json对象！");
					}
					JObject jm = (JObject)o;

					// A code below 1 throws and rejects the whole batch. Codes that no case
					// matches are skipped silently.
					tradeCode = Convert.ToInt32(jm["cd"].ToString());
					if (tradeCode < 1)
					{
						throw new IOException("no property 'cd' or 'cd' is empty!");
					}
					switch (tradeCode)
					{
						case MapMessageType.RECV_CHATMESSAGE:
							// Friend chat passes the literal 1 as its trade code, while group chat
							// below passes its own constant. The stored message's trade code comes
							// from these values, not from "cd".
							if (!processChatMessage(session, jm, 1, SessionStat.SESSIONOFFRIEND))
							{
								// Both continue and break move on to the next item. A chat message
								// that processChatMessage rejects does not stop the batch or the
								// acknowledgement.
								continue;
							}
							break;
						case MapMessageType.CONTACT_ADDCONTACT:
							processAddFriend(session, jm, tradeCode);
							break;
						case MapMessageType.CONTACT_ADDCONTACTREP:
							processApproveAddFriend(session, jm, tradeCode);
							break;
						case MapMessageType.GROUP_CHATMESSAGE:
							if (!processChatMessage(session, jm, MapMessageType.GROUP_CHATMESSAGE, SessionStat.SESSIONOFGROUP))
							{
								continue;
							}
							break;
						case MapMessageType.GROUP_CREATENOTIFY:
							processCreateGroupNotify(session, jm, tradeCode);
							break;
						case MapMessageType.GROUP_CHANGENAME:
							processChangeGroupNameNotify(session, jm, tradeCode);
							break;
						case MapMessageType.GROUP_CHANGEAVATAR:
							processChangeGroupAvatarNotify(session, jm, tradeCode);
							break;
						case MapMessageType.GROUP_ADDMEMBER:
							processAddGroupMember(session, jm, tradeCode);
							break;
						case MapMessageType.GROUP_DELETEMEMBER:
							processDeleteGroupMember(session, jm, tradeCode);
							break;
						case MapMessageType.GROUP_EXIT:
							processGroupMemberExit(session, jm, tradeCode);
							break;
						case MapMessageType.GROUP_JOIN:
							processUserJoinGroup(session, jm, tradeCode);
							break;
						case MapMessageType.GROUP_NICKCHANGED:
							processGroupUserNickChanged(session, jm, tradeCode);
							break;
						case MapMessageType.GROUP_NOTICECHANGED:
							processGroupNoticeChanged(session, jm, tradeCode);
							break;
						case MapMessageType.CONTACT_REMARKMODIFYNOTIFY:
							processNickChange(session, jm, tradeCode);
							break;
						case MapMessageType.BRO_CALL_IN:
							// BRO_CALL_IN goes to processRecevie. BRO_CALL_END and
							// BRO_CALL_RECEIVECUT go to two handlers with identical bodies.
							processRecevie(session, jm, tradeCode);
							break;
						case MapMessageType.BRO_CALL_END:
							processCallRecevie(session, jm, tradeCode);
							break;
						case MapMessageType.BRO_CALL_RECEIVECUT:
							processCallRecevieRescut(session, jm, tradeCode);
							break;

					}
				}
				// This point is reached only if no item threw. If one did, the acknowledgement is
				// never built, but the stored effects of the items handled before it remain.
				JObject jr = new JObject();
				jr.Add("mi", mi);
				jr.Add("ak", 0);
				DataPacketEncoder rt = new DataPacketEncoder(decoder.getMessageType().getMapMessageType(), true, jr, null);
				return rt;
			}
			catch (Exception se)
			{
				// Every failure, including cast, format and null-reference errors, leaves this
				// method as an IOException carrying only the original message. The original
				// exception type and stack trace are dropped.
				throw new IOException(se.Message);
			}
		}
		/// <summary>
		/// Requires "si" and an "ms" that contains "sr", and returns false if either is absent.
		/// Raises ACTION_PUSH_CALL_FRIENDCHAT_MESSAGE with "si" (long), "sr" (string) and
		/// optionally "pi". Since processCallRecevie builds the same table and action, subscribers
		/// cannot tell the two codes apart.
		/// </summary>
		private static bool processCallRecevieRescut(IMSession session, JObject jm, int tradeCode)
		{
			Hashtable hashtable = new Hashtable();
			// "pi" is optional. When it is absent, the table simply has no "pi" key.
			if (jm["pi"] != null)
			{
				hashtable.Add("pi", long.Parse(jm["pi"].ToString()));
			}
			if (jm["ms"] == null)
			{
				return false;
			}
			if (jm["si"] == null)
			{
				return false;
			}
			hashtable.Add("si", long.Parse(jm["si"].ToString()));
			// "ms" may be a nested object or a JSON string. ToString followed by Parse accepts
			// both.
			JObject jj = JObject.Parse(jm["ms"].ToString());
			if (jj["sr"] == null)
			{
				return false;
			}
			hashtable.Add("sr", jj["sr"].ToString());
			_onUpdateNofity(ActionMessage.ACTION_PUSH_CALL_FRIENDCHAT_MESSAGE,
				hashtable);
			return true;
		}
		/// <summary>
		/// Same handling as processCallRecevieRescut: optional "pi", required "si" and "ms.sr", and
		/// the same action name.
		/// </summary>
		private static bool processCallRecevie(IMSession session, JObject jm, int tradeCode)
		{
			Hashtable hashtable = new Hashtable();
			if (jm["pi"] != null)
			{
				hashtable.Add("pi", long.Parse(jm["pi"].ToString()));
			}
			if (jm["ms"] == null)
			{
				return false;
			}
			if (jm["si"] == null)
			{
				return false;
			}
			hashtable.Add("si", long.Parse(jm["si"].ToString()));
			JObject jj = JObject.Parse(jm["ms"].ToString());
			if (jj["sr"] == null)
			{
				return false;
			}
			hashtable.Add("sr", jj["sr"].ToString());
			_onUpdateNofity(ActionMessage.ACTION_PUSH_CALL_FRIENDCHAT_MESSAGE,
				hashtable);
			return true;
		}
		/// <summary>
		/// Needs "ms.ui", parsed as a long and stored under "ui", and raises
		/// ACTION_CALL_FRIENDCHAT_MESSAGE. Unlike the two call handlers above, "si" is neither read
		/// nor required.
		/// </summary>
		private static bool processRecevie(IMSession session, JObject jm, int tradeCode)
		{
			Hashtable hashtable = new Hashtable();
			if (jm["pi"] != null)
			{
				hashtable.Add("pi", long.Parse(jm["pi"].ToString()));
			}
			if (jm["ms"] == null)
			{
				return false;
			}
			JObject jj = JObject.Parse(jm["ms"].ToString());
			if (jj["ui"] == null)
			{
				return false;
			}
			hashtable.Add("ui", long.Parse(jj["ui"].ToString()));
			_onUpdateNofity(ActionMessage.ACTION_CALL_FRIENDCHAT_MESSAGE,
				hashtable);
			return true;
		}

		/// <summary>
		/// Stores "ms.nm" as the remark for the contact in "pi" and raises no notification. "pi"
		/// goes through Convert.ToInt32, so an ID above int range throws OverflowException and
		/// aborts the batch.
		/// </summary>
		private static bool processNickChange(IMSession session, JObject jm, int tradeCode)
		{
			JObject jmmm = JObject.Parse(jm["ms"].ToString());
			if (jmmm == null)
			{
				return false;
			}
			String nick = jmmm["nm"].ToString();
			if (string.IsNullOrEmpty(nick))
			{
				return false;
			}
			LocalData.saveUserRemark(Convert.ToInt32(jm["pi"].ToString()), nick);
			return true;
		}



		/// <summary>
		/// Stores a pushed chat message and notifies. It is called directly for chat codes and by
		/// the group handlers to log their events. It returns false, storing nothing, when "si" is
		/// 0, when "ms" is absent or not an object, or when the session or group is unknown
		/// locally. An absent "oi", "si", "st", "pi" or "mt" throws from ToString.
		/// </summary>
		public static bool processChatMessage(IMSession session, JObject jm, int tradeCode, int stype)
		{
			SessionMessage msg = new SessionMessage();
			msg.setTradeCode(tradeCode);
			msg.setMessageID(jm["oi"].ToString());
			if (msg.getMessageID() == null)
			{
				return false;
			}
			msg.setSessionID(long.Parse(jm["si"].ToString()));
			if (msg.getSessionID() == 0)
			{
				return false;
			}
			msg.setOccurTime(jm["st"].ToString());
			if (msg.getOccurTime() == null)
			{
				return false;
			}
			long fromUserID = long.Parse(jm["pi"].ToString());

			msg.setFromUserID(fromUserID);
			int messageType = Convert.ToInt32((jm["mt"].ToString()));
			msg.setMessageType(messageType);
			object ooo = jm["ms"];
			if (ooo == null)
			{
				return false;
			}
			// "ms" must already be a JSON object. Unlike the handlers that re-parse "ms" from
			// text, a string value here drops the message with false.
			if (!(ooo is JObject))
			{
				return false;
			}

			JObject jmm = (JObject)ooo;
			msg.setContent(jm["ms"].ToString());
			msg.setStype(stype);
			msg.setUnreadCN(1);

			if (stype == SessionStat.SESSIONOFFRIEND)
			{
				// A friend message is kept only if a local contact already holds this session ID.
				// processApproveAddFriend saves that link before any chat can arrive on it.
				Contacter contacter = LocalData.queryContacterWithSessionID(msg.getSessionID());
				if (contacter == null)
				{
					return false;
				}
				LocalData.saveFriendMessage(msg);
				Hashtable ht = new Hashtable();
				ht.Add("ms", msg);
				ht.Add("st", SessionStat.SESSIONOFFRIEND);
				_onUpdateNofity(ActionMessage.ACTION_FRIENDCHAT_MESSAGE, ht);
			}
			else if (stype == SessionStat.SESSIONOFGROUP)
			{
				Group group = LocalData.queryGroupWithGroupID(msg.getSessionID());
				if (group == null)
				{
					return false;
				}
				JObject jmd = JObject.Parse(msg.getContent());
				// The trade code is the caller's "cd", so delete-member and exit events remove the
				// users listed in "ms.ls" instead of saving a message. Every other code is saved
				// as a group message.
				if (msg.getTradeCode() == MapMessageType.GROUP_DELETEMEMBER)
				{
					// Each "ls" entry is parsed on its own and must have "uid". For example, ls
					// [{"uid":5},{"uid":9}] removes members 5 and 9 from group "si".
					JArray jas = (JArray)JsonConvert.DeserializeObject(jmd["ls"].ToString());
					long[] memberIDS = new long[jas.Count];
					for (int i = 0; i < jas.Count; i++)
					{
						JObject jd = JObject.Parse(jas[i].ToString());
						memberIDS[i] = long.Parse(jd["uid"].ToString());
					}
					LocalData.deleteGroupMember(msg.getSessionID(), memberIDS);
				}
				else if (msg.getTradeCode() == MapMessageType.GROUP_EXIT)
				{
					JArray jas = (JArray)JsonConvert.DeserializeObject(jmd["ls"].ToString());
					long[] memberIDS = new long[jas.Count];
					for (int i = 0; i < jas.Count; i++)
					{
						JObject jd = JObject.Parse(jas[i].ToString());
						memberIDS[i] = long.Parse(jd["uid"].ToString());
					}
					LocalData.deleteGroupMember(msg.getSessionID(), memberIDS);
				}
				else
				{
					LocalData.saveGroupMessage(msg);
				}

				Hashtable ht = new Hashtable();
				ht.Add("ms", msg);
				ht.Add("st", SessionStat.SESSIONOFGROUP);
				// Unlike the friend branch, group notifications also carry the sender "pi", as a
				// string.
				ht.Add("pi", jm["pi"].ToString());
				_onUpdateNofity(ActionMessage.ACTION_GROUPCHAT_MESSAGE, ht);
			}

			return true;
		}

		/// <summary>
		/// Handles an incoming friend request. It builds a ContacterVerify from "pi" and the "ms"
		/// object ("nm", "acc", optional "au", "vfd"), saves it with status 0, and raises
		/// ACTION_CONTACTER_VERIFY with "user_name" and "user_id". A missing "vfd" or "acc" key
		/// throws.
		/// </summary>
		public static bool processAddFriend(IMSession session, JObject jm, int tradeCode)
		{
			ContacterVerify verify = new ContacterVerify();
			verify.setTradeCode(tradeCode);
			verify.setMessageID(jm["oi"].ToString());
			if (verify.getMessageID() == null)
			{
				return false;
			}
			verify.setOccurTime(jm["st"].ToString());
			if (verify.getOccurTime() == null)
			{
				return false;
			}
			long fromUserID = long.Parse(jm["pi"].ToString());
			verify.setFromUserID(fromUserID);
			object ooo = jm["ms"];
			if (ooo == null)
			{
				return false;
			}
			if (!(ooo is JObject))
			{
				return false;
			}

			JObject jmm = (JObject)ooo;
			User user = new User();
			user.setUserID(verify.getFromUserID());
			user.setNick(jmm["nm"].ToString());
			if (user.getNick() == null)
			{
				return false;
			}
			user.setAccount(jmm["acc"].ToString());
			if (user.getAccount() == null)
			{
				return false;
			}
			// The avatar is the only optional profile field. Its presence is checked before
			// ToString.
			if (jmm["au"] != null)
			{
				user.setAvatar(jmm["au"].ToString());
			}
			verify.setVerifyData(jmm["vfd"].ToString());
			if (verify.getVerifyData() == null)
			{
				verify.setVerifyData(" ");
			}
			verify.setUser(user);
			verify.setStatus(0);
			LocalData.saveContacterVerify(verify);
			Hashtable ht = new Hashtable();
			ht.Add("user_name", user.getNick());
			ht.Add("user_id", user.getUserID());
			_onUpdateNofity(ActionMessage.ACTION_CONTACTER_VERIFY, ht);
			return true;
		}

		/// <summary>
		/// Handles a reply to a friend request. It reads "ms", or "ct" when "ms" is absent, as an
		/// object with "rui" and "ac". A non-zero "ac" raises ACTION_ADD_CONTACTER_ERR with the
		/// sender ID and returns without storing. Otherwise it links the friend to session "si",
		/// stores the reply as a friend message, and bumps the friend version.
		/// </summary>
		public static bool processApproveAddFriend(IMSession session, JObject jm, int tradeCode)
		{
			SessionMessage msg = new SessionMessage();
			msg.setTradeCode(tradeCode);
			msg.setMessageID(jm["oi"].ToString());
			if (msg.getMessageID() == null)
			{
				return false;
			}
			msg.setSessionID(long.Parse(jm["si"].ToString()));
			if (msg.getSessionID() == 0)
			{
				return false;
			}
			msg.setOccurTime(jm["st"].ToString());
			if (msg.getOccurTime() == null)
			{
				return false;
			}
			long fromUserID = long.Parse(jm["pi"].ToString());
			msg.setFromUserID(fromUserID);
			msg.setMessageType(0);
			object ooo = jm["ms"];
			if (ooo == null)
			{
				ooo = jm["ct"];
			}
			if (ooo == null)
			{
				return false;
			}
			if (!(ooo is JObject))
			{
				return false;
			}
			JObject jmm = (JObject)ooo;
			msg.setContent(((JObject)jmm).ToString());
			long responserID = long.Parse(jmm["rui"].ToString());
			int approval = Convert.ToInt32(jmm["ac"].ToString());
			//如果不为0 则表明对方的添加申请未通过
			if (approval != 0)
			{
				Hashtable htt = new Hashtable();
				htt.Add("userid", msg.getFromUserID().ToString());
				_onUpdateNofity(ActionMessage.ACTION_ADD_CONTACTER_ERR, htt);
				return false;
			}
			//朋友ID可能是自己或对方
			Contacter contacter = null;
			// For example, with a logged-in user of 10: pi=10 and rui=20 makes 20 the friend, and
			// pi=20 and rui=10 makes 20 the friend too. An existing contact is reused and only its
			// session ID is replaced.
			if (responserID != session.getUserID())
			{
				contacter = LocalData.queryContacterWithUserID(responserID);
				if (contacter == null)
				{
					contacter = new Contacter();
					contacter.setFriendID(responserID);
				}
				contacter.setSessionID(msg.getSessionID());
				LocalData.saveContacter(contacter);
			}
			else
			{
				contacter = LocalData.queryContacterWithUserID(msg.getFromUserID());
				if (contacter == null)
				{
					contacter = new Contacter();
					contacter.setFriendID(msg.getFromUserID());
				}
				contacter.setSessionID(msg.getSessionID());
				LocalData.saveContacter(contacter);
			}
			LocalData.saveFriendMessage(msg);
			// The friend version goes up by one for each accepted reply, after the contact and
			// message are stored.
			session.setFriendVer(session.getFriendVer() + 1);
			//通知添加成功
			if (msg.getFromUserID() != session.getUserID())
			{
				Hashtable ht1 = new Hashtable();
				ht1.Add("userid", contacter.getFriendID().ToString());
				_onUpdateNofity(ActionMessage.ACTION_ADD_CONTACTER_OK, ht1);
				Hashtable ht2 = new Hashtable();
				_onUpdateNofity(ActionMessage.ACTION_ADD_CONTACTER_BRO, ht1);
			}
			else
			{
				LocalData.updateContacterVerifyStatus(responserID, 0);
				Hashtable ht1 = new Hashtable();
				_onUpdateNofity(ActionMessage.ACTION_ADD_CONTACTER_OK, ht1);
			}
			return true;
		}

		/// <summary>
		/// Builds a new group from "si", "st", "pi" (stored as manager) and "ms" with "nm" and a
		/// non-empty "ls". It saves the members and then the group, records the creation through
		/// processChatMessage, bumps the group version and raises ACTION_GROUPLIST_CHANGED.
		/// </summary>
		public static bool processCreateGroupNotify(IMSession session, JObject jm, int tradeCode)
		{
			JObject jmrt = JObject.Parse(jm["ms"].ToString());
			if (jmrt == null)
			{
				return false;
			}
			JArray jaa = (JArray)JsonConvert.DeserializeObject(jmrt["ls"].ToString());
			if (jaa == null || jaa.Count < 1)
			{
				return false;
			}
			String groupname = jmrt["nm"].ToString();
			if (string.IsNullOrEmpty(groupname))
			{
				return false;
			}
			Group group = new Group();
			List<GroupMember> members = new List<GroupMember>();
			long fromUserID = long.Parse(jm["pi"].ToString());
			group.setManagerID(fromUserID);
			group.setGroupName(groupname);
			group.setMemberVersion(1);
			group.setGroupID(Convert.ToInt64(jm["si"].ToString()));
			if (group.getGroupID() == 0)
			{
				return false;
			}
			group.setUpdateTime(jm["st"].ToString());
			if (group.getUpdateTime() == null)
			{
				return false;
			}
			for (int i = 0; i < jaa.Count; i++)
			{
				// Entries with uid 0 or an empty nick are skipped. An entry that throws is
				// swallowed, so one bad member does not stop the group being created.
				try
				{
					JObject ms = JObject.Parse(jaa[i].ToString());
					GroupMember member = new GroupMember();
					member.setGroupID(group.getGroupID());
					member.setUserID(Convert.ToInt64(ms["uid"].ToString()));
					if (member.getUserID() == 0)
					{
						continue;
					}
					member.setNick(ms["nm"].ToString());
					if (string.IsNullOrEmpty(member.getNick()))
					{
						continue;
					}
					// A known local user keeps its stored nick, while a new user takes the nick
					// from the entry. In both cases the avatar is overwritten when "au" is
					// present, and the user version is reset to 0.
					User user = LocalData.queryUserFromUserID(member.getUserID());
					if (user == null)
					{
						user = new User();
						user.setNick(member.getNick());
					}
					if (ms["au"] != null)
					{
						user.setAvatar(ms["au"].ToString());
					}
					user.setUserID(member.getUserID());
					user.setUserVersion(0);
					member.setUser(user);
					members.Add(member);
				}
				catch (Exception)
				{
				}
			}
			LocalData.saveGroupMemberList(group.getGroupID(), members);
			LocalData.saveGroup(group);
			// This call must come after saveGroup, because processChatMessage looks the group up
			// by ID and drops the message if it is not found.
			processChatMessage(session, jm, tradeCode, SessionStat.SESSIONOFGROUP);
			session.setGroupVer(session.getGroupVer() + 1);
			Hashtable ht = new Hashtable();
			_onUpdateNofity(ActionMessage.ACTION_GROUPLIST_CHANGED, ht);

			return true;
		}

		/// <summary>
		/// Renames a group that is already known locally, saves it, records the event, and raises
		/// ACTION_GROUPNAME_CHANGED with "gid" and "gnm". If the group is unknown, it returns false
		/// without recording anything.
		/// </summary>
		public static bool processChangeGroupNameNotify(IMSession session, JObject jm, int tradeCode)
		{
			JObject msg = JObject.Parse(jm["ms"].ToString());
			if (msg == null)
			{
				return false;
			}
			String groupname = msg["nm"].ToString();
			if (string.IsNullOrEmpty(groupname))
			{
				return false;
			}
			long groupid = Convert.ToInt64(jm["si"].ToString());
			if (groupid == 0)
			{
				return false;
			}
			Group group = LocalData.queryGroupWithGroupID(groupid);
			if (group == null)
			{
				return false;
			}
			group.setGroupName(groupname);
			LocalData.saveGroup(group);

			processChatMessage(session, jm, tradeCode, SessionStat.SESSIONOFGROUP);
			Hashtable ht = new Hashtable();
			ht.Add("gid", groupid);
			ht.Add("gnm", groupname);
			_onUpdateNofity(ActionMessage.ACTION_GROUPNAME_CHANGED, ht);
			return true;
		}

		/// <summary>
		/// Sets a known group's avatar from "ms.avu", queues a download of it, records the event
		/// and raises ACTION_GROUPAVATAR_CHANGED with "gid" and "gav".
		/// </summary>
		public static bool processChangeGroupAvatarNotify(IMSession session, JObject jm, int tradeCode)
		{
			JObject msg = JObject.Parse(jm["ms"].ToString());
			if (msg == null)
			{
				return false;
			}
			String avatar = msg["avu"].ToString();
			if (string.IsNullOrEmpty(avatar))
			{
				return false;
			}
			long groupid = long.Parse(jm["si"].ToString());
			if (groupid == 0)
			{
				return false;
			}
			Group group = LocalData.queryGroupWithGroupID(groupid);
			if (group == null)
			{
				return false;
			}
			group.setAvatar(avatar);
			LocalData.saveGroup(group);
			// saveGroup keeps a known group's picture: the new one is downloaded as the group list does.
			Hashtable down = new Hashtable();
			down.Add("fu", avatar);
			down.Add("futype", 1);
			down.Add("usertype", 8);
			down.Add("acc", groupid.ToString());
			remotecall.DownFileTask.downfileQueue.Enqueue(down);
			// The event is set only after the item is queued, so a waiting download worker that
			// wakes up finds the entry already there.
			remotecall.DownFileTask.downfileEvent.Set();

			processChatMessage(session, jm, tradeCode, SessionStat.SESSIONOFGROUP);
			Hashtable ht = new Hashtable();
			ht.Add("gid", groupid);
			ht.Add("gav", avatar);
			_onUpdateNofity(ActionMessage.ACTION_GROUPAVATAR_CHANGED, ht);
			return true;
		}

		/// <summary>
		/// Adds the members listed in "ms.ls" to group "si". Unlike creation, a parse error in one
		/// entry is not caught and aborts the whole batch. The group's member version goes up by
		/// one. If the logged-in user was added, the group version is bumped and
		/// ACTION_NEWGROUP_DOWNLOAD is raised; otherwise ACTION_GROUPNUMBER_CHANGED is raised.
		/// </summary>
		public static bool processAddGroupMember(IMSession session, JObject jm, int tradeCode)
		{
			JObject msg = JObject.Parse(jm["ms"].ToString());
			if (msg == null)
			{
				return false;
			}
			JArray jaa = (JArray)JsonConvert.DeserializeObject(msg["ls"].ToString());
			if (jaa == null || jaa.Count < 1)
			{
				return false;
			}
			List<GroupMember> members = new List<GroupMember>();
			long fromUserID = long.Parse(jm["pi"].ToString());
			long groupid = long.Parse(jm["si"].ToString());
			if (groupid == 0)
			{
				return false;
			}
			Boolean isMe = false;
			for (int i = 0; i < jaa.Count; i++)
			{
				String str = jaa[i].ToString();
				JObject jd = JObject.Parse(jaa[i].ToString());
				GroupMember member = new GroupMember();
				member.setGroupID(groupid);
				member.setUserID(Convert.ToInt64(jd["uid"].ToString()));
				if (member.getUserID() == 0)
				{
					continue;
				}
				// isMe is set before the nick check, so the user counts as added even if their own
				// entry is then skipped for an empty nick.
				if (member.getUserID() == session.getUserID())
				{
					isMe = true;
				}
				member.setNick(jd["nm"].ToString());
				if (string.IsNullOrEmpty(member.getNick()))
				{
					continue;
				}
				User user = LocalData.queryUserFromUserID(member.getUserID());
				if (user == null)
				{
					user = new User();
					user.setNick(member.getNick());
				}
				if (jd["au"] != null)
				{
					user.setAvatar(jd["au"].ToString());
				}
				user.setUserID(member.getUserID());
				user.setUserVersion(0);
				member.setUser(user);
				members.Add(member);
			}
			LocalData.addGroupMemberList(members);
			Group gr = LocalData.queryGroupWithGroupID(groupid);
			// For a group not yet known, a placeholder is saved through the two-argument
			// saveGroup: member version 0, manager -1 and status 2. This lets the
			// processChatMessage call below find the group.
			if (gr == null)
			{
				gr = new Group();
				gr.setGroupName("新群");
				gr.setGroupID(groupid);
				gr.setMemberVersion(0);
				gr.setManagerID(-1);
				gr.setStatus(2);
				LocalData.saveGroup(gr, true);
			}
			else
			{
				gr.setMemberVersion(gr.getMemberVersion() + 1);
				LocalData.saveGroup(gr);
			}

			processChatMessage(session, jm, tradeCode, SessionStat.SESSIONOFGROUP);
			if (isMe)
			{
				session.setGroupVer(session.getGroupVer() + 1);
				Hashtable ht = new Hashtable();
				ht.Add("gid", groupid);
				_onUpdateNofity(ActionMessage.ACTION_NEWGROUP_DOWNLOAD, ht);
			}
			else
			{
				Hashtable ht = new Hashtable();
				ht.Add("gid", groupid);
				_onUpdateNofity(ActionMessage.ACTION_GROUPNUMBER_CHANGED, ht);
			}
			return true;
		}

		/// <summary>
		/// Removes the users in "ms.ls" from group "si", and "pi" must be present. A non-object
		/// entry leaves 0 at its index in memberIDS. If the logged-in user was removed, the group
		/// is marked with stat 1, the group version is bumped, and KICKOUT and GROUPLIST_CHANGED
		/// are raised. Otherwise the listed members are deleted and the member version is bumped.
		/// </summary>
		public static bool processDeleteGroupMember(IMSession session, JObject jm, int tradeCode)
		{
			JObject msg = JObject.Parse(jm["ms"].ToString());
			if (msg == null)
			{
				return false;
			}
			JArray jaa = (JArray)JsonConvert.DeserializeObject(msg["ls"].ToString());
			if (jaa == null || jaa.Count < 1)
			{
				return false;
			}
			long[] memberIDS = new long[jaa.Count];
			if (jm["pi"] == null)
			{
				return false;
			}
			long fromUserID = long.Parse(jm["pi"].ToString());
			long groupid = long.Parse(jm["si"].ToString());
			if (groupid == 0)
			{
				return false;
			}
			bool isMe = false;
			for (int i = 0; i < jaa.Count; i++)
			{
				object o = jaa[i];
				if (o is JObject)
				{
					JObject ms = (JObject)o;
					long uid = long.Parse(ms["uid"].ToString());
					if (uid == session.getUserID())
					{
						isMe = true;
					}
					memberIDS[i] = uid;
				}
			}
			// Called before the branch. With this trade code, processChatMessage deletes the "ls"
			// members itself when the group is known, so the removal also happens on the isMe
			// path.
			processChatMessage(session, jm, tradeCode, SessionStat.SESSIONOFGROUP);
			if (isMe)
			{
				LocalData.saveGroupStat(groupid, 1);
				session.setGroupVer(session.getGroupVer() + 1);
				Hashtable ht = new Hashtable();
				ht.Add("gid", groupid);
				_onUpdateNofity(ActionMessage.ACTION_GROUPNUMBER_KICKOUT, ht);
				Hashtable ht1 = new Hashtable();
				_onUpdateNofity(ActionMessage.ACTION_GROUPLIST_CHANGED, ht1);

			}
			else
			{
				LocalData.deleteGroupMember(groupid, memberIDS);
				Group gr = LocalData.queryGroupWithGroupID(groupid);
				if (gr != null)
				{
					gr.setMemberVersion(gr.getMemberVersion() + 1);
					LocalData.saveGroup(gr);
				}
				Hashtable ht = new Hashtable();
				ht.Add("gid", groupid);
				_onUpdateNofity(ActionMessage.ACTION_GROUPNUMBER_CHANGED, ht);
			}
			return true;
		}

		/// <summary>
		/// Handles a member leaving, where the leaver is "pi". If it is the logged-in user, the
		/// group and its chat session are deleted locally and EXITGROUP and GROUPLIST_CHANGED are
		/// raised. Otherwise the member is removed and the notification carries "uid", "ms.nm",
		/// type 1 and "gid". No chat record is written.
		/// </summary>
		public static bool processGroupMemberExit(IMSession session, JObject jm, int tradeCode)
		{
			JObject msg = JObject.Parse(jm["ms"].ToString());
			if (msg == null)
			{
				return false;
			}
			long memberID = long.Parse(jm["pi"].ToString());
			long uid = memberID;
			long groupid = long.Parse(jm["si"].ToString());
			if (groupid == 0)
			{
				return false;
			}
			bool isMe = uid == session.getUserID();
			if (isMe)
			{
				LocalData.deleteGroup(groupid);
				session.setGroupVer(session.getGroupVer() + 1);
				Hashtable ht = new Hashtable();
				ht.Add("gid", groupid);
				_onUpdateNofity(ActionMessage.ACTION_EXITGROUP, ht);
				LocalData.deleteSession(groupid, SessionStat.SESSIONOFGROUP);
				Hashtable ht1 = new Hashtable();
				_onUpdateNofity(ActionMessage.ACTION_GROUPLIST_CHANGED, ht1);
			}
			else
			{
				LocalData.deleteGroupMember(groupid, new long[] { uid });
				Group gr = LocalData.queryGroupWithGroupID(groupid);
				if (gr != null)
				{
					gr.setMemberVersion(gr.getMemberVersion() + 1);
					LocalData.saveGroup(gr);
				}
				Hashtable ht = new Hashtable();
				ht.Add("uid", uid);
				ht.Add("nm", msg["nm"].ToString());
				ht.Add("type", 1);
				ht.Add("gid", groupid);
				_onUpdateNofity(ActionMessage.ACTION_GROUPNUMBER_CHANGED, ht);
			}
			return true;
		}


		/// <summary>
		/// Adds the single member described by "ms" itself ("uid", "nm", optional "au"). A uid of 0
		/// or an empty nick returns false before anything is stored. The group handling and
		/// notifications follow processAddGroupMember.
		/// </summary>
		public static bool processUserJoinGroup(IMSession session, JObject jm, int tradeCode)
		{
			JObject msg = JObject.Parse(jm["ms"].ToString());
			if (msg == null)
			{
				return false;
			}
			List<GroupMember> members = new List<GroupMember>(1);
			long attestor = long.Parse(jm["pi"].ToString());
			long groupid = long.Parse(jm["si"].ToString());
			if (groupid == 0)
			{
				return false;
			}
			Boolean isMe = false;
			{
				GroupMember member = new GroupMember();
				member.setGroupID(groupid);
				member.setUserID(long.Parse(msg["uid"].ToString()));
				if (member.getUserID() == 0)
				{
					return false;
				}
				if (member.getUserID() == session.getUserID())
				{
					isMe = true;
				}
				member.setNick(msg["nm"].ToString());
				if (string.IsNullOrEmpty(member.getNick()))
				{
					return false;
				}
				User user = LocalData.queryUserFromUserID(member.getUserID());
				if (user == null)
				{
					user = new User();
					user.setNick(member.getNick());
				}
				if (msg["au"] != null)
				{
					user.setAvatar(msg["au"].ToString());
				}
				user.setUserID(member.getUserID());
				user.setUserVersion(0);
				member.setUser(user);
				members.Add(member);
			}

			LocalData.addGroupMemberList(members);
			Group group = LocalData.queryGroupWithGroupID(groupid);
			if (group == null)
			{
				group = new Group();
				group.setGroupName("新群");
				group.setGroupID(groupid);
				group.setMemberVersion(0);
				group.setManagerID(-1);
				group.setStatus(2);
				LocalData.saveGroup(group, true);
			}
			else
			{
				group.setMemberVersion(group.getMemberVersion() + 1);
				LocalData.saveGroup(group);
			}

			processChatMessage(session, jm, tradeCode, SessionStat.SESSIONOFGROUP);
			if (isMe)
			{
				session.setGroupVer(session.getGroupVer() + 1);
				Hashtable ht = new Hashtable();
				// The group ID goes under "gid", as in processAddGroupMember.
				ht.Add("gid", groupid);
				_onUpdateNofity(ActionMessage.ACTION_NEWGROUP_DOWNLOAD, ht);
			}
			else
			{
				Hashtable ht = new Hashtable();
				ht.Add("gid", groupid);
				_onUpdateNofity(ActionMessage.ACTION_GROUPNUMBER_CHANGED, ht);
			}

			return true;
		}


		/// <summary>
		/// Stores "ms.nm" as the nick of member "pi" in group "si", creating the member record if
		/// it is absent, and raises ACTION_GROUPMEMBERNICK. The nick is not checked for emptiness,
		/// and no chat record is written.
		/// </summary>
		public static bool processGroupUserNickChanged(IMSession session, JObject jm, int tradeCode)
		{
			JObject msg = JObject.Parse(jm["ms"].ToString());
			if (msg == null)
			{
				return false;
			}
			String nick = msg["nm"].ToString();
			long memberID = long.Parse(jm["pi"].ToString());
			long uid = memberID;
			long groupid = long.Parse(jm["si"].ToString());
			if (groupid == 0)
			{
				return false;
			}
			GroupMember m = LocalData.queryGroupMember(groupid, uid);
			if (m == null)
			{
				m = new GroupMember();
				m.setGroupID(groupid);
				m.setUserID(uid);
			}
			Boolean isMe = uid == session.getUserID();
			m.setNick(nick);
			m.setUser(null);
			LocalData.addGroupMemberList(new List<GroupMember>(1) { m });

			Hashtable ht = new Hashtable();
			ht.Add("gid", groupid);
			ht.Add("gmemberid", uid);
			_onUpdateNofity(ActionMessage.ACTION_GROUPMEMBERNICK, ht);

			return true;
		}

		/// <summary>
		/// Saves a non-empty "ms.nt" as the notice of a known group, then records it through
		/// processChatMessage. The only notification comes from that call.
		/// </summary>
		public static bool processGroupNoticeChanged(IMSession session, JObject jm, int tradeCode)
		{
			JObject msg = JObject.Parse(jm["ms"].ToString());
			if (msg == null)
			{
				return false;
			}
			String notice = msg["nt"].ToString();
			if (string.IsNullOrEmpty(notice))
			{
				return false;
			}

			long groupid = long.Parse(jm["si"].ToString());
			if (groupid == 0)
			{
				return false;
			}
			Group group = LocalData.queryGroupWithGroupID(groupid);
			if (group == null)
			{
				return false;
			}
			group.setNotice(notice);
			LocalData.saveGroup(group);

			processChatMessage(session, jm, tradeCode, SessionStat.SESSIONOFGROUP);

			return true;
		}




	}
}
