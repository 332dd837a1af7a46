/*
 * Stages that a build or server command reports through its callback.
 */
namespace QGMiniGameCore
{
    public enum ProgressInfo
    {
        start,
        prepare,
        install,
        build,
        RunBuildEnd,
        server,
        RunServerEnd
    }
}
