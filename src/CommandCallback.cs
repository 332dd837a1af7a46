/*
 * Receives a command's progress stage and its result, such as a folder or URL.
 */
namespace QGMiniGameCore
{
    public delegate void CommandCallback(ProgressInfo progressInfo, string result);
}
