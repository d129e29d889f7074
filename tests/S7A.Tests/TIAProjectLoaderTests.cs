/*
 * Runs TIAProjectLoader's non-public static Main in the test process through reflection and checks
 * its exit code and the lines it appends to the CErrorLogger log file. Each test first calls Main
 * without arguments, which sets the log path, and records the file's length. It then reads only
 * what was written after that offset, so older log lines cannot satisfy the asserts.
 */
using System;
using System.IO;
using System.Reflection;
using ICSErrorLogger;
using Xunit;

namespace S7A.Tests
{
    /// <summary>
    /// TIAProjectLoader's Main, with the AGLink stand-in that is never activated.
    /// </summary>
    public class TIAProjectLoaderTests
    {
        private static int RunMain(params string[] args)
        {
            // The argument array is wrapped in an object array so that Invoke passes it as Main's
            // single string[] parameter. The int result is then unboxed as the exit code.
            MethodInfo main = Assembly.Load("TIAProjectLoader").GetType("TIAProjectLoader.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            return (int)main.Invoke(null, new object[] { args });
        }

        private static string LogTail(long from)
        {
            // FileShare.ReadWrite lets this reader open the file even while the logger still holds
            // it open for writing.
            using (FileStream fs = new FileStream(CErrorLogger.LogFilePathAndName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                fs.Seek(from, SeekOrigin.Begin);
                return new StreamReader(fs).ReadToEnd();
            }
        }

        private static long LogLength()
        {
            RunMain();   // sets the log path
            return new FileInfo(CErrorLogger.LogFilePathAndName).Length;
        }

        [Fact]
        public void TooFewArgumentsGiveExitCode2()
        {
            long start = LogLength();
            // Two arguments are too few, which gives exit code 2 and a log line that quotes the
            // count.
            Assert.Equal(2, RunMain("Channel1", "project.ap17"));
            Assert.Contains("too less (2) arguments", LogTail(start));
        }

        [Fact]
        public void NotActivatedAGLinkFailsTheLoadWithItsCode()
        {
            long start = LogLength();
            string project = Path.GetTempFileName();
            int exit = RunMain("Channel1", project, Path.Combine(Path.GetTempPath(), "symbols.agl"), "DB*");
            Assert.True(exit < 0);
            string log = LogTail(start);
            // The format :x writes the negative exit code as two's-complement hex. For example, -1
            // would appear as ffffffff.
            Assert.Contains($"Open project file failed! AGL RTC={exit:x}", log);
            Assert.Contains("A3 = AGL filter string = DB*", log);
        }
    }
}
