/*
 * Static helpers: one encodes a Bitmap as JPEG bytes for upload, and the others check the format
 * of an ID number. CheckIDCard picks the 18- or 15-character check by length. Both checks require
 * digits, a leading two-digit code from a fixed list and a parseable birth date; the 18-character
 * check also compares the last character with a weighted checksum.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace FaceCompare
{
    public class MyFunctions
    {
        /// <summary> 
        /// 图片转字节（函数） 
        /// </summary> 
        /// <param name="bitmap"></param> 
        /// <returns></returns> 
        public static byte[] GetByteImage(Bitmap bitmap)
        {

            //图片字节数组
            byte[] image = null;
            // A null bitmap returns null instead of bytes.
            if (bitmap != null)
            {
                using (MemoryStream localStream = new MemoryStream())
                {
                    //把图片保存到内存流里面  
                    bitmap.Save(localStream, ImageFormat.Jpeg);//图像的类型设置为jpg  
                    // The buffer is sized to the encoded length, and the stream is rewound before
                    // reading, since Save leaves the position at the end.
                    image = new byte[localStream.Length];
                    //指定指针在流的开始位置  
                    localStream.Position = 0;
                    //读取流数据到图片字节数组image里面  
                    localStream.Read(image, 0, image.Length);
                }
            }
            return image;
        }

        public static bool CheckIDCard(string idNumber)
        {
            // Any other length, including an empty string, gives false.
            if (idNumber.Length == 18)
            {
                return CheckIDCard18(idNumber);
            }
            else if (idNumber.Length == 15)
            {
                return CheckIDCard15(idNumber);
            }
            return false;
        }

        /// <summary>
        /// 二代身份证验证
        /// </summary>
        /// <param name="idNumber"></param>
        /// <returns></returns>
        public static bool CheckIDCard18(string idNumber)
        {
            long n = 0;
            // The first 17 characters must parse as a long of at least 10^16, so the first digit
            // is not 0, and the whole number must parse once x or X becomes 0, so only the last
            // character may be a letter.
            if (long.TryParse(idNumber.Remove(17), out n) == false
                || n < Math.Pow(10, 16) || long.TryParse(idNumber.Replace('x', '0').Replace('X', '0'), out n) == false)
            {
                return false;
            }
            string address = "11x22x35x44x53x12x23x36x45x54x13x31x37x46x61x14x32x41x50x62x15x33x42x51x63x21x34x43x52x64x65x71x81x82x91";
            // The first two characters must occur in this x-separated list of codes.
            if (address.IndexOf(idNumber.Remove(2)) == -1)
            {
                return false;
            }
            // Eight date digits gain dashes: 19900101 becomes 199001-01, then 1990-01-01, which
            // DateTime.TryParse must accept.
            string birth = idNumber.Substring(6, 8).Insert(6, "-").Insert(4, "-");
            DateTime time = new DateTime();
            if (DateTime.TryParse(birth, out time) == false)
            {
                return false;
            }
            string[] arrVarifyCode = ("1,0,x,9,8,7,6,5,4,3,2").Split(',');
            string[] Wi = ("7,9,10,5,8,4,2,1,6,3,7,9,10,5,8,4,2").Split(',');
            char[] Ai = idNumber.Remove(17).ToCharArray();
            int sum = 0;
            // Each of the first 17 digits is multiplied by the weight at the same position, and
            // the sum's remainder by 11 indexes arrVarifyCode; the 18th character, lower-cased,
            // must equal that entry. A remainder of 2, for example, requires x.
            for (int i = 0; i < 17; i++)
            {
                sum += int.Parse(Wi[i]) * int.Parse(Ai[i].ToString());
            }
            int y = -1;
            Math.DivRem(sum, 11, out y);
            if (arrVarifyCode[y] != idNumber.Substring(17, 1).ToLower())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 一代身份证验证
        /// </summary>
        /// <param name="idNumber"></param>
        /// <returns></returns>
        public static bool CheckIDCard15(string idNumber)
        {
            long n = 0;
            // All 15 characters must parse as a number of at least 10^14, so the first digit is
            // not 0.
            if (long.TryParse(idNumber, out n) == false || n < Math.Pow(10, 14))
            {
                return false;
            }
            string address = "11x22x35x44x53x12x23x36x45x54x13x31x37x46x61x14x32x41x50x62x15x33x42x51x63x21x34x43x52x64x65x71x81x82x91";
            // The first two characters must occur in this x-separated list of codes.
            if (address.IndexOf(idNumber.Remove(2)) == -1)
            {
                return false;
            }
            // Six date digits gain dashes: 900101 becomes 9001-01, then 90-01-01, parsed with
            // current-culture rules.
            string birth = idNumber.Substring(6, 6).Insert(4, "-").Insert(2, "-");
            DateTime time = new DateTime();
            if (DateTime.TryParse(birth, out time) == false)
            {
                return false;
            }
            return true;
        }
    }
}
