namespace QGMiniGameCore
{
    using UnityEngine;
#if UNITY_EDITOR
    using UnityEditor;
#endif

    public class ProgressBarHelper
    {
        private string progressTitle = "开始构建";
        private string progressDesc = "构建...";
        private float progress = 0f;
        private float maxProgress = 100f;

        public void UpdataProgressBarInfo(bool isRunning)
        {
            if (isRunning)
            {
                ProgressBarUtil.UpdateProgress(progressTitle, progressDesc, progress / maxProgress);
            }
            else
            {
                ProgressBarUtil.ClearProgress();
            }
        }

        public void UpdateProgressBar(ProgressInfo progressInfo)
        {
            switch (progressInfo)
            {
                case ProgressInfo.start:
                    UpdateProgress(10, "构建...start");
                    UpdataProgressBarInfo(isRunning: true);
                    break;
                case ProgressInfo.prepare:
                    UpdateProgress(20, "构建...prepare");
                    UpdataProgressBarInfo(isRunning: true);
                    break;
                case ProgressInfo.install:
                    UpdateProgress(50, "构建...install");
                    UpdataProgressBarInfo(isRunning: true);
                    break;
                case ProgressInfo.build:
                    UpdateProgress(70, "构建...build");
                    UpdataProgressBarInfo(isRunning: true);
                    break;
                case ProgressInfo.RunBuildEnd:
                    UpdateProgress(100, "构建rpk...end");
                    UpdataProgressBarInfo(isRunning: false);
                    break;
                case ProgressInfo.server:
                    UpdateProgress(70, "构建...server");
                    UpdataProgressBarInfo(isRunning: true);
                    break;
                case ProgressInfo.RunServerEnd:
                    UpdateProgress(100, "运行...end");
                    UpdataProgressBarInfo(isRunning: false);
                    break;
            }
        }

        private void UpdateProgress(float progress, string progressDesc)
        {
            this.progress = progress;
            this.progressDesc = progressDesc;
        }

    }

}
