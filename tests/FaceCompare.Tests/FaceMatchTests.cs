using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FaceCompare.Tests
{
    /// <summary>
    /// 通过 apiHost 指向本机的服务替身调用接口；替身对授权码一律拒绝
    /// </summary>
    public class FaceMatchTests
    {
        [Fact]
        public void FaceMatchAndIdcard_ReachTheConfiguredHost_AndAreRefused()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string host = "http://127.0.0.1:" + port;
            HttpListener stub = FaceApiStub.Program.Start(host + "/");
            try
            {
                AppSettings.SetValue("apiHost", host);
                // The second image holds '+' and '/', so the idcard form body carries characters
                // that need URL encoding.
                Assert.Equal("110", JObject.Parse(FaceMatch.faceMatch("aGVsbG8=", "d29ybGQ+/w==")).Value<string>("error_code"));
                Assert.Equal("110", JObject.Parse(FaceMatch.idcard("d29ybGQ+/w==")).Value<string>("error_code"));
            }
            finally
            {
                stub.Stop();
            }
        }
    }
}
