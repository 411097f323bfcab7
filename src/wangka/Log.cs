namespace wangka
{
    /// <summary>
    /// Console lines of the route jobs.
    /// </summary>
    public static class Log
    {
        public static void LogResult(string message) => Console.WriteLine(message);

        public static void LogError(string message) => Console.WriteLine(message);
    }
}
