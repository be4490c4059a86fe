/*
 * Checks CheckIDCard on 18-digit numbers and on 15-digit numbers, and checks that GetByteImage
 * produces JPEG bytes or null. The 18-digit test uses one valid number and one number failing each
 * rule: check digit, region code, birth date and length.
 */
using System.Drawing;
using System.Globalization;
using Xunit;

namespace FaceCompare.Tests
{
    /// <summary>
    /// 身份证号校验与图片转字节
    /// </summary>
    public class MyFunctionsTests
    {
        [Fact]
        public void CheckIDCard18_AcceptsValidNumberWithXAndRejectsEachBrokenRule()
        {
            // This number is valid and ends in the check character 'X', not a digit.
            Assert.True(MyFunctions.CheckIDCard("11010519491231002X"));
            Assert.False(MyFunctions.CheckIDCard("110105194912310021")); // 校验位错误
            Assert.False(MyFunctions.CheckIDCard("990105194912310023")); // 地区码不存在
            Assert.False(MyFunctions.CheckIDCard("110105194913310021")); // 出生日期不存在
            Assert.False(MyFunctions.CheckIDCard("1101051949123100")); // 长度不对
        }

        [Fact]
        public void CheckIDCard15_AcceptsValidNumberInChineseCulture()
        {
            CultureInfo old = CultureInfo.CurrentCulture;
            // The 15-digit case runs under zh-CN. The old culture is restored in finally, so tests
            // that follow keep the culture they expect.
            CultureInfo.CurrentCulture = new CultureInfo("zh-CN");
            try
            {
                Assert.True(MyFunctions.CheckIDCard("110105491231002"));
                // This is the valid number with month 13 in place of 12, so only the birth date is
                // wrong.
                Assert.False(MyFunctions.CheckIDCard("110105491331002"));
            }
            finally
            {
                CultureInfo.CurrentCulture = old;
            }
        }

        [Fact]
        public void GetByteImage_GivesJpegBytesAndNullForNull()
        {
            using (Bitmap bitmap = new Bitmap(4, 4))
            {
                byte[] bytes = MyFunctions.GetByteImage(bitmap);
                // 0xFF 0xD8 is the JPEG start-of-image marker, so the bytes are JPEG-encoded.
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { bytes[0], bytes[1] });
            }
            Assert.Null(MyFunctions.GetByteImage(null));
        }
    }
}
