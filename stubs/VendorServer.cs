// 替身（stand-in）：厂商服务器在这里拿不到，测试用这个回环地址上的小服务器代替它们。
// GET 返回给定目录下的文件（下载服务器：更新列表和安装包）；
// POST 记下每个请求的路径和表单字段（日志服务器 receiveLog 和反馈服务器 receiveFeedback），供调用方读取。
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace PdfSafeClientGui.Tests
{
    public class VendorServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string rootDir;
        private readonly List<KeyValuePair<string, Dictionary<string, string>>> posts = new List<KeyValuePair<string, Dictionary<string, string>>>();

        // 例如 http://127.0.0.1:40123/
        public string Url { get; private set; }

        public VendorServer(string rootDir)
        {
            this.rootDir = rootDir;
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        // 路径为 path 的 POST 请求收到的表单，按到达顺序
        public List<Dictionary<string, string>> PostsTo(string path)
        {
            List<Dictionary<string, string>> result = new List<Dictionary<string, string>>();
            lock (posts)
            {
                foreach (KeyValuePair<string, Dictionary<string, string>> post in posts)
                {
                    if (post.Key == path)
                    {
                        result.Add(post.Value);
                    }
                }
            }
            return result;
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string path = context.Request.Url.AbsolutePath;
                if (context.Request.HttpMethod == "POST")
                {
                    Dictionary<string, string> fields = new Dictionary<string, string>();
                    using (StreamReader reader = new StreamReader(context.Request.InputStream))
                    {
                        foreach (string pair in reader.ReadToEnd().Split('&', StringSplitOptions.RemoveEmptyEntries))
                        {
                            string[] parts = pair.Split('=', 2);
                            fields[WebUtility.UrlDecode(parts[0])] = WebUtility.UrlDecode(parts.Length > 1 ? parts[1] : "");
                        }
                    }
                    lock (posts)
                    {
                        posts.Add(new KeyValuePair<string, Dictionary<string, string>>(path, fields));
                    }
                }
                else
                {
                    string file = Path.Combine(rootDir, Path.GetFileName(path));
                    if (File.Exists(file))
                    {
                        byte[] content = File.ReadAllBytes(file);
                        context.Response.OutputStream.Write(content, 0, content.Length);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                }
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
