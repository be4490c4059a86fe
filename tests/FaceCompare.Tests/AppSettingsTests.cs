/*
 * Round-trips values through AppSettings, which writes this test program's own config file.
 * Parallel test runs are turned off because FaceMatchTests also writes to that file. Each test
 * writes the same key twice and expects the second value back.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FaceCompare.Tests
{
    /// <summary>
    /// 读写测试程序自身的 .config
    /// </summary>
    public class AppSettingsTests
    {
        [Fact]
        public void SetValue_ThenGetValue_AndMissingKeyGivesNull()
        {
            AppSettings.SetValue("thresholdSocre", "75");
            // The second write must replace the first value rather than be ignored, or the read
            // would return "75".
            AppSettings.SetValue("thresholdSocre", "80");
            Assert.Equal("80", AppSettings.GetValue("thresholdSocre"));
            Assert.Null(AppSettings.GetValue("noSuchKey"));
        }

        [Fact]
        public void SetConnectionString_ThenGetConnectionString()
        {
            AppSettings.setConnectionString("db", "Data Source=a", "System.Data.SqlClient");
            AppSettings.setConnectionString("db", "Data Source=b", "System.Data.SqlClient");
            Assert.Equal("Data Source=b", AppSettings.GetConnectionString("db"));
        }
    }
}
