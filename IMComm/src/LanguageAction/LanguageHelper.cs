/*
 * Sends a translation query as an HTTP GET and returns the response body as a string; the public
 * overload fixes the decoding to UTF-8.
 */
using System.Text;
using System.Threading;
namespace IMComm.LanguageAction
{
    public class LanguageHelper
    {
        public string OpenReadWithHttps(string URL, string strPostdata)
        {
            return OpenReadWithHttps(URL, strPostdata, "UTF-8");
        }

        private string OpenReadWithHttps(string URL, string strPostdata,
            string strEncoding)
        {
            string str = null;

            System.Text.Encoding encoding = System.Text.Encoding.UTF8;

            System.Net.HttpWebRequest request =
                (System.Net.HttpWebRequest)
                System.Net.WebRequest.Create(URL + "?" + strPostdata);
            request.Method = "GET";
            request.ContentType = "application/x-www-form-urlencoded;charset=UTF-8";
            // The timeout is 20000 ms. A timeout or an error status surfaces as a WebException
            // from GetResponse, which is not caught here.
            request.Timeout = 20000;

            System.Net.HttpWebResponse response =
                (System.Net.HttpWebResponse)request.GetResponse();
            System.IO.Stream instream = response.GetResponseStream();
            using (System.IO.StreamReader sr =
                new System.IO.StreamReader(instream, System.Text.Encoding.GetEncoding(strEncoding)))
            {
                str = sr.ReadToEnd();
            }
            return str;
        }
    }
}
