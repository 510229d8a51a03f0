/*
 * Checks that IMLog holds written lines until Flush, then appends them to the named file in the
 * given folder. The test also checks that a file grown too large is moved to a .bak copy.
 */
using System.IO;
using Xunit;

namespace IMTalk.Tests.Log
{
    public class LogTests
    {
        [Fact]
        public void Lines_reach_the_file_on_flush_and_the_file_rolls_over()
        {
            string dir = Path.Combine(TestDb.NewFolder(), "logs");
            IMLog.Log.Init(dir, "imtalk.log", 200, 1024);
            IMLog.Log.Debug("first line");
            IMLog.Log.Error("second line");
            // Nothing has been written yet, so the file is absent.
            Assert.False(File.Exists(Path.Combine(dir, "imtalk.log")));
            IMLog.Log.Flush();
            string text = File.ReadAllText(Path.Combine(dir, "imtalk.log"));
            Assert.Contains(":first line\r\n", text);
            Assert.Contains(":second line\r\n", text);

            // This 300-character line pushes the file past the size Init allows. The next write
            // then leaves the old content in imtalk.log.bak.
            IMLog.Log.Info(new string('x', 300));
            IMLog.Log.Flush();
            IMLog.Log.Info("after roll");
            IMLog.Log.Flush();
            Assert.True(File.Exists(Path.Combine(dir, "imtalk.log.bak")));
            Assert.Contains("after roll", File.ReadAllText(Path.Combine(dir, "imtalk.log")));
            // Clears the logger's folder, name and limits after the test.
            IMLog.Log.Init(null, null, 0, 0);
        }
    }
}
