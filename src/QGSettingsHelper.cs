/*
 * Backs the editor's three actions. Each public method points one shared QGCommand at a game
 * folder with Init, passing a logging callback, and then starts a debug package, a release package
 * or a local server. Because the command is shared, every call initialises it again before
 * starting.
 */
namespace QGMiniGameCore
{
    public class QGSettingsHelper
    {
        private QGCommand qgCommand;

        public QGSettingsHelper()
        {
            qgCommand = new QGCommand();
        }

        public void BuildRpk(string gameDir)
        {
            qgCommand.Init(gameDir, BuildRpkCallback);
            // false asks for the debug package; the tests expect game.debug.rpk here, and
            // game.release.rpk for true.
            qgCommand.PackageRpk(false);
        }

        public void BuildReleaseRpk(string gameDir)
        {
            qgCommand.Init(gameDir, BuildRpkCallback);
            qgCommand.PackageRpk(true);
        }

        public void RunServer(string gameDir)
        {
            qgCommand.Init(gameDir, RunServerCallback);
            qgCommand.RunServer();
        }

        private void BuildRpkCallback(ProgressInfo progressInfo, string rpkDir)
        {
            // The stage is ignored and only the result is logged; the tests look for this exact
            // console text.
            QGLog.Log($"QGSettingsHelper rpk: {rpkDir}");
        }

        private void RunServerCallback(ProgressInfo progressInfo, string url)
        {
            QGLog.Log($"QGSettingsHelper server: {url}");
        }
    }
}
