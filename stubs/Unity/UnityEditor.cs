// Stand-in for the Unity Editor's UnityEditor (the editor is the host and is not here): only the members
// that the plug-in and its example use. The host runs the [InitializeOnLoad] class constructors at load and
// invokes EditorApplication.update each editor frame; the progress bar is printed as a line.
namespace UnityEditor
{
    using System;

    [AttributeUsage(AttributeTargets.Class)]
    public class InitializeOnLoadAttribute : Attribute
    {
    }

    public static class EditorApplication
    {
        public delegate void CallbackFunction();

        public static CallbackFunction update;
    }

    public static class EditorUtility
    {
        // Whether a progress bar shows, for the host to read.
        public static bool progressBarShown;

        public static void DisplayProgressBar(string title, string info, float progress)
        {
            progressBarShown = true;
            Console.WriteLine($"[progress {progress:P0}] {title}: {info}");
        }

        public static void ClearProgressBar()
        {
            progressBarShown = false;
            Console.WriteLine("[progress cleared]");
        }
    }
}

namespace UnityEditor.Callbacks
{
}
