/*
 * Drives the helper end to end with a qg found on PATH, either the one in Editor.QGStub or a
 * script written by UseFakeQG. Each test runs an action, then editor frames until a marker line
 * appears, and checks the captured console. It checks the callback's line, the stage order, the
 * packed or served files, and that failures log errors without calling back.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace QGMiniGameCore.Tests
{
    public class QGCommandTests
    {
        /// <summary>
        /// The helper created at load; every test here shares it, and with it its single QGCommand.
        /// </summary>
        private static readonly QGSettingsHelper Helper = QGSettingsHelperInterface.helper;

        [Theory]
        [InlineData(false, "game.debug.rpk")]
        [InlineData(true, "game.release.rpk")]
        public void BuildPacksTheFolderIntoDist(bool release, string rpk)
        {
            Editor.UseQG(Editor.QGStub);
            string game = Editor.GameFolder("index.html", "js/main.js");
            string console = Editor.Run(() =>
            {
                if (release) Helper.BuildReleaseRpk(game); else Helper.BuildRpk(game);
            }, "[progress cleared]");

            // On success the callback receives the game folder's dist subfolder as the rpk
            // location.
            Assert.Contains($"QGSettingsHelper rpk: {game}/dist", console);
            // The stages come in this order, and the bar is cleared exactly once, after build.
            Assert.Equal(new[] { "...start", "...prepare", "...install", "...build", "progress cleared" },
                Regex.Matches(console, @"\.\.\.\w+|progress cleared").Select(match => match.Value));
            using (ZipArchive archive = ZipFile.OpenRead(Path.Combine(game, "dist", rpk)))
            {
                // Entries are exactly the game files, named relative to the folder with forward
                // slashes, and their content survives.
                Assert.Equal(new[] { "index.html", "js/main.js" }, archive.Entries.Select(entry => entry.FullName).OrderBy(name => name));
                Assert.Equal("js/main.js", new StreamReader(archive.GetEntry("js/main.js").Open()).ReadToEnd());
            }
        }

        [Fact]
        public async Task ServerServesTheFolder()
        {
            Editor.UseQG(Editor.QGStub);
            string game = Editor.GameFolder("index.html");
            string url = Editor.ServerUrl(Editor.Run(() => Helper.RunServer(game), "server: http"));

            Assert.Matches(@"^http://127\.0\.0\.1:\d+$", url);
            Assert.True(CommandHelper.IsHttpUrlReachableSync(url));
            // GameFolder writes each file's own name as its content, so this shows the server
            // reads from the game folder.
            Assert.Equal("index.html", await new HttpClient().GetStringAsync(url + "/index.html"));

            // A missing folder ends the run with an error, the bar cleared and no callback.
            string console = Editor.Run(() => Helper.RunServer(game + "/missing"), "[progress cleared]");
            Assert.Contains("Error: Error: ", console);
            Assert.DoesNotContain("QGSettingsHelper server", console);
        }

        [Fact]
        public void FailuresAreReportedWithoutCallback()
        {
            Editor.UseQG(Editor.QGStub);
            string console = Editor.Run(() => Helper.BuildRpk(Editor.GameFolder()), "[progress cleared]");
            Assert.Contains("Error: >>>打包结束：command-end failed with exit code, 1", console);
            // qg's own error output is relayed after the >>ERROR>> marker.
            Assert.Contains(">>ERROR>> qg: nothing to pack", console);
            Assert.DoesNotContain("QGSettingsHelper rpk", console);

            console = Editor.Run(() => Helper.BuildRpk(Editor.GameFolder() + "/missing"), "[progress cleared]");
            Assert.Contains("Error: Error: ", console);
            Assert.Contains("[progress cleared]", console);

            // With qg off PATH, the shell's not-found error is logged along with an install hint.
            Editor.UseQG(null);
            console = Editor.Run(() => Helper.BuildRpk(Editor.GameFolder("index.html")), "[progress cleared]");
            Assert.Matches("Error: >>>.*qg: .*not found", console);
            Assert.Contains("Error: 检查下全局依赖qg是否安装？可以运行 `npm i -g @quick-game/cli`", console);
            Assert.DoesNotContain("QGSettingsHelper rpk", console);
        }

        [Fact]
        public void WebpackDeprecationIsNotReportedAndNoDistIsAFailure()
        {
            // This qg writes a webpack deprecation warning to stderr and exits normally without
            // creating dist.
            Editor.UseFakeQG("#!/bin/sh\necho '(node:1) [DEP_WEBPACK_COMPILATION_ASSETS] DeprecationWarning: Compilation.assets will be frozen' >&2\necho qg build\n");
            string console = Editor.Run(() => Helper.BuildRpk(Editor.GameFolder("index.html")), "[progress cleared]");

            // The warning is filtered out, and a clean exit without an rpk still counts as one
            // failure.
            Assert.Equal(new[] { "Error: >>>打包失败，rpk未成功生成" }, Regex.Matches(console, "^Error: .*$", RegexOptions.Multiline).Select(match => match.Value));
        }

        [Fact]
        public void SecondRunServerKillsTheFirst()
        {
            // A qg whose server runs in a child process: the kill takes the child too.
            Editor.UseFakeQG("#!/bin/sh\n(sleep 2; touch outlived) &\necho '地址：http://127.0.0.1:1'\nwait\n");
            string firstGame = Editor.GameFolder();
            Editor.Run(() => Helper.RunServer(firstGame), "server: http");
            Editor.Run(() => Helper.RunServer(Editor.GameFolder()), "server: http");
            Thread.Sleep(3000);
            // Waiting past the subshell's two-second sleep means outlived would exist had it
            // survived.
            Assert.False(File.Exists(Path.Combine(firstGame, "outlived")));

            Editor.UseQG(Editor.QGStub);
            string game = Editor.GameFolder("index.html");
            string first = Editor.ServerUrl(Editor.Run(() => Helper.RunServer(game), "server: http"));
            string second = Editor.ServerUrl(Editor.Run(() => Helper.RunServer(game), "server: http"));

            Assert.StartsWith("http://", first);
            Assert.True(CommandHelper.IsHttpUrlReachableSync(second));
            // Shutdown can lag, so this polls up to 30 times, 100 ms apart, until the first URL
            // stops answering.
            for (int i = 0; i < 30 && CommandHelper.IsHttpUrlReachableSync(first, 1); i++)
            {
                Thread.Sleep(100);
            }
            Assert.False(CommandHelper.IsHttpUrlReachableSync(first, 1));
        }
    }
}
