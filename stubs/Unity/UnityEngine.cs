// Stand-in for the Unity Editor's UnityEngine (the editor is the host and is not here): only the members
// that the plug-in and its example use. The plug-in knows the Windows and Mac editors only, so on a Unix
// machine this stand-in reports the Mac editor, and on Windows the Windows editor.
namespace UnityEngine
{
    using System;
    using System.Runtime.InteropServices;

    public enum RuntimePlatform
    {
        OSXEditor,
        WindowsEditor
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsEditor : RuntimePlatform.OSXEditor; }
        }
    }

    public static class SystemInfo
    {
        public static string operatingSystem
        {
            get { return OperatingSystem.IsWindows() ? RuntimeInformation.OSDescription : $"Mac OS X (stand-in on {RuntimeInformation.OSDescription})"; }
        }
    }

    // The editor's console: a line each.
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine($"Warning: {message}");
        }

        public static void LogError(object message)
        {
            Console.WriteLine($"Error: {message}");
        }
    }
}

namespace UnityEngine.Assertions
{
}

namespace UnityEngine.SceneManagement
{
}
