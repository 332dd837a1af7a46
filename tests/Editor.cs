using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEditor;
using Xunit;

// The tests share the editor's static state: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QGMiniGameCore.Tests
{
    // Does the editor's part for the tests: PATH, the update loop, the console.
    public static class Editor
    {
        private static readonly string BasePath = Environment.GetEnvironmentVariable("PATH");

        public static readonly string QGStub = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/qg"));

        // Puts dir (null: none) first on PATH, where the plug-in looks for qg.
        public static void UseQG(string dir)
        {
            Environment.SetEnvironmentVariable("PATH", dir == null ? BasePath : dir + ":" + BasePath);
        }

        // Puts a qg that runs script first on PATH.
        public static void UseFakeQG(string script)
        {
            string bin = GameFolder();
            File.WriteAllText(Path.Combine(bin, "qg"), script);
            File.SetUnixFileMode(Path.Combine(bin, "qg"), UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            UseQG(bin);
        }

        public static string GameFolder(params string[] files)
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "game");
            Directory.CreateDirectory(dir);
            foreach (string file in files)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, file)));
                File.WriteAllText(Path.Combine(dir, file), file);
            }
            return dir;
        }

        // Runs action, then the editor's update each frame until the console shows until; returns the console.
        public static string Run(Action action, string until)
        {
            StringWriter console = new StringWriter();
            TextWriter output = TextWriter.Synchronized(console), saved = Console.Out;
            Console.SetOut(output);
            try
            {
                action();
                for (int frame = 0; frame < 600 && !Read(output, console).Contains(until); frame++)
                {
                    Thread.Sleep(50);
                    EditorApplication.update?.Invoke();
                }
                return Read(output, console);
            }
            finally
            {
                Console.SetOut(saved);
            }
        }

        public static string ServerUrl(string console)
        {
            return Regex.Match(console, @"QGSettingsHelper server: (\S+)").Groups[1].Value;
        }

        private static string Read(TextWriter output, StringWriter console)
        {
            lock (output)
            {
                return console.ToString();
            }
        }
    }
}
