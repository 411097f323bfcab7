using System;
using System.Threading;
using Timer = System.Threading.Timer;

public class Debounce
{
    private Timer _timer;
    private int _delayMilliseconds;
    private Action _action;
    /// <summary>
    /// Counts the Invoke calls; a callback that a disposed timer had already queued sees a newer
    /// count and does nothing.
    /// </summary>
    private int _invokeCount;
    public Debounce(int delayMilliseconds)
    {
        _delayMilliseconds = delayMilliseconds;
    }
    public void Invoke(Action action, int delayMilliseconds = 0)
    {
        _action = action;
        // 重置计时器
        _timer?.Dispose();
        // Replacing the timer drops the pending call, so only the last Invoke fires; a delay of 0
        // or less uses the constructor's delay.
        _timer = new Timer(Callback,  ++_invokeCount, delayMilliseconds > 0? delayMilliseconds : _delayMilliseconds, Timeout.Infinite);
    }
    private void Callback(object? state)
    {
        // 执行实际命令
        if ((int)state == _invokeCount)
            _action?.Invoke();
    }
}
