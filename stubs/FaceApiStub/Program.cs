// Stand-in for the cloud face-match and ID-card OCR service that FaceMatch calls.
// The service token is the program's licence code (授权码), and a licence server's stand-in
// always refuses: every POST to the two paths answers error_code 110 (token invalid).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace FaceApiStub
{
    /// <summary>
    /// 人脸对比与身份证识别服务的替身，对授权码一律拒绝
    /// </summary>
    public static class Program
    {
        private const string Refused = "{\"error_code\":110,\"error_msg\":\"Access token invalid or no longer valid\"}";

        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8090/";
            Start(prefix);
            Console.WriteLine("FaceApiStub listening on " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// 在给定前缀上开始监听，请求在后台线程中应答
        /// </summary>
        public static HttpListener Start(string prefix)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Thread thread = new Thread(() => Serve(listener));
            thread.IsBackground = true;
            thread.Start();
            return listener;
        }

        private static void Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                context.Request.InputStream.CopyTo(Stream.Null);
                string path = context.Request.Url.AbsolutePath;
                bool known = context.Request.HttpMethod == "POST"
                    && (path == "/rest/2.0/face/v3/match" || path == "/rest/2.0/ocr/v1/idcard");
                // Every POST to either path gets this refusal whatever its token, and its body is
                // drained unread. The real service would return match or OCR results for a valid
                // access_token.
                byte[] reply = Encoding.UTF8.GetBytes(known ? Refused : "");
                context.Response.StatusCode = known ? 200 : 404;
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = reply.Length;
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
        }
    }
}
