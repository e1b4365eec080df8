using System.IO;
using Xunit;

namespace Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Settings_point_at_this_run()
        {
            Assert.True(File.Exists(System.Environment.GetEnvironmentVariable("INNERRANGE_PANEL_FILE")));
        }
    }
}
