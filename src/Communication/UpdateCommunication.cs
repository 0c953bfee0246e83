/*
 * Downloads an XML update list as UTF-8 text and scans its file elements for the one whose name
 * attribute matches. It copies out that element's version and description. Any download or parse
 * failure is swallowed and reported as false.
 */
using System;
using System.Net;
using System.Text;
using System.Xml;

namespace Communication
{
    /// <summary>
    /// 读取服务器上的更新列表，例如：
    /// &lt;update&gt;&lt;file name="PDFSignTool.exe" ver="1.0.1.0"&gt;&lt;desp-cn&gt;修复若干问题&lt;/desp-cn&gt;&lt;/file&gt;&lt;/update&gt;
    /// </summary>
    public class UpdateCommunication
    {
        // 列表中有名为 fileName 的文件时返回 true，ver 取它的 ver 属性，desp 取它名为 despTag 的子元素（没有则为 ""）；
        // 连不上、不是 XML 或没有这个文件时返回 false，ver 和 desp 不变
        public static bool GetVerInfo(string url, string fileName, ref string ver, ref string desp, string despTag)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    // DownloadString throws on connection errors and LoadXml throws on malformed
                    // text. Both land in the empty catch before either ref argument is assigned,
                    // so they keep their old values.
                    doc.LoadXml(client.DownloadString(url));
                }

                // GetElementsByTagName searches the whole tree, so file elements at any depth
                // count. When names repeat, the first match in document order wins.
                foreach (XmlElement file in doc.GetElementsByTagName("file"))
                {
                    if (file.GetAttribute("name") == fileName)
                    {
                        // The indexer gives the first direct child with this tag name, or null,
                        // which the next lines turn into "".
                        XmlElement despNode = file[despTag];
                        ver = file.GetAttribute("ver");
                        desp = (despNode == null ? "" : despNode.InnerText);
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
    }
}
