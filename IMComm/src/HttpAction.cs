/*
 * Sends JSON requests to the address in the "serverAdrr" setting and turns the JSON reply back
 * into objects. A caller creates an HttpAction for one method name and calls exc. exc serializes
 * the argument, OpenReadWithHttps posts it to address/method and returns the reply body, and exc
 * parses that body into the requested type. The JSESSIONID from a Set-Cookie header is kept in a
 * static field shared by every instance, and later requests from any instance send it back as a
 * cookie.
 */
using System;
using System.Text;

using IMSys;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.IO;

namespace IMComm
{
    public class HttpAction
    {
        /// <summary>
        /// Empty means no session yet; while it stays empty, requests go out without a cookie.
        /// </summary>
        private static string sessionid = "";
        public HttpWebRequest request;
        /// <summary>
        /// 上下文
        /// </summary>
        public static string mothodContext;

        public bool isKeepAlive;
        public bool IsKeepAlive
        {
            get { return isKeepAlive; }
            set { isKeepAlive = value; }
        }
        private string _url;
        private string _method;

        public HttpAction(String method)
        {
            // The base address is read once here, so changing the setting later does not affect an
            // existing instance.
            _url = SysConfig.GetParameterValue("serverAdrr");
            _method = method;
        }

        public object exc(object obj, Type T)
        {
            IMTalk.Json.JsonSerializer jsonSer = new IMTalk.Json.JsonSerializer(obj);
            string postdatastr = jsonSer.Serialize(Encoding.UTF8);
            string res = this.OpenReadWithHttps(postdatastr);
            IMLog.Log.Debug("发送数据" + _method);
            IMLog.Log.Debug("接收数据" + res);
            // The result is an instance of T returned as object, for the caller to cast. The log
            // lines run only after the request returns, so a request that throws is not logged
            // here.
            return new IMTalk.Json.JsonParser(res).Parse(T);
        }

        private String OpenReadWithHttps(string strPostdata)
        {
            return OpenReadWithHttps(strPostdata, "UTF-8");
        }

        private String OpenReadWithHttps(string strPostdata, string strEncoding)
        {
            return OpenReadWithHttps(_url, strPostdata, strEncoding);
        }

        private String OpenReadWithHttps(string URL, string strPostdata, string strEncoding)
        {
            Encoding encoding = Encoding.UTF8;

            // This registers one shared handler on the process-wide callback; repeated calls do
            // not add more. Validation accepts a certificate only when there
            // are no policy errors.
            ServicePointManager.ServerCertificateValidationCallback -= new RemoteCertificateValidationCallback(ValidateServerCertificate);
            ServicePointManager.ServerCertificateValidationCallback += new RemoteCertificateValidationCallback(ValidateServerCertificate);
            request = (HttpWebRequest)WebRequest.Create(URL + "/" + _method);
            request.Method = "post";
            request.ContentType = "application/json;charset=UTF-8;";

            if (!string.IsNullOrEmpty(sessionid))
            {
                var cookieContainer = new CookieContainer();
                // The cookie is stored for the base URL. With Path=/ it also matches URL/method on
                // the same host, and Secure limits it to https addresses.
                cookieContainer.SetCookies(new Uri(URL), "JSESSIONID=" + sessionid + "; Path=/; Secure; HttpOnly");
                request.CookieContainer = cookieContainer;
            }

            byte[] payload = encoding.GetBytes(strPostdata);
            request.ContentLength = payload.Length;
            // The body is always UTF-8; strEncoding only changes how the reply is decoded.
            request.GetRequestStream().Write(payload, 0, payload.Length);
            HttpWebResponse myHttpWebResponse = (HttpWebResponse)request.GetResponse();

            using (StreamReader sr = new StreamReader(myHttpWebResponse.GetResponseStream(), Encoding.GetEncoding(strEncoding)))
            {
                var setCookieValue = myHttpWebResponse.Headers.Get("Set-Cookie");
                if (!string.IsNullOrEmpty(setCookieValue))
                {
                    // Only replies that carry Set-Cookie replace the stored id; other replies keep
                    // the previous session.
                    sessionid = GetSessionId(setCookieValue);
                }

                return sr.ReadToEnd();
            }
        }

        string GetSessionId(string value)
        {
            var key = "JSESSIONID=";
            // Assumes the header starts with JSESSIONID= and contains a semicolon. Example: for
            // "JSESSIONID=AB12; Path=/" the semicolon is at index 15, so Substring(11, 4) returns
            // "AB12".
            var index = value.IndexOf(";");
            var res = value.Substring(key.Length, index - key.Length);
            return res;
        }

        private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

    }
}
