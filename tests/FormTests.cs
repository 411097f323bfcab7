/*
 * These tests open the program's dialogs on the Harness UI thread, set their private controls
 * through Field, and call handlers through Call. They then read back grid rows, INI values and the
 * host route table. A step that may raise a modal message box goes through Post. Answer then
 * closes each box in the order it appears, and End waits for the posted step to finish, so a test
 * must answer every box the step opens or End never returns. The two later tests start with Reset;
 * the FormMytime test calls none and uses whatever INI file is current.
 */
using System.Drawing;
using wangka;
using wangka.Models;
using static Tests.Harness;

namespace Tests
{
    /// <summary>
    /// The program's dialogs, driven as a user drives them.
    /// </summary>
    public class FormTests
    {
        [Fact]
        public void FormMytimeAddsARowForEachTaskAndOffersBackupsOnlyForRestoring()
        {
            // The form is built and shown on the UI thread, so its handle belongs to that thread's
            // message loop; every later touch of it goes through Run.
            var form = Run(() => { var f = new FormMytime(); f.Show(); return f; });
            var (rows, backupForRestore, backupForBreak) = Run(() =>
            {
                var mode = Field<ComboBox>(form, "uiComboBox1");
                var task = Field<ComboBox>(form, "uiComboBox2");
                var backup = Field<ComboBox>(form, "uiCoBoxBackup");
                var add = Field<Button>(form, "uiButton1");
                mode.SelectedItem = "每天";
                Field<DateTimePicker>(form, "uiDatetimePicker1").Value = DateTime.Today.AddHours(8.5);
                task.SelectedItem = "还原网卡状态";
                // The backup box's Enabled state is read right after the task changes, so the
                // value reflects that task's choice.
                bool forRestore = backup.Enabled;
                add.PerformClick();
                mode.SelectedItem = "电脑空闲时";
                task.SelectedItem = "断开内网";
                bool forBreak = backup.Enabled;
                add.PerformClick();
                var cells = Field<DataGridView>(form, "uiDataGridView1").Rows.Cast<DataGridViewRow>()
                    .Select(r => string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))).ToList();
                form.Close();
                return (cells, forRestore, forBreak);
            });
            // The picker was set to today plus 8.5 hours, so the daily row's first cell joins the
            // mode with 08:30:00, while the idle-mode row carries no time.
            Assert.Equal(new[] { "每天08:30:00|还原网卡状态|✔", "电脑空闲时|断开内网|✔" }, rows);
            Assert.True(backupForRestore);
            Assert.False(backupForBreak);
        }

        [Fact]
        public void SelectAdapterSavesTheOuterThenADifferentInner()
        {
            // With false, no adapters or routes are saved in the new INI, so the dialog starts
            // from an empty configuration.
            Reset(false);
            var form = Run(() => { var f = new SelectAdapter("请设置外网"); f.Show(); return f; });
            var list = Run(() => Field<ListView>(form, "listView1"));
            // The list may fill after the form shows, so the test polls until the two adapters of
            // the host folder appear.
            WaitUntil(() => Run(() => list.Items.Count == 2));
            void Confirm(string name, DialogResult? dialog)
            {
                // The step is posted rather than run because the confirm button may open a modal
                // box, which would block a synchronous Invoke until it is answered.
                var click = Post(() =>
                {
                    var item = list.Items.Cast<ListViewItem>().Single(x => ((AdapterConfigInfos)x.Tag).netConnectionId == name);
                    var center = new Point(item.Bounds.X + item.Bounds.Width / 2, item.Bounds.Y + item.Bounds.Height / 2);
                    // The MouseUp handler is given the item's centre point, as a left click would
                    // give it, so that the handler selects that item.
                    Call(form, "listView1_MouseUp", list, new MouseEventArgs(MouseButtons.Left, 1, center.X, center.Y, 0));
                    Field<Button>(form, "uiButton1").PerformClick();
                    return 0;
                });
                // A null answer means this step should raise no box; End then only waits for the
                // click to return.
                if (dialog != null) Answer(dialog.Value);
                End<int>(click);
            }

            Confirm(Outer, DialogResult.OK);
            // Confirming the outer adapter a second time must not store it as the inner one, which
            // the empty inner key below shows.
            Confirm(Outer, DialogResult.OK);
            Assert.Equal("", IniHelper.defaultInstance.Read("AdapterConfigInfos", "inner"));
            // The inner step raises no box, and after it the form has closed with OK.
            Confirm(Inner, null);

            Assert.Equal(DialogResult.OK, Run(() => form.DialogResult));
            Assert.Equal(Outer, IniHelper.defaultInstance.MapFromFile<AdapterConfigInfos>("outer").netConnectionId);
            Assert.Equal(Inner, IniHelper.defaultInstance.MapFromFile<AdapterConfigInfos>("inner").netConnectionId);
            // The stored list starts with a separator, and each range follows in CIDR form after a
            // bar.
            Assert.Equal("|10.0.0.0/8|172.16.0.0/12|192.168.0.0/16", IniHelper.defaultInstance.Read("routes", "inner"));
            IniHelper.defaultInstance.Write("setting", "isoKeepNetwork", "inner");
            Assert.Equal("inner", IniHelper.defaultInstance.Read("setting", "isoKeepNetwork"));
        }

        [Fact]
        public void ConfigAlterAddsARouteToTheListAndTheTableAndRefusesBadOnes()
        {
            Reset();
            var form = Run(() => new ConfigAlter("添加路由 (网段)", true));
            // Each check is posted and returns its handle, so that a box raised by CheckData can
            // be answered before End reads the bool.
            IAsyncResult Check(string ip, string mask) => Post(() =>
            {
                Field<TextBox>(form, "uiTextBoxIP").Text = ip;
                Field<TextBox>(form, "uiTextBoxMASK").Text = mask;
                return (bool)Call(form, "CheckData");
            });

            // An octet of 999 is out of range.
            Assert.False(End<bool>(Check("10.999.0.1", "255.255.0.0")));
            // This mask is refused because its set bits are not contiguous, and the CIDR box then
            // shows the failure mark.
            Assert.False(End<bool>(Check("10.99.0.0", "255.0.255.0")));
            Assert.StartsWith("❌", Run(() => Field<TextBox>(form, "uiTextBoxCIDR").Text));

            var added = Check("10.99.0.0", "255.255.0.0");
            Answer(DialogResult.OK);
            Assert.True(End<bool>(added));
            Assert.Equal("|10.99.0.0/16", IniHelper.defaultInstance.Read("routes", "outer"));
            // The route may reach the host table only after CheckData has returned, so the table
            // is polled.
            WaitUntil(() => HasRoute("10.99.0.0", "127.0.10.1"));

            // The same range a second time raises two boxes in turn, and the second one's caption
            // is checked before CheckData gives false.
            var again = Check("10.99.0.0", "255.255.0.0");
            Answer(DialogResult.OK);
            Assert.Equal("提示", Answer(DialogResult.OK));
            Assert.False(End<bool>(again));
            Run(() => form.Dispose());
        }
    }
}
