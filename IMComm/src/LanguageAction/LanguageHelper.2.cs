/*
 * Posts a UTF-8 JSON string to a URL and returns the reply body as text for LanguageFactory. The
 * reply is decoded with strEncoding, which is UTF-8 unless another is given, while the request
 * body is always UTF-8. The response and its reader are both disposed when reading ends.
 */
using IMSys;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace IMComm.LanguageAction
{
    class LanguageHelper
    {
        public string OpenReadWithHttps(string url, string strPostdata, string strEncoding = "UTF-8")
        {
            Encoding encoding = Encoding.UTF8;
            // As in HttpAction, a handler is registered on the process-wide validation callback, replacing the earlier one.
            ServicePointManager.ServerCertificateValidationCallback -= new RemoteCertificateValidationCallback(ValidateServerCertificate);
            ServicePointManager.ServerCertificateValidationCallback += new RemoteCertificateValidationCallback(ValidateServerCertificate);
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "post";
            httpWebRequest.ContentType = "application/json;charset=UTF-8;";
            // Requests with the same connection group name share their own pool of connections,
            // kept apart from requests without this name.
            httpWebRequest.ConnectionGroupName = "123456";
            byte[] payload = encoding.GetBytes(strPostdata);
            httpWebRequest.ContentLength = payload.Length;
            httpWebRequest.GetRequestStream().Write(payload, 0, payload.Length);
            // A non-success HTTP status makes GetResponse throw a WebException, which
            // LanguageFactory catches and reports.
            using (HttpWebResponse myHttpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                using (StreamReader sr = new StreamReader(myHttpWebResponse.GetResponseStream(), Encoding.GetEncoding(strEncoding)))
                {
                    return sr.ReadToEnd();
                }
            }

        }
        private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }
    }
}
