/*
 * Measures user idle time from the last-input tick count.
 */
using System.Runtime.InteropServices;

namespace wangka
{
    public static class IdleDetector
    {
        [StructLayout(LayoutKind.Sequential)]
        struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }

        [DllImport("user32.dll")]
        static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        /// <summary>
        /// Seconds since the last keyboard or mouse input.
        /// </summary>
        public static uint GetIdleTime()
        {
            var info = new LASTINPUTINFO { cbSize = (uint)Marshal.SizeOf<LASTINPUTINFO>() };
            GetLastInputInfo(ref info);
            // Unchecked uint subtraction stays correct across the tick counter's wrap; with now at
            // 5 and last input at 4294967291, the difference is 10 ms. If the call fails, dwTime
            // stays 0.
            return unchecked((uint)Environment.TickCount - info.dwTime) / 1000;
        }
    }
}
