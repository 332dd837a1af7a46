using System;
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
            Thread.Sleep(500);
            Assert.Single(File.ReadAllLines(runs));
        }

        [Fact]
        public void RunCmdReturnsOutputAndErrors()
        {
            Assert.Equal(new[] { "out\n", "err\n" }, new CommandHelper().RunCmd("echo out; echo err 1>&2"));
        }

        [Fact]
        public void GetQGBinDirFindsQGOnPath()
        {
            Editor.UseQG(Editor.QGStub);
            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            Assert.Equal(Editor.QGStub, CommandHelper.GetQGBinDir().Replace("$HOME", home));
        }
    }
}
