namespace QGMiniGameCore
{
    using System;
    using UnityEngine;
#if UNITY_EDITOR
    using UnityEditor;
#endif
    using System.IO;
    using System.Text.RegularExpressions;
    using CommandLogPrint = CommandHelper.CommandLogPrint;
    public class QGCommand
    {
        private string workDir;
        private string rpkDir;
        private string commandLog = "";
        private bool hasBuildRpkEnd;

        private CommandCallback commandCallback;
        private CommandHelper commandHelper;
        private ProgressBarHelper progressBarHelper;

        public QGCommand()
        {
            commandHelper = new CommandHelper();
            progressBarHelper = new ProgressBarHelper();
        }

        public void Init(string buildSrc, CommandCallback commandCallback)
        {
            workDir = commandHelper.FormatPath(buildSrc);
            rpkDir = commandHelper.FormatPath(buildSrc + "/dist");
            this.commandCallback = commandCallback;
            ProgressBarUtil.Initialize(); // 确保在Init时初始化
            QGLog.Log($"QGCommand workDir {workDir}");
        }

        private void PackageRpkCallback(int level, string log)
        {
            if (level == 2 && !string.IsNullOrEmpty(log) && !log.Contains("DEP_WEBPACK_COMPILATION_ASSETS") && !log.Contains("BREAKING CHANGE") && !log.Contains("Do changes to assets earlier") && !log.Contains("Compilation.PROCESS_ASSETS_STAGE_*") && !log.Contains("--trace-deprecation") && !log.Contains("DEP_WEBPACK_MODULE_ID") && !log.Contains("DeprecationWarning"))
            {
                QGLog.LogError($">>>{log}");
                if (!commandLog.Contains(">>ERROR>>"))
                {
                    QGLog.LogError("检查下全局依赖qg是否安装？可以运行 `npm i -g @quick-game/cli` 安装下最新的联盟脚手架~");
                }
                commandLog += $">>ERROR>> {log}\n";
                return;
            }



            if (!string.IsNullOrEmpty(log))
            {
                commandLog += $">>LOG>> {log}\n";
                if (log.Contains("qg build"))
                {
                    progressBarHelper.UpdateProgressBar(ProgressInfo.build);
                }
                else if (log.Contains($"{rpkDir} ") || log.Contains(CommandHelper.CommandEndSuccessedTag))
                {
                    if (!hasBuildRpkEnd)
                    {
                        if (Directory.Exists(rpkDir))
                        {
                            commandLog = $"打包结束：{log}\n\n" + commandLog;
                            QGLog.Log(commandLog);
                            QGLog.LogWarning("PackageRpkCallback>" + rpkDir);
                            hasBuildRpkEnd = true;
                            if (commandCallback != null)
                            {
                                commandCallback(ProgressInfo.RunBuildEnd, rpkDir);
                            }
                            progressBarHelper.UpdateProgressBar(ProgressInfo.RunBuildEnd);
                        }
                        else
                        {
                            QGLog.Log(commandLog);
                            QGLog.LogError(">>>打包失败，rpk未成功生成");
                            hasBuildRpkEnd = true;
                            progressBarHelper.UpdateProgressBar(ProgressInfo.RunBuildEnd);
                        }

                    }
                }
                else if (log.Contains(CommandHelper.CommandEndFailedTag) && !hasBuildRpkEnd)
                {
                    commandLog = $"打包结束：{log}\n\n" + commandLog;
                    QGLog.LogError($">>>{commandLog}");
                    hasBuildRpkEnd = true;
                    progressBarHelper.UpdateProgressBar(ProgressInfo.RunBuildEnd);
                }

            }
        }


        public async void PackageRpk(bool isReleaseSign)
        {
            
            progressBarHelper.UpdateProgressBar(ProgressInfo.start);
            
            progressBarHelper.UpdateProgressBar(ProgressInfo.prepare);
            try
            {
                commandLog = "";
                hasBuildRpkEnd = false;
                
                progressBarHelper.UpdateProgressBar(ProgressInfo.install);
                await commandHelper.RunCmdAsync(isReleaseSign ? "qg release" : "qg build", workDir, PackageRpkCallback);
                
            }
            catch (Exception ex)
            {
                QGLog.LogError($"Error: {ex.Message}");
                progressBarHelper.UpdateProgressBar(ProgressInfo.RunBuildEnd);
            }
            
        }


        private void RunServerCallback(int level, string log)
        {
            if (level == 2 && !string.IsNullOrEmpty(log) && !log.Contains("DEP_WEBPACK_COMPILATION_ASSETS") && !log.Contains("BREAKING CHANGE") && !log.Contains("Do changes to assets earlier") && !log.Contains("Compilation.PROCESS_ASSETS_STAGE_*") && !log.Contains("--trace-deprecation") && !log.Contains("DEP_WEBPACK_MODULE_ID") && !log.Contains("DeprecationWarning"))
            {
                QGLog.LogError($">>>{log}");
                if (!commandLog.Contains(">>ERROR>>"))
                {
                    QGLog.LogError("检查下全局依赖qg是否安装？可以运行 `npm i -g @quick-game/cli` 安装下最新的联盟脚手架~");
                }
                commandLog += $">>ERROR>> {log}\n";
                return;
            }
            

            if (!string.IsNullOrEmpty(log))
            {
                if (log.Contains("qg server"))
                {
                    progressBarHelper.UpdateProgressBar(ProgressInfo.server);

                }
                else if (log.Contains(CommandHelper.CommandEndSuccessedTag)) {
                    progressBarHelper.UpdateProgressBar(ProgressInfo.RunServerEnd);
                }
                else if (log.Contains(CommandHelper.CommandEndFailedTag))
                {
                    progressBarHelper.UpdateProgressBar(ProgressInfo.RunServerEnd);

                }
                else if (log.Contains("地址"))
                {
                    string url = GetUrlFromLog(log);
                    if (!string.IsNullOrEmpty(url))
                    {
                        commandLog = "";
                        QGLog.Log($"QGCommand update qrUrl {url}");
                        if (commandCallback != null)
                        {
                            commandCallback(ProgressInfo.RunServerEnd, url);
                        }
                        progressBarHelper.UpdateProgressBar(ProgressInfo.RunServerEnd);

                    }
                }
            }
        }

        public void RunServer()
        {
            progressBarHelper.UpdateProgressBar(ProgressInfo.start);
            
            try
            {
                // Wait(0) throws only if the command could not start: a server that the next RunServer kills ends its task in an error that is no failure.
                commandHelper.RunCmdAsync("qg server", workDir, RunServerCallback, true).Wait(0);
            }
            catch (Exception ex)
            {
                QGLog.LogError($"Error: {ex.Message}");
                
                progressBarHelper.UpdateProgressBar(ProgressInfo.RunServerEnd);
            }
        }


        public string GetUrlFromLog(string str)
        {
            string resUrl = "";
            if (string.IsNullOrEmpty(str)) return resUrl;
            if (str.Contains("http://"))
            {
                Regex regex = new Regex(@"(https?:\/\/)?((?:\d{1,3}\.){3}\d{1,3})(:\d{1,5})([\/\w\.-]*)*\/?", RegexOptions.IgnoreCase);
                Match match = regex.Match(str);
                if (match.Success)
                {
                    // 获取匹配的IP地址
                    resUrl = match.Value;
                }
            }
            return resUrl;
        }
    }
}
