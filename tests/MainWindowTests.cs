/*
 * Drives the main window through its menu and the Tasker's rule boxes, then checks the adapters,
 * routes, labels and ini settings that result. All tests share one First window, which Window
 * builds on first use, so Click, Check, WorkHours and State need Window to have run first.
 * WithRule enables the Tasker, checks one rule box, runs the check and unchecks the box even if
 * the check fails. Tests that toggle menu modes or rule boxes undo them in finally blocks, because
 * the window and its Tasker outlive each test.
 */
using wangka;
using wangka.Models;
using wangka.Pages;
using static Tests.Harness;

namespace Tests
{
    /// <summary>
    /// The main window as Program builds it, its menu and the Tasker's rules acting on the world.
    /// The rules are tried behind the licence gate: the test itself enables the Tasker.
    /// </summary>
    public class MainWindowTests
    {
        /// <summary>
        /// Built once and reused by every test; Click reads it directly rather than through Window.
        /// </summary>
        private static First window;
        /// <summary>
        /// Read straight after construction, before any test enables the Tasker, so the start test
        /// sees the initial state whatever order the tests run in.
        /// </summary>
        private static bool taskerEnabledAtStart;

        private static First Window()
        {
            if (window == null)
            {
                Reset();
                // Saved before First is constructed, so the constructor already finds the
                // agreement accepted.
                SettingsManager.SaveAgreementStatus(true);
                window = Run(() => { var f = new First(false); f.Show(); return f; });
                taskerEnabledAtStart = Run(() => First.tasker.Enabled);
            }
            return window;
        }

        /// <summary>
        /// Walks the menu by exact item text, one level per argument, and clicks the last item.
        /// Single throws when a level has no match or several. For example, Click("隔离模式", "保留外网")
        /// finds the top item, then that text among its drop-down items.
        /// </summary>
        private static void Click(params string[] path) => Run(() =>
        {
            var items = window.MainMenuStrip.Items;
            ToolStripItem item = null;
            foreach (var text in path)
            {
                item = items.Cast<ToolStripItem>().Single(x => x.Text == text);
                items = (item as ToolStripMenuItem)?.DropDownItems;
            }
            item.PerformClick();
        });

        /// <summary>
        /// Looks up the named private box on the shared Tasker, not on a fresh instance.
        /// </summary>
        private static void Check(string box, bool value) => Run(() => Field<CheckBox>(First.tasker, box).Checked = value);

        /// <summary>
        /// Sets the work hours through the Tasker's pickers.
        /// </summary>
        private static void WorkHours(TimeSpan start, TimeSpan end) => Run(() =>
        {
            Field<DateTimePicker>(First.tasker, "uiTimePicker1").Value = DateTime.Today + start;
            Field<DateTimePicker>(First.tasker, "uiTimePicker2").Value = DateTime.Today + end;
        });

        /// <summary>
        /// Hours that make now off duty.
        /// </summary>
        private static void OffDutyNow()
        {
            // Before noon the hours 23:00–23:30 are still ahead; from noon on, 00:30–01:00 have
            // already passed. At 09:15 the first pair is used, at 14:00 the second, so now is
            // outside work hours either way.
            if (DateTime.Now.Hour < 12) WorkHours(new TimeSpan(23, 0, 0), new TimeSpan(23, 30, 0));
            else WorkHours(new TimeSpan(0, 30, 0), new TimeSpan(1, 0, 0));
        }

        /// <summary>
        /// Runs the rule with its box checked and the Tasker enabled, then unchecks it.
        /// </summary>
        private static void WithRule(string box, Action act)
        {
            Window();
            // Needed because the Tasker starts disabled, as the start test asserts.
            Run(() => First.tasker.Enabled = true);
            Check(box, true);
            try
            {
                act();
            }
            finally
            {
                // Only the box is reset; the Tasker stays enabled for later tests.
                Check(box, false);
            }
        }

        private static string State(string label) => Run(() => Field<Label>(First.formNetStatus, label).Text);

        [Fact]
        public void StartBuildsThePageAndTheTaskerAndPublishesBothNetworks()
        {
            var first = Window();
            Assert.Same(first, First.first);
            Assert.False(taskerEnabledAtStart);
            Assert.NotNull(Tasker.setting);
            // Connected where this machine lets the program ping its 127.x gateways, else not connected.
            WaitUntil(() => new[] { "outerLabel", "innerLabel" }.All(x => State(x).Contains("已连接") || State(x).Contains("未连接")));
            Assert.Contains(Outer, State("outerLabel"));
            Assert.Contains("127.0.20.2", State("innerLabel"));
        }

        [Fact]
        public void IsolationModeCutsTheNetworkNotKeptAndIsSaved()
        {
            var first = Window();
            // Reset runs after Window, so the test starts from that state even when this test
            // builds the window.
            Reset();
            Click("隔离模式", "保留外网");
            Assert.True(first.isIsolationMode);
            Assert.Equal("outer", IniHelper.defaultInstance.Read("setting", "isoKeepNetwork"));
            try
            {
                WaitUntil(() => !Enabled(Inner));
                Assert.True(Enabled(Outer));
            }
            finally
            {
                // Clicking the same item again turns the mode off, which the next two asserts
                // confirm. It sits in finally so a failed wait does not leave the network cut.
                Click("隔离模式", "保留外网");
            }
            Assert.False(first.isIsolationMode);
            // The default is true, so this passes only if a stored false is read back.
            Assert.False(IniHelper.defaultInstance.Read<bool>("setting", "isIsolationMode", true));
        }

        [Fact]
        public void MenuBackupAndRestoreBringAdaptersAndRoutesBack()
        {
            Window();
            Reset();
            // Sorted so the comparison after restore does not depend on route order.
            var routes = Routes().OrderBy(x => x).ToList();
            Click("备份");
            // Waits for the backup entry to be written before anything is changed.
            WaitUntil(() => IniHelper.defaultInstance.Read("List`1", "RegistryBackupmenu") != "");
            // Changes both the adapter state and the routes, so restore has to bring both back.
            Invoke(Outer, "Disable");
            File.WriteAllLines(Path.Combine(HostDir, "routes.txt"), Routes().Where(x => !x.StartsWith("172.16.")));

            Click("还原");
            WaitUntil(() => Enabled(Outer) && Routes().OrderBy(x => x).SequenceEqual(routes));
        }

        [Fact]
        public void AMenuDialogIsDisposedOnceItHasClosed()
        {
            Window();
            // Posted so the test thread can go on while the dialog the click opens is still shown;
            // End collects the result after the dialog is answered.
            var click = Post(() => { Click("定时任务"); return 0; });
            FormMytime dialog = null;
            WaitUntil(() => (dialog = Run(() => Application.OpenForms.OfType<FormMytime>().FirstOrDefault(x => x.Visible))) != null, 10);
            Answer(DialogResult.Cancel);
            End<int>(click);
            Assert.True(Run(() => dialog.IsDisposed));
        }

        [Fact]
        public void IdleBreakCutsTheInnerNetwork()
        {
            Reset();
            IdleFor(TimeSpan.FromMinutes(20));
            WithRule("uiCheckBox1_innerBreak", () => WaitUntil(() => !Enabled(Inner)));
        }

        [Fact]
        public void IdleBreakAndOnDutyConnectExcludeEachOther()
        {
            Reset();
            Window();
            // Each pair links one network's idle-break box with its on-duty-connect box: first the
            // inner pair, then the outer.
            foreach (var (idle, onDuty) in new[] { ("uiCheckBox1_innerBreak", "uiCheckBox8innerConnect_onduty"), ("uiCheckBox4outerBreak_elapse", "uiCheckBox7outConnect_onduty") })
            {
                Check(idle, true);
                // Checking the on-duty box must clear the idle box, and checking the idle box
                // again must clear the on-duty box.
                Check(onDuty, true);
                Assert.False(Run(() => Field<CheckBox>(First.tasker, idle).Checked));
                Check(idle, true);
                Assert.False(Run(() => Field<CheckBox>(First.tasker, onDuty).Checked));
                Check(idle, false);
            }
        }

        [Fact]
        public void OffDutyBreakCutsTheOuterNetworkOncePerStretch()
        {
            Reset();
            Window();
            OffDutyNow();
            WithRule("uiCheckBox5outerBreak_offduty", () =>
            {
                WaitUntil(() => !Enabled(Outer));
                Invoke(Outer, "Enable");
                // After the adapter is enabled again, the rule must not cut it a second time
                // within the same off-duty stretch.
                Thread.Sleep(12000);
                Assert.True(Enabled(Outer));
            });
        }

        [Fact]
        public void OffDutyAndIdleBreakCutsTheInnerNetwork()
        {
            Reset();
            Window();
            OffDutyNow();
            IdleFor(TimeSpan.FromMinutes(20));
            WithRule("uiCheckBox3innerBreak", () => WaitUntil(() => !Enabled(Inner)));
        }

        [Fact]
        public void KeepConnectRestoresTheInnerAdapterAndItsRoutes()
        {
            Reset();
            Invoke(Inner, "Disable");
            WithRule("uiCheckBox9innerConnect_keep", () => WaitUntil(() => Enabled(Inner) && HasRoute("10.0.0.0", "127.0.20.1"), 45));
        }

        [Fact]
        public void OnDutyConnectRestoresTheOuterAdapter()
        {
            Reset();
            Window();
            // 00:00 to 23:59:59 covers the whole day, so now is on duty.
            WorkHours(TimeSpan.Zero, new TimeSpan(23, 59, 59));
            Invoke(Outer, "Disable");
            WithRule("uiCheckBox7outConnect_onduty", () => WaitUntil(() => Enabled(Outer) && HasRoute("0.0.0.0", "127.0.10.1"), 45));
        }

        [Fact]
        public void TaskerSettingsAreSavedAndRestored()
        {
            Window();
            Reset();
            // Both changes should reach the taskerSetting section at once, with no explicit save.
            Run(() => Field<Sunny.UI.UIIntegerUpDown>(First.tasker, "uiIntegerUpDown1").Value = 20);
            Check("uiCheckBox1_innerBreak", true);
            try
            {
                var saved = IniHelper.defaultInstance.MapFromFile<TaskerSetting>("taskerSetting");
                Assert.Equal((20, true), (saved.idealMinute, saved.innerBreakOnElapsed));

                var restored = Run(() =>
                {
                    // A second Tasker loads the saved settings when it is built; it is hosted
                    // inside the window rather than shown as a form of its own.
                    var tasker = new Tasker { TopLevel = false };
                    window.Controls.Add(tasker);
                    tasker.Show();
                    var state = (Field<Sunny.UI.UIIntegerUpDown>(tasker, "uiIntegerUpDown1").Value, Field<CheckBox>(tasker, "uiCheckBox1_innerBreak").Checked, Field<CheckBox>(tasker, "uiCheckBox1_innerBreak").Text);
                    // Cleared before Dispose, so this throwaway instance does not leave the rule
                    // checked.
                    Field<CheckBox>(tasker, "uiCheckBox1_innerBreak").Checked = false;
                    tasker.Dispose();
                    return state;
                });
                // The box text shows the saved minute count, 20.
                Assert.Equal((20, true, "1.电脑空闲20分钟时"), restored);
            }
            finally
            {
                Check("uiCheckBox1_innerBreak", false);
            }
        }
    }
}
