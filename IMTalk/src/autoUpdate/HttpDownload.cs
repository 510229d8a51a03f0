using System.Net;

namespace IMTalk.autoUpdate
{
    public class HttpDownload
    {
        /// <summary>把 url 的内容下载到文件 path。</summary>
        public static void HttpDownloadFile(string url, string path)
        {
            using (WebClient client = new WebClient())
            {
                client.DownloadFile(url, path);
            }
        }
    }
}
