/*
 * Checks the plug-in's load hooks without running qg. The [InitializeOnLoad] class constructor
 * creates the helper, ProgressBarUtil defers its work to the editor's update callback, and
 * QGCommand takes the URL out of a server log line.
 */
using System.Runtime.CompilerServices;
using UnityEditor;
using Xunit;

namespace QGMiniGameCore.Tests
{
    public class PluginTests
    {
        [Fact]
        public void LoadCreatesTheHelper()
        {
            Assert.True(typeof(QGSettingsHelperInterface).IsDefined(typeof(InitializeOnLoadAttribute), false));
            RuntimeHelpers.RunClassConstructor(typeof(QGSettingsHelperInterface).TypeHandle);
            Assert.IsType<QGSettingsHelper>(QGSettingsHelperInterface.helper);
        }

        [Fact]
        public void QueuedWorkRunsOnlyOnEditorUpdate()
        {
            ProgressBarUtil.Initialize();
            // A second Initialize must still leave exactly one OnEditorUpdate handler on the
            // update delegate.
            ProgressBarUtil.Initialize();
            Assert.Single(EditorApplication.update.GetInvocationList(), handler => handler.Method.Name == "OnEditorUpdate");
            // One cleared frame resets the progress bar state that earlier tests may have left
            // behind.
            ProgressBarUtil.ClearProgress();
            EditorApplication.update();

            bool ran = false;
            ProgressBarUtil.UpdateProgress("title", "info", 0.5f);
            // The inner action is queued while the outer one runs, yet both must finish within the
            // single update that follows.
            ProgressBarUtil.UpdateIU(() => ProgressBarUtil.UpdateIU(() => ran = true));
            Assert.False(EditorUtility.progressBarShown || ran);
            EditorApplication.update();
            Assert.True(EditorUtility.progressBarShown && ran);

            ProgressBarUtil.ClearProgress();
            // Clearing is deferred as well, so the bar stays shown until the next frame.
            Assert.True(EditorUtility.progressBarShown);
            EditorApplication.update();
            Assert.False(EditorUtility.progressBarShown);
        }

        [Fact]
        public void GetUrlFromLogTakesTheAddress()
        {
            QGCommand command = new QGCommand();
            Assert.Equal("http://127.0.0.1:8080", command.GetUrlFromLog("本地服务地址：http://127.0.0.1:8080"));
            Assert.Equal("", command.GetUrlFromLog("本地服务地址：127.0.0.1:8080"));
        }
    }
}
