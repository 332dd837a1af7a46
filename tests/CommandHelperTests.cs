/*
 * Checks CommandHelper's shell runner and qg lookup: the asynchronous call runs a command once,
 * the synchronous call returns standard output and error, copes with large output and keeps its
 * timeout, and GetQGBinDir finds qg through PATH.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace QGMiniGameCore.Tests
{
    public class CommandHelperTests
    {
        [Fact]
        public async Task RunCmdAsyncRunsTheCommandOnce()
        {
            string runs = Path.GetTempFileName();
            await new CommandHelper().RunCmdAsync($"echo run >> {runs}");
            // Waits after the await so that a second, late run would have time to append a line
            // before the count.
            Thread.Sleep(500);
            Assert.Single(File.ReadAllLines(runs));
        }

        [Fact]
        public void RunCmdReturnsOutputAndErrors()
        {
            Assert.Equal(new[] { "out\n", "err\n" }, new CommandHelper().RunCmd("echo out; echo err 1>&2"));

            // Output beyond the pipe's buffer does not stall the command, and the timeout holds.
            Stopwatch watch = Stopwatch.StartNew();
            Assert.Equal(100000, new CommandHelper().RunCmd("head -c 100000 /dev/zero | tr '\\0' x", "", 20)[0].Length);
            // With a one-second timeout the killed command yields two empty strings, even though
            // it printed before sleeping.
            Assert.Equal(new[] { "", "" }, new CommandHelper().RunCmd("echo started; sleep 20", "", 1));
            Assert.InRange(watch.Elapsed.TotalSeconds, 0, 10);
        }

        [Fact]
        public void GetQGBinDirFindsQGOnPath()
        {
            Editor.UseQG(Editor.QGStub);
            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            // The returned path may spell the home folder as $HOME, so that part is expanded
            // before comparing.
            Assert.Equal(Editor.QGStub, CommandHelper.GetQGBinDir().Replace("$HOME", home));
        }
    }
}
