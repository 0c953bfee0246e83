/*
 * Wraps WebClient for two one-shot HTTP operations: saving a URL's content to a file, and posting
 * a dictionary as a form. Every exception is turned into a false result, so callers only branch on
 * the bool and never see why a call failed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace Communication
{
    /// <summary>
    /// HTTP 下载和表单提交，出错时返回 false，不向调用方抛出异常
    /// </summary>
    public class HttpCommunication
    {
        // 把 url 的内容保存到 file
        public static bool Download(string url, string file)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    // DownloadFile throws on connection errors and on a non-success status such as
                    // 404, and the catch turns either into false.
                    client.DownloadFile(url, file);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // 以表单（application/x-www-form-urlencoded，UTF-8）提交 fields
        public static bool Post(string url, IDictionary<string, string> fields)
        {
            try
            {
                NameValueCollection form = new NameValueCollection();
                // Each dictionary entry becomes one form field. A null dictionary throws here and
                // is reported as false, the same as a network failure.
                foreach (KeyValuePair<string, string> field in fields)
                {
                    form.Add(field.Key, field.Value);
                }
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    // The response body is discarded, so only whether the call threw decides the
                    // result.
                    client.UploadValues(url, "POST", form);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
