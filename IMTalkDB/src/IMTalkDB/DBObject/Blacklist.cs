/*
 * Plain data holder for one blacklist record: an int id, a remark and two time values kept as
 * strings, with no checks or conversion in any accessor.
 */
namespace IMTalkDB.DBObject
{
    public class Blacklist
    {

        private int _BLACKUID;
		private string _REMARK;
		private string _UPTIME;
		private string _CRTTIME;
		
	
		public int BLACKUID{
		    get { return _BLACKUID; }
		    set { _BLACKUID = value; }
		}
		
		public string REMARK{
		    get { return _REMARK; }
		    set { _REMARK = value; }
		}
		
		public string UPTIME{
		    get { return _UPTIME; }
		    set { _UPTIME = value; }
		}
		
		public string CRTTIME{
		    get { return _CRTTIME; }
		    set { _CRTTIME = value; }
		}
		
    }
}
