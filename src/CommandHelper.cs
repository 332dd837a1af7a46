namespace QGMiniGameCore
{
    using System;
    using System.Diagnostics;
    using UnityEngine;
#if UNITY_EDITOR
    using UnityEditor;
#endif
    using System.Threading.Tasks;
    using System.Text;
    using System.IO;
    using System.Net;
    public class CommandHelper
    {
        public static string CommandEndSuccessedTag = "command-end completed successfully";

        public static string CommandEndFailedTag = "command-end failed with exit code";

        public delegate void CommandLogPrint(int level, string log);

        private Process sProcess;

        public string FormatPath(string path)
        {
            path = path.Replace("/", "\\");
            if (Application.platform == RuntimePlatform.OSXEditor)
            {
                path = path.Replace("\\", "/");
            }
            return path;
        }
        public async Task RunCmdAsync(string args, string workingDir = "", CommandLogPrint logPrint = null, bool isKill = false)
        {
            if (isKill)
            {
                try
                {
                    if (sProcess != null)
                    {
                        QGLog.Log("sProcess  kill");
                        sProcess.Kill(true);
                        sProcess.Close();
                    }
                }
                catch(Exception ex)
                {
                    QGLog.LogError($"RunCmdAsync: {ex.Message}");
                }
                
            }
            using (Process process = CreateCmdProcess(args, workingDir))
            {
                if (isKill)
                {
                    sProcess = process;
                }
                process.OutputDataReceived += delegate(object sender, DataReceivedEventArgs e)
                {
                    if (!string.IsNullOrEmpty(e.Data) && logPrint != null)
                    {
                        lock (logPrint) { logPrint(0, e.Data); }
                    }
                };
                process.ErrorDataReceived += delegate(object sender, DataReceivedEventArgs e)
                {
                    if (!string.IsNullOrEmpty(e.Data) && logPrint != null)
                    {
                        lock (logPrint) { logPrint(2, e.Data); }
                    }
                };
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                try
                {
                    using (StreamWriter standardInput = process.StandardInput)
                    {
                        if (standardInput.BaseStream.CanWrite)
                        {
                            standardInput.WriteLine("y");
                        }
                    }
                }
                catch (IOException)
                {
                    // The command ended before it read its input (its pipe is broken); its exit is still reported below.
                }
                await Task.Run(delegate
                {
                    process.WaitForExit();
                });
                if (logPrint != null)
                {
                    if (process.ExitCode == 0)
                    {
                        logPrint(0, CommandEndSuccessedTag);
                    }
                    else
                    {
                        logPrint(0, string.Format("{0}, {1}", CommandEndFailedTag, process.ExitCode));
                    }
                }
            }
        }

        public string[] RunCmd(string args, string workingDir = "", int timeout = 60)
        {
            string[] result = new string[2];
            using (Process process = CreateCmdProcess(args, workingDir))
            {
                // Both pipes are read while the command runs, so a full pipe cannot stall it.
                Task<string> output = process.StandardOutput.ReadToEndAsync();
                Task<string> error = process.StandardError.ReadToEndAsync();
                for(int i = 0; i < timeout; i++)
                {
                    if (process.HasExited)
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(1000);
                }
                bool hasExited = process.HasExited;
                result[0] = hasExited ? output.Result : "";
                result[1] = hasExited ? error.Result : "";
                if (!process.HasExited)
                {
                    process.CloseMainWindow();
                    process.Close();
                }
            }
            return result;
        }

        public static  string GetQGPath()
        {
            string shell = System.Environment.GetEnvironmentVariable("SHELL") ?? "/bin/bash";
            string sourceCmd = shell.Contains("zsh") 
                ? "source ~/.zshrc ~/.zprofile 2>/dev/null"
                : "source ~/.bash_profile ~/.bashrc 2>/dev/null";

            var psi = new ProcessStartInfo
            {
                FileName = shell,
                Arguments = $"-c \"{sourceCmd}; which qg\"",
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };
            try
            {
                using (Process process = Process.Start(psi))
                {

                    if (process == null) return string.Empty;
                    string path = process.StandardOutput.ReadLine()?.Trim() ?? string.Empty;
                    process.WaitForExit();

                    return path;
                }
                
            }
            catch
            {
                return string.Empty;
            }

        }

        public static string FindQGInCommonPaths()
        {
            string[] paths = { 
                "/usr/local/bin/qg", 
                "/opt/homebrew/bin/qg",
                "/usr/bin/qg",
                "/opt/local/bin/qg"
            };

            foreach (var path in paths)
            {
                if (File.Exists(path))
                    return path;
            }

            return string.Empty;
        }

        public static  string GetQGBinDir()
        {
            string qgPath = GetQGPath();
            if (string.IsNullOrEmpty(qgPath))
            {
                qgPath = FindQGInCommonPaths();
            }
            if (string.IsNullOrEmpty(qgPath))
                return string.Empty;
            string resPath = Path.GetDirectoryName(qgPath);
            
            string homePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
            
            if (resPath != null && resPath.StartsWith(homePath))
            {
                resPath = resPath.Replace(homePath, "$HOME");
            }
            return resPath;
        }


        public static Process CreateCmdProcess(string args, string workingDir = "")
        {
            Encoding encoding = Encoding.UTF8;
            ProcessStartInfo startInfo = new ProcessStartInfo();
            if (IsInMacOS)
            {
                string qgBinDir = GetQGBinDir();
                startInfo.FileName = System.Environment.GetEnvironmentVariable("SHELL") ?? "/bin/bash";
                startInfo.Arguments = $"-c \"export PATH={qgBinDir}:$PATH; {args}\"";
                
            }
            else
            {
                startInfo.FileName = "cmd.exe";
                startInfo.Arguments = "/c \"" + args + "\"";
            }
            QGLog.Log($"CreateCmdProcess: {startInfo.Arguments}");
            startInfo.CreateNoWindow = true;
            startInfo.UseShellExecute = false;
            startInfo.Verb = "runas";
            startInfo.RedirectStandardError = true;
            startInfo.RedirectStandardInput = true;
            startInfo.RedirectStandardOutput = true;
            startInfo.StandardErrorEncoding = encoding;
            startInfo.StandardOutputEncoding = encoding;
            if (!string.IsNullOrEmpty(workingDir))
            {
                startInfo.WorkingDirectory = workingDir;
            }
            return Process.Start(startInfo);
        }

        public static bool IsInMacOS
        {
            get
            {
                return SystemInfo.operatingSystem.IndexOf("Mac OS") != -1;
            }
        }

        public static bool IsHttpUrlReachableSync(string url, int timeoutSeconds = 5)
        {
            try
            {
                // 创建HTTP请求
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "HEAD"; // 使用HEAD方法减少流量消耗
                request.Timeout = timeoutSeconds * 1000;
                request.AllowAutoRedirect = false;
                
                // 获取响应
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    // 检查HTTP状态码
                    return response.StatusCode >= HttpStatusCode.OK && 
                        response.StatusCode < HttpStatusCode.BadRequest;
                }
            }
            catch
            {
                // 任何异常都视为不可达
                return false;
            }
        }
    }
}
