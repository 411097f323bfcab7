/*
 * Runs the action only when no other call is inside it; overlapping calls are skipped, not queued,
 * and the flag resets even on exceptions.
 */
using System;
using System.Threading;

public class Throttler
{
    private int _isRunning = 0; // 使用int类型

    public void ExecuteIfNotRunning(Action action)
    {
        // 使用Interlocked确保线程安全
        if (Interlocked.CompareExchange(ref _isRunning, 1, 0) == 0)
        {
            try
            {
                action?.Invoke();
            }
            finally
            {
                Interlocked.Exchange(ref _isRunning, 0);
            }
        }
    }
}
