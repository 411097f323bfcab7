using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sunny.UI;
using wangka;

/// <summary>
/// 节流通知器：按最小间隔依次显示通知
/// </summary>
public class ThrottledNotifier
{
    /// <summary>
    /// MinValue lets the first notice show at once. All fields are static, so the one-second
    /// spacing covers every caller in the process.
    /// </summary>
    private static DateTime _lastNotificationTime = DateTime.MinValue;
    private static readonly TimeSpan _minimumInterval = TimeSpan.FromSeconds(1);
    private static Queue<NotifierRequest> _notificationQueue = new Queue<NotifierRequest>();
    /// <summary>
    /// True while one call waits out the interval; the requests that come meanwhile wait in the
    /// queue for it, so that no two calls wake together.
    /// </summary>
    private static bool _isWaiting;

    /// <summary>
    /// 加入队列并显示通知
    /// </summary>
    /// <param name="message">消息</param>
    /// <param name="type">通知类型</param>
    /// <param name="title">标题</param>
    public static void ShowThrottled(string message, UINotifierType type = UINotifierType.INFO, string title = "提示")
    {
        var request = new NotifierRequest { Message = message, Type = type, Title = title };
        _notificationQueue.Enqueue(request);
        ProcessQueue();
    }

    /// <summary>
    /// 处理通知队列
    /// </summary>
    private static async void ProcessQueue()
    {
        // A call that is already waiting will take this request after its delay, so returning here
        // does not drop it.
        if (_notificationQueue.Count == 0 || _isWaiting)
        {
            return;
        }

        DateTime now = DateTime.Now;
        if (now - _lastNotificationTime < _minimumInterval)
        {
            _isWaiting = true;
            // Waits only the rest of the interval. If the last notice was 0.4 s ago, the delay is
            // 0.6 s.
            await Task.Delay(_minimumInterval - (now - _lastNotificationTime));
            _isWaiting = false;
        }

        if (_notificationQueue.Count > 0)
        {
            var request = _notificationQueue.Dequeue();
            try
            {
                UINotifier.Show(request.Message, request.Type, request.Title, false, 3000, Form.ActiveForm, null);
                // The time is set only after Show succeeds. If Show throws, the remaining requests
                // wait for the next ShowThrottled call.
                _lastNotificationTime = DateTime.Now;

                if (_notificationQueue.Count > 0)
                {
                    // The next call sees less than a second elapsed and waits the full interval,
                    // so queued notices appear one second apart.
                    ProcessQueue();
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.WriteErrorLog("显示通知失败: " + ex.Message);
            }
        }
    }

    /// <summary>
    /// 通知请求
    /// </summary>
    private class NotifierRequest
    {
        public string Message { get; set; }
        public UINotifierType Type { get; set; }
        public string Title { get; set; }
    }
}
