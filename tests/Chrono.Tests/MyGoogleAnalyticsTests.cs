/*
 * Checks that MyGoogleAnalytics.IsZenleliaComputer becomes true once zenlelia.txt exists in the
 * current directory, then removes that file.
 */
using System;
using System.IO;
using Xunit;

namespace Chrono.Tests
{
    public class MyGoogleAnalyticsTests
    {
        [Fact]
        public void MarkerFileInCurrentDirectoryOptsOutOfAnalytics()
        {
            var marker = Path.Combine(Environment.CurrentDirectory, "zenlelia.txt");
            // Fails here if a marker file already exists in the current directory.
            Assert.False(MyGoogleAnalytics.IsZenleliaComputer());

            File.WriteAllText(marker, "");
            try
            {
                Assert.True(MyGoogleAnalytics.IsZenleliaComputer());
            }
            finally
            {
                // Deleting in finally lets the next run's first assertion pass even when the true
                // check fails.
                File.Delete(marker);
            }
        }
    }
}
