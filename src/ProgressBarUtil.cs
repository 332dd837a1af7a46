/*
 * Queues editor progress-bar and other UI calls from any thread and runs them later on the editor
 * main thread. Callers only enqueue; nothing runs until Initialize hooks the drain into
 * EditorApplication.update, which empties the queue under the same lock on each editor update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEditor;


namespace QGMiniGameCore
{
public static class ProgressBarUtil
{
    private static Queue<Action> actionQueue = new Queue<Action>();
    private static bool isInitialized = false;

    // 必须通过此方法初始化
    public static void Initialize() {
        // The flag makes repeated calls subscribe the drain only once.
        if (!isInitialized) {
            EditorApplication.update += OnEditorUpdate;
            isInitialized = true;
        }
    }

    // 后台线程调用此接口
    public static void UpdateProgress(string title, string info, float progress) {
        QueueMainThreadAction(() => {
            EditorUtility.DisplayProgressBar(title, info, progress);
        });
    }

    // 清理进度条
    public static void ClearProgress() {
        QueueMainThreadAction(() => {
            EditorUtility.ClearProgressBar();
        });
    }

    public static void UpdateIU(Action action) {
        QueueMainThreadAction(action);

    }


    // 核心：线程安全的消息队列
    public static void QueueMainThreadAction(Action action) {
        lock (actionQueue) {
            actionQueue.Enqueue(action);
        }
    }

    // 在编辑器主线程执行队列任务
    private static void OnEditorUpdate() {
        lock (actionQueue) {
            while (actionQueue.Count > 0) {
                // Actions run inside the lock, so enqueues from other threads wait until the whole
                // drain finishes.
                actionQueue.Dequeue().Invoke();
            }
        }
    }
}
}
