/*
 * Builds the request bodies for a two-image face comparison and a front-side ID card OCR call,
 * then sends both through the private Post helper. Post joins the configured apiHost, the endpoint
 * path and the configured accessToken into one URL and returns the response text as raw JSON,
 * unparsed. WebClient raises a WebException for a non-success HTTP status.
 */
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace FaceCompare
{
    /// <summary>
    /// 人脸对比与身份证识别接口调用，返回接口的json文本
    /// </summary>
    public class FaceMatch
    {
        /// <summary>
        /// 人脸对比
        /// </summary>
        /// <param name="image1">图片1 base64</param>
        /// <param name="image2">图片2 base64</param>
        /// <returns>接口返回的json</returns>
        public static string faceMatch(string image1, string image2)
        {
            // The body is a JSON array of two objects, in argument order, each tagged image_type
            // BASE64. The images go in exactly as given, with no re-encoding.
            string body = JsonConvert.SerializeObject(new[]
            {
                new { image = image1, image_type = "BASE64" },
                new { image = image2, image_type = "BASE64" }
            });
            return Post("/rest/2.0/face/v3/match", "application/json", body);
        }

        /// <summary>
        /// 身份证识别（正面）
        /// </summary>
        /// <param name="image">身份证图片 base64</param>
        /// <returns>接口返回的json</returns>
        public static string idcard(string image)
        {
            // Base64 text can contain '+', '/' and '='. It must be URL-encoded here, or a form
            // parser would read '+' as a space.
            string body = "id_card_side=front&image=" + WebUtility.UrlEncode(image);
            return Post("/rest/2.0/ocr/v1/idcard", "application/x-www-form-urlencoded", body);
        }

        /// <summary>
        /// 向配置的接口地址（apiHost）发送POST请求，授权码（accessToken）作为access_token参数
        /// </summary>
        private static string Post(string path, string contentType, string body)
        {
            // The path starts with '/', so apiHost is expected without a trailing slash, as the
            // tests set it.
            string url = AppSettings.GetValue("apiHost") + path + "?access_token=" + AppSettings.GetValue("accessToken");
            using (WebClient client = new WebClient())
            {
                // The body is sent as UTF-8 and the reply is decoded as UTF-8.
                client.Encoding = Encoding.UTF8;
                // The content type is set on each call because the two endpoints take different
                // body formats: JSON for the face match and a form for the ID card.
                client.Headers[HttpRequestHeader.ContentType] = contentType;
                return client.UploadString(url, "POST", body);
            }
        }
    }
}
