/*
 * Limits how often features may run after a trial ends, combining license state with a usage log
 * kept per day and per feature. LicenseChecker builds one InitClass and turns its cached result
 * into a LicenseStatus. DailyUsageCounter loads the log from an encrypted JSON file and decides
 * each request: unlimited during the trial, otherwise a cap on all uses since expiry, then a daily
 * cap per feature. It records allowed uses and saves the log. AdvancedFeatureManager and
 * FeatureGuard put that check in front of an action, and the dashboard and history methods only
 * read the log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Windows.Forms;

namespace verify
{
    /// <summary>
    /// 授权检查器 - 基于你现有的授权系统
    /// </summary>
    public class LicenseChecker
    {
        private readonly InitClass _initClass;

        public LicenseChecker(string secret = "")
        {
            // Builds a full InitClass, so each LicenseChecker runs its own license verification
            // once, here; a non-empty secret also replaces the shared one.
            _initClass = new InitClass(secret);
        }

        /// <summary>
        /// 检查授权状态
        /// </summary>
        /// <returns>授权状态信息</returns>
        public LicenseStatus CheckLicense()
        {
            // Reads the result stored at construction, so a license that changes afterwards is not
            // seen by this checker.
            var result = _initClass.checkResult;
            // Expiry is empty when the verifier gave none, and then it maps to null; the trial
            // test parses the text again only once Type is Trial and IsValid is true, because &&
            // stops at the first false.
            return new LicenseStatus
            {
                IsValid = result.IsValid,
                Expiry = !string.IsNullOrEmpty(result.Expiry) ? DateTime.Parse(result.Expiry) : (DateTime?)null,
                Type = result.Type,
                IsInTrialPeriod = result.Type == LicenseType.Trial && result.IsValid &&
                                 DateTime.Now < DateTime.Parse(result.Expiry)
            };
        }
    }

    /// <summary>
    /// 授权状态信息
    /// </summary>
    public class LicenseStatus
    {
        public bool IsValid { get; set; }
        public DateTime? Expiry { get; set; }
        public LicenseType Type { get; set; }
        /// <summary>
        /// True only for a valid Trial license whose expiry is still ahead of the current time.
        /// </summary>
        public bool IsInTrialPeriod { get; set; }
    }

    /// <summary>
    /// 每日使用次数计数器
    /// </summary>
    public class DailyUsageCounter
    {
        private readonly string _dailyUsageFile;
        private readonly LicenseChecker _licenseChecker;
        private readonly int _dailyLimit; // 每日上限（比如5次）
        private readonly int _totalLimitAfterTrial; // 试用期后总次数限制（比如10次）

        public DailyUsageCounter(
            LicenseChecker licenseChecker,
            int dailyLimit = 5,
            int totalLimitAfterTrial = 10)
        {
            _licenseChecker = licenseChecker;
            _dailyLimit = dailyLimit;
            _totalLimitAfterTrial = totalLimitAfterTrial;
            // Every DailyUsageCounter uses this same path, so counters built with different limits
            // share one log and one total.
            _dailyUsageFile = System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "wk",
                "daily_usage.dat");
        }

        /// <summary>
        /// 获取每日使用详情
        /// </summary>
        /// <returns>每日使用详情</returns>
        public DailyUsageInfo GetDailyUsageInfo()
        {
            // A missing file, a null from Decode, a decryption error or bad JSON all give a new
            // empty log, so the counts start again from zero.
            try
            {
                if (System.IO.File.Exists(_dailyUsageFile))
                {
                    string encryptedContent = System.IO.File.ReadAllText(_dailyUsageFile);
                    string json = Crypter.Decode(encryptedContent);
                    if (!string.IsNullOrEmpty(json))
                    {
                        return JsonSerializer.Deserialize<DailyUsageInfo>(json);
                    }
                }
            }
            catch
            {
                // 读取失败返回默认值
            }
            return new DailyUsageInfo();
        }

        /// <summary>
        /// 保存每日使用详情
        /// </summary>
        /// <param name="info">每日使用详情</param>
        private void SaveDailyUsageInfo(DailyUsageInfo info)
        {
            try
            {
                string directory = System.IO.Path.GetDirectoryName(_dailyUsageFile);
                if (!System.IO.Directory.Exists(directory))
                {
                    System.IO.Directory.CreateDirectory(directory);
                }

                // 清理30天前的记录
                info.CleanOldRecords(30);

                // At this point the caller's object has already lost every record dated before
                // today minus 30 days: one 31 days back is gone and one exactly 30 back stays, so
                // older uses stop counting toward the after-expiry total.
                string json = JsonSerializer.Serialize(info);
                // Write errors are swallowed, so CanUseFeature still allows the use even when it
                // could not be saved.
                Crypter.WriteAllText(_dailyUsageFile, json);
            }
            catch
            {
                // 保存失败不影响主流程
            }
        }

        /// <summary>
        /// 检查功能是否可以使用
        /// </summary>
        /// <param name="featureId">功能ID</param>
        /// <returns>功能是否可以使用</returns>
        public UsageCheckResult CanUseFeature(string featureId = "default")
        {
            // 检查授权状态
            var license = _licenseChecker.CheckLicense();
            // The order is fixed: trial first, then the total cap, then the daily cap, and only an
            // allowed call records a use; a blocked call leaves the log untouched.
            var usageInfo = GetDailyUsageInfo();
            DateTime today = DateTime.Now.Date;
            DateTime now = DateTime.Now;
            // 1. 先检查授权状态
            if (license.IsInTrialPeriod)
            {
                // 试用期内：无限制，直接允许
                usageInfo.RecordUsage(today, featureId, now); // 试用期也记录，便于统计
                // Trial uses are recorded too, but they are dated before expiry, so they do not
                // count toward the after-trial total.
                SaveDailyUsageInfo(usageInfo);
                // Days truncates, so 2 days and 23 hours left shows as 2.
                return UsageCheckResult.CreateUnlimited(
                    $"试用期内，剩余 {(license.Expiry - DateTime.Now)?.Days} 天");
            }

            // 2. 试用期已过，检查总次数限制
            int totalUsageAfterTrial = usageInfo.GetTotalUsageAfter(license.Expiry ?? DateTime.Now);
            // The total spans all features, and it counts only records whose date, taken at
            // midnight, is on or after the expiry instant. With expiry at 15:00 on some day, that
            // day's uses are left out and counting starts the next day. With no expiry the start
            // is now, so today's record is left out as well.
            if (totalUsageAfterTrial >= _totalLimitAfterTrial)
            {
                return UsageCheckResult.CreateBlocked(
                    BlockReason.TotalLimitExceeded,
                    $"试用期已过，总使用次数已达上限（{_totalLimitAfterTrial}次）");
            }

            // 3. 检查每日限制
            int todayUsage = usageInfo.GetUsageCount(today, featureId);
            // The daily cap is per feature: with a limit of 5, five uses of FeatureA today block
            // FeatureA but not FeatureB.
            if (todayUsage >= _dailyLimit)
            {
                return UsageCheckResult.CreateBlocked(
                    BlockReason.DailyLimitExceeded,
                    $"今日使用次数已达上限（{_dailyLimit}次），请明天再试");
            }

            // 4. 记录本次使用
            usageInfo.RecordUsage(today, featureId, now);
            SaveDailyUsageInfo(usageInfo);

            // 计算剩余次数
            int remainingTotal = _totalLimitAfterTrial - totalUsageAfterTrial - 1;
            // Both counts are from before this use, hence the extra minus one: limits of 5 and 10
            // with 2 uses today and 7 in total leave 2 today and 2 in total.
            int remainingToday = _dailyLimit - todayUsage - 1;

            return UsageCheckResult.CreateAllowed(
                remainingTotal,
                remainingToday,
                $"剩余：今日{remainingToday}次，总共{remainingTotal}次");
        }

        /// <summary>
        /// 重置每日计数器（开发测试用）
        /// </summary>
        public void ResetDailyCounter()
        {
            DailyUsageInfo info = GetDailyUsageInfo();
            // Removes today's whole record, which clears every feature's uses for today and not
            // just one feature's.
            info.ResetToday();
            SaveDailyUsageInfo(info);
        }

        /// <summary>
        /// 获取使用情况统计
        /// </summary>
        /// <returns>使用情况统计</returns>
        public string GetUsageStatus()
        {
            var license = _licenseChecker.CheckLicense();
            var usageInfo = GetDailyUsageInfo();

            DateTime today = DateTime.Now.Date;
            // Sums every feature for today, while CanUseFeature applies _dailyLimit per feature,
            // so the today line can show more than the limit.
            int todayUsage = usageInfo.GetTotalUsageCount(today);

            if (license.IsInTrialPeriod)
            {
                int daysLeft = (license.Expiry - DateTime.Now)?.Days ?? 0;
                return $"试用期内（剩余{daysLeft}天）\n今日已用：{todayUsage}次";
            }
            else
            {
                // Uses the same start point as CanUseFeature, so this is the total that the cap is
                // checked against.
                int totalUsageAfterTrial = usageInfo.GetTotalUsageAfter(license.Expiry ?? DateTime.Now);

                return $"试用期已结束\n" +
                       $"今日：{todayUsage}/{_dailyLimit}次\n" +
                       $"总共：{totalUsageAfterTrial}/{_totalLimitAfterTrial}次\n" +
                       $"到期后已用：{totalUsageAfterTrial}次";
            }
        }

        /// <summary>
        /// 获取功能使用历史
        /// </summary>
        /// <param name="days">天数</param>
        /// <returns>功能使用历史</returns>
        public Dictionary<string, List<DateTime>> GetFeatureUsageHistory(int days = 7)
        {
            var usageInfo = GetDailyUsageInfo();
            var result = new Dictionary<string, List<DateTime>>();
            // The cutoff is inclusive, so days = 7 covers eight calendar dates: today and the
            // seven before it.
            DateTime cutoffDate = DateTime.Now.Date.AddDays(-days);

            foreach (var record in usageInfo.UsageRecords.Where(r => r.Date >= cutoffDate))
            {
                foreach (var kvp in record.FeatureUsage)
                {
                    // One feature's timestamps from different days are merged into a single list,
                    // in the order the day records appear in the log.
                    if (!result.ContainsKey(kvp.Key))
                    {
                        result[kvp.Key] = new List<DateTime>();
                    }
                    foreach (var time in kvp.Value)
                    {
                        result[kvp.Key].Add(time);
                    }
                }
            }

            return result;
        }
    }

    /// <summary>
    /// 每日使用详情
    /// </summary>
    public class DailyUsageInfo
    {
        // 使用 [JsonPropertyName] 特性（更准确）
        [System.Text.Json.Serialization.JsonPropertyName("usageRecords")]
        public List<DailyRecord> UsageRecords { get; set; } = new List<DailyRecord>();

        [System.Text.Json.Serialization.JsonPropertyName("trialEndDate")]
        public DateTime? TrialEndDate { get; set; } // 试用到期时间
        /// <summary>
        /// 记录使用
        /// </summary>
        /// <param name="date">日期</param>
        /// <param name="featureId">功能ID</param>
        public void RecordUsage(DateTime date, string featureId, DateTime usageTime)
        {
            // Records are matched by exact DateTime equality, so callers pass a date with no time
            // part, such as DateTime.Now.Date, to keep one record per day; featureId must not be
            // null, because a Dictionary key cannot be null.
            var record = UsageRecords.FirstOrDefault(r => r.Date == date);
            if (record == null)
            {
                record = new DailyRecord { Date = date };
                UsageRecords.Add(record);
            }

            if (!record.FeatureUsage.ContainsKey(featureId))
            {
                record.FeatureUsage[featureId] = new List<DateTime>();
            }
            record.FeatureUsage[featureId].Add(usageTime);
        }

        /// <summary>
        /// 获取使用次数
        /// </summary>
        /// <param name="date">日期</param>
        /// <param name="featureId">功能ID</param>
        /// <returns>使用次数</returns>
        public int GetUsageCount(DateTime date, string featureId = null)
        {
            var record = UsageRecords.FirstOrDefault(r => r.Date == date);
            if (record == null) return 0;

            // A null featureId gives the sum over all features for that date.
            if (featureId == null)
            {
                return record.FeatureUsage.Values.Sum(list => list.Count);
            }

            if (!record.FeatureUsage.ContainsKey(featureId))
                return 0;

            return record.FeatureUsage[featureId].Count;
        }

        /// <summary>
        /// 获取总使用次数
        /// </summary>
        /// <param name="date">日期</param>
        /// <returns>总使用次数</returns>
        public int GetTotalUsageCount(DateTime date)
        {
            return GetUsageCount(date);
        }

        /// <summary>
        /// 获取某日期后的总使用次数
        /// </summary>
        /// <param name="startDate">开始日期</param>
        /// <returns>某日期后的总使用次数</returns>
        public int GetTotalUsageAfter(DateTime startDate)
        {
            int total = 0;
            // Compares each record's midnight date with startDate including its time of day.
            foreach (var record in UsageRecords.Where(r => r.Date >= startDate))
            {
                total += record.FeatureUsage.Values.Sum(list => list.Count);
            }
            return total;
        }

        /// <summary>
        /// 重置今天
        /// </summary>
        public void ResetToday()
        {
            DateTime today = DateTime.Now.Date;
            UsageRecords.RemoveAll(r => r.Date == today);
        }

        /// <summary>
        /// 清理老记录
        /// </summary>
        /// <param name="keepDays">保留天数</param>
        public void CleanOldRecords(int keepDays)
        {
            DateTime cutoffDate = DateTime.Now.Date.AddDays(-keepDays);
            // Records strictly earlier than the cutoff are removed; the cutoff day itself is kept.
            UsageRecords.RemoveAll(r => r.Date < cutoffDate);
        }
    }

    /// <summary>
    /// 每日记录
    /// </summary>
    public class DailyRecord
    {
        [System.Text.Json.Serialization.JsonPropertyName("date")]
        public DateTime Date { get; set; }

        /// <summary>
        /// Maps a feature id to the time of each use on that day; the list's Count is the day's use
        /// count for that feature.
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("featureUsage")]
        public Dictionary<string, List<DateTime>> FeatureUsage { get; set; } = new Dictionary<string, List<DateTime>>();
    }
    /// <summary>
    /// 使用检查结果
    /// </summary>
    public class UsageCheckResult
    {
        /// <summary>
        /// 是否可以使用
        /// </summary>
        public bool CanUse { get; set; }

        /// <summary>
        /// 阻止原因
        /// </summary>
        public BlockReason BlockReason { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 剩余总次数
        /// </summary>
        public int RemainingTotal { get; set; }

        /// <summary>
        /// 剩余今日次数
        /// </summary>
        public int RemainingToday { get; set; }

        /// <summary>
        /// 创建无限制结果（试用期内）
        /// </summary>
        /// <param name="message">消息</param>
        /// <returns>无限制结果</returns>
        public static UsageCheckResult CreateUnlimited(string message = null)
        {
            // The remaining counts stay 0 here and in CreateBlocked; only CreateAllowed fills them
            // in.
            return new UsageCheckResult
            {
                CanUse = true,
                BlockReason = BlockReason.None,
                Message = message ?? "可以使用"
            };
        }

        /// <summary>
        /// 创建允许结果
        /// </summary>
        /// <param name="remainingTotal">剩余总次数</param>
        /// <param name="remainingToday">剩余今日次数</param>
        /// <param name="message">消息</param>
        /// <returns>允许结果</returns>
        public static UsageCheckResult CreateAllowed(int remainingTotal, int remainingToday, string message = null)
        {
            return new UsageCheckResult
            {
                CanUse = true,
                BlockReason = BlockReason.None,
                RemainingTotal = remainingTotal,
                RemainingToday = remainingToday,
                Message = message ?? "可以使用"
            };
        }

        /// <summary>
        /// 创建阻止结果
        /// </summary>
        /// <param name="reason">阻止原因</param>
        /// <param name="message">消息</param>
        /// <returns>阻止结果</returns>
        public static UsageCheckResult CreateBlocked(BlockReason reason, string message)
        {
            return new UsageCheckResult
            {
                CanUse = false,
                BlockReason = reason,
                Message = message
            };
        }
    }
    /// <summary>
    /// 高级功能管理器
    /// </summary>
    public class AdvancedFeatureManager
    {
        private readonly DailyUsageCounter _usageCounter;
        private readonly LicenseChecker _licenseChecker;

        public AdvancedFeatureManager(int dailyLimit = 5, int totalLimit = 10)
        {
            // Creates its own LicenseChecker, so building a manager runs a license verification.
            _licenseChecker = new LicenseChecker();
            _usageCounter = new DailyUsageCounter(_licenseChecker, dailyLimit, totalLimit);
        }

        /// <summary>
        /// 尝试使用高级功能
        /// </summary>
        /// <param name="featureName">功能名称</param>
        /// <param name="showMessage">是否显示提示消息</param>
        /// <returns>是否可以使用</returns>
        public bool TryUseFeature(string featureName, bool showMessage = true)
        {
            // CanUseFeature records the use as soon as it allows it, before the caller's feature
            // code runs.
            var result = _usageCounter.CanUseFeature(featureName);

            if (!result.CanUse && showMessage)
            {
                // Shown only when the use is blocked; the title follows the block reason and stays
                // generic for any other reason.
                string title = "使用限制";
                if (result.BlockReason == BlockReason.DailyLimitExceeded)
                {
                    title = "今日次数已用尽";
                }
                else if (result.BlockReason == BlockReason.TotalLimitExceeded)
                {
                    title = "总次数已用尽";
                }

                Console.WriteLine($"{title}：功能 '{featureName}' 无法使用！\n{result.Message}");
                Sunny.UI.UINotifier.Show($"功能 '{featureName}' 无法使用！\n{result.Message}", Sunny.UI.UINotifierType.OK, title, false, 10, null, null);
            }

            return result.CanUse;
        }

        /// <summary>
        /// 获取使用情况统计
        /// </summary>
        public void ShowUsageDashboard()
        {
            var license = _licenseChecker.CheckLicense();
            string usageStatus = _usageCounter.GetUsageStatus();
            // The history's cutoff covers eight dates, one more than the seven-day list built
            // below.
            var features = _usageCounter.GetFeatureUsageHistory(7);

            string message = usageStatus + "\n\n";

            if (license.IsInTrialPeriod)
            {
                // Expiry has a value here, because the trial state needs a parsed expiry date.
                message += $"试用到期时间：{license.Expiry:yyyy-MM-dd HH:mm}\n";
            }

            // 显示最近7天的使用情况
            message += "\n最近7天使用记录：\n";
            DateTime today = DateTime.Now.Date;
            // i runs from 6 down to 0, so the list goes from six days ago to today, and the log is
            // read from disk again for each of the seven days.
            for (int i = 6; i >= 0; i--)
            {
                DateTime date = today.AddDays(-i);
                int count = _usageCounter.GetDailyUsageInfo().GetTotalUsageCount(date);
                string dateStr = date.ToString("MM-dd");
                if (date == today) dateStr += "(今天)";
                else if (date == today.AddDays(-1)) dateStr += "(昨天)";

                message += $"{dateStr}: {count}次\n";
            }

            // 显示功能使用频率
            if (features.Any())
            {
                message += "\n功能使用频率：\n";
                foreach (var feature in features)
                {
                    message += $"  {feature.Key}: {feature.Value.Count}次\n";
                }
            }

            MessageBox.Show(message, "使用情况统计", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// 示例：使用功能A（每日5次，总共10次）
        /// </summary>
        public void UseFeatureA()
        {
            if (!TryUseFeature("FeatureA")) return;

            // 功能代码实现...
            ExecuteFeature("A", "这是功能A的操作");
        }

        /// <summary>
        /// 示例：使用功能B（每日5次，总共10次）
        /// </summary>
        public void UseFeatureB()
        {
            if (!TryUseFeature("FeatureB")) return;

            // 功能代码实现...
            ExecuteFeature("B", "这是功能B的操作");
        }

        /// <summary>
        /// 示例：使用高级功能（每日2次，总共5次）
        /// </summary>
        public void UsePremiumFeature()
        {
            // 为高级功能创建自定义限制
            var premiumCounter = new DailyUsageCounter(_licenseChecker, dailyLimit: 2, totalLimitAfterTrial: 5);
            // A separate counter with tighter limits on the same file: its total cap of 5 counts
            // uses of every feature since expiry, not just PremiumFeature.
            var result = premiumCounter.CanUseFeature("PremiumFeature");

            if (!result.CanUse)
            {
                MessageBox.Show($"高级功能使用限制！\n{result.Message}", "高级功能", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // 功能代码实现...
            ExecuteFeature("Premium", "这是高级功能");
        }

        /// <summary>
        /// 执行功能的通用方法
        /// </summary>
        /// <param name="featureName">功能名称</param>
        /// <param name="action">执行动作</param>
        private void ExecuteFeature(string featureName, string action)
        {
            MessageBox.Show($"正在执行功能{featureName}...\n{action}",
                          $"功能{featureName}",
                          MessageBoxButtons.OK,
                          MessageBoxIcon.Information);
        }
    }

    /// <summary>
    /// 功能使用包装器（可以包装具体功能）
    /// </summary>
    public class FeatureGuard
    {
        private readonly DailyUsageCounter _counter;
        private readonly string _featureId;
        /// <summary>
        /// Called only when the check blocks; when it is null, a blocked call just returns.
        /// </summary>
        private readonly Action _onBlocked;

        public FeatureGuard(DailyUsageCounter counter, string featureId, Action onBlocked = null)
        {
            _counter = counter;
            _featureId = featureId;
            _onBlocked = onBlocked;
        }

        /// <summary>
        /// 执行功能（自动检查限制）
        /// </summary>
        /// <param name="action">执行动作</param>
        /// <returns>是否成功</returns>
        public bool Execute(Action action)
        {
            // A use is recorded before the action runs, and a null action still counts as a use
            // and returns true.
            var result = _counter.CanUseFeature(_featureId);

            if (!result.CanUse)
            {
                _onBlocked?.Invoke();
                return false;
            }

            action?.Invoke();
            return true;
        }

        /// <summary>
        /// 执行功能（自动检查限制）
        /// </summary>
        /// <typeparam name="T">返回类型</typeparam>
        /// <param name="func">执行函数</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns>函数结果或默认值</returns>
        public T Execute<T>(Func<T> func, T defaultValue = default(T))
        {
            var result = _counter.CanUseFeature(_featureId);

            if (!result.CanUse)
            {
                _onBlocked?.Invoke();
                return defaultValue;
            }

            // As with Execute, an allowed call has already used a count even when func is null and
            // defaultValue is returned.
            return func != null ? func() : defaultValue;
        }
    }

    /// <summary>
    /// 使用示例类
    /// </summary>
    public class UsageExample
    {
        /// <summary>
        /// 显示功能演示
        /// </summary>
        public void Demo()
        {
            // 创建功能管理器（每日5次，总共10次）
            var featureManager = new AdvancedFeatureManager(dailyLimit: 5, totalLimit: 10);

            // 使用功能
            featureManager.UseFeatureA();
            featureManager.UseFeatureB();

            // 显示统计面板
            featureManager.ShowUsageDashboard();

            // 方式二：使用包装器
            var counter = new DailyUsageCounter(new LicenseChecker(), 3, 15);
            // This LicenseChecker and the one inside the manager each build their own InitClass,
            // so the demo runs the license verification twice.
            var guard = new FeatureGuard(counter, "自定义功能", () =>
            {
                MessageBox.Show("功能被限制，无法执行！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            });

            bool success = guard.Execute(() =>
            {
                // 执行功能代码
                Console.WriteLine("执行自定义功能...");
            });

            if (!success)
            {
                Console.WriteLine("功能执行被阻止");
            }
        }
    }

    /// <summary>
    /// 扩展方法，方便调用
    /// </summary>
    public static class LicenseCheckerExtensions
    {
        /// <summary>
        /// 检查是否已过试用期
        /// </summary>
        public static bool IsTrialExpired(this LicenseChecker checker)
        {
            // True whenever the license is not in a trial period, which covers valid non-trial
            // licenses as well as invalid ones.
            return !checker.CheckLicense().IsInTrialPeriod;
        }

        /// <summary>
        /// 获取试用剩余时间
        /// </summary>
        public static DateTime? GetTrialExpiryDate(this LicenseChecker checker)
        {
            var license = checker.CheckLicense();
            // Null outside the trial period, even when the license has an expiry date.
            return license.IsInTrialPeriod ? license.Expiry : null;
        }
    }
}
