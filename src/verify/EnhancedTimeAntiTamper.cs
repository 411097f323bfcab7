/*
 * Detects a system clock that has been set back by keeping the last accepted run time in two
 * encrypted files. One file sits under the machine-wide application data folder and the other
 * under the current user's local application data folder. VerifyTime reads both through Crypter,
 * takes the later one as the last run, and passes only when the current time is strictly after it;
 * on a pass it writes the current time to both files. A missing or unreadable file counts as
 * DateTime.MinValue, so a first run passes. Clean deletes both files, so the next check starts
 * over.
 */
using System;
using System.IO;

namespace verify
{
    /// <summary>
    /// 增强版防时间篡改类
    /// 使用主备两份本地加密时间记录
    /// </summary>
    public class EnhancedTimeAntiTamper
    {
        /// <summary>
        /// 主时间文件路径
        /// </summary>
        public readonly string _mainTimeFile;

        /// <summary>
        /// 备份时间文件路径
        /// </summary>
        public readonly string _backupTimeFile;

        public EnhancedTimeAntiTamper()
        {
            _mainTimeFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "wk", "runtime.dat");
            _backupTimeFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "wk", "runtimebak.da");
        }

        /// <summary>
        /// 清理数据
        /// </summary>
        public void Clean()
        {
            if (File.Exists(_backupTimeFile))
            {
                File.Delete(_backupTimeFile);
            }

            if (File.Exists(_mainTimeFile))
            {
                File.Delete(_mainTimeFile);
            }
        }
        /// <summary>
        /// Set by each VerifyTime call to the later of the two stored times, or DateTime.MinValue
        /// when neither file can be read; it keeps that value even when the check fails.
        /// </summary>
        public DateTime lastRunTime { get; set; }
        /// <summary>
        /// 验证当前时间是否被篡改
        /// </summary>
        /// <returns>如果时间正常返回true，如果检测到时间篡改返回false</returns>
        public bool VerifyTime()
        {
            // 1. 直接运行当前程序的时候就获得当前时间,一定得在首位,因为这就是当前运行时间
            DateTime nowTime = DateTime.Now;

            // 读取并解密两个时间记录
            DateTime lastRunTime1 = ReadTimeFromFile(_mainTimeFile);
            DateTime lastRunTime2 = ReadTimeFromFile(_backupTimeFile);

            // 取两个记录中的最新时间作为最后运行时间
            lastRunTime = (lastRunTime1 > lastRunTime2) ? lastRunTime1 : lastRunTime2;

            // 检查当前时间是否小于等于上次运行时间（时间回退）
            if (nowTime <= lastRunTime)
            {
                // 时间被篡改，返回false
                return false;
            }

            // 时间验证通过，更新时间记录
            WriteTimeToFile(_mainTimeFile, nowTime);
            // Both records are rewritten only after the check passes, so a failed check leaves the
            // stored time as it was and later runs fail until the clock passes it again.
            WriteTimeToFile(_backupTimeFile, nowTime);

            return true;
        }

        /// <summary>
        /// 从文件中读取并解密时间
        /// </summary>
        /// <param name="filePath">时间文件路径</param>
        /// <returns>解密后的时间，如果读取失败返回最小时间</returns>
        private DateTime ReadTimeFromFile(string filePath)
        {
            if (!File.Exists(filePath))
                return DateTime.MinValue;

            try
            {
                // 读取加密内容
                string decrypted = Crypter.ReadAllText(filePath);
                // Times are stored to the second, so a run at 10:00:00.4 is saved as 10:00:00 and
                // a second run at 10:00:00.9 still passes; a null from Crypter on bad Base64 makes
                // Parse throw and lands in the catch below.
                return DateTime.Parse(decrypted);
            }
            catch
            {
                // 读取或解密失败时返回最小时间
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// 将时间加密并写入文件
        /// </summary>
        /// <param name="filePath">时间文件路径</param>
        /// <param name="time">要写入的时间</param>
        private void WriteTimeToFile(string filePath, DateTime time)
        {
            try
            {
                // 确保目录存在
                string directory = Path.GetDirectoryName(filePath);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // 格式化时间为字符串
                string timeStr = time.ToString("yyyy-MM-dd HH:mm:ss");

                // 加密并写入文件
                Crypter.WriteAllText(filePath, timeStr);
            }
            catch
            {
                // 写入失败时不做处理，避免影响程序正常运行
            }
        }
    }
}
