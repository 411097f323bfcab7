/*
 * Why use is blocked: not at all, or over a daily or total limit.
 */
namespace verify
{
    public enum BlockReason
    {
        None,
        DailyLimitExceeded,
        TotalLimitExceeded
    }
}
