// Does the editor's part and no more: loads the plug-in, calls one of its actions on a game folder as the
// editor's menu would, and invokes EditorApplication.update each frame until the progress bar is cleared.
namespace QGMiniGameExample
{
    using System;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using QGMiniGameCore;
    using UnityEditor;

    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2 || Array.IndexOf(new[] { "build", "release", "server" }, args[0]) < 0)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- build|release|server <game folder>");
                return 2;
            }
            foreach (Type type in typeof(QGSettingsHelperInterface).Assembly.GetTypes())
            {
                if (type.IsDefined(typeof(InitializeOnLoadAttribute), false))
                {
                    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                }
            }
            string gameDir = Path.GetFullPath(args[1]);
            if (args[0] == "build")
            {
                QGSettingsHelperInterface.helper.BuildRpk(gameDir);
            }
            else if (args[0] == "release")
            {
                QGSettingsHelperInterface.helper.BuildReleaseRpk(gameDir);
            }
            else
            {
                QGSettingsHelperInterface.helper.RunServer(gameDir);
            }
            do
            {
                Thread.Sleep(100);
                EditorApplication.update?.Invoke();
            }
            while (EditorUtility.progressBarShown);
            if (args[0] == "server")
            {
                Console.WriteLine("Press Enter to stop the server.");
                Console.ReadLine();
            }
            return 0;
        }
    }
}
