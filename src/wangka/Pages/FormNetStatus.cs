/*
 * Shows one status row per network and keeps it current. The constructor builds each row from the
 * adapter saved under its INI key and subscribes to the Tasker's status event, whose handler
 * repaints the matching label on the UI thread. Each row's button recovers the adapter and then
 * its routes. RestoreAdaptAndRouter does the same for a given adapter and picks the route key by
 * its name.
 */
using Sunny.UI;
using wangka.Models;

namespace wangka.Pages
{
    /// <summary>
    /// The outer and the inner network: connection name, address and the last state that
    /// CheckNetStatus published, each with a 恢复 button.
    /// </summary>
    public class FormNetStatus : Form
    {
        private readonly Label outerLabel = new Label();
        private readonly Label innerLabel = new Label();

        public FormNetStatus()
        {
            FormBorderStyle = FormBorderStyle.None;
            Height = 80;
            AddRow("outer", outerLabel, 10);
            AddRow("inner", innerLabel, 45);
            // ShowStatus is the handler, and it hands the label change to the UI thread itself.
            Tasker.CheckNetworkstatus += ShowStatus;
        }

        private void AddRow(string key, Label label, int top)
        {
            var adapter = IniHelper.defaultInstance.MapFromFile<AdapterConfigInfos>(key);
            label.Text = $"{Network(key == "outer")}：{adapter.netConnectionId} {adapter.Ipv4s} 检测中…";
            label.Location = new Point(20, top);
            label.Size = new Size(560, 30);
            label.Font = new Font("宋体", 12F);
            var button = new UIButton { Text = "恢复", Location = new Point(600, top), Size = new Size(80, 30) };
            button.Click += async (s, e) =>
            {
                await NetAdapterBackup.RecoverAdapt(key, true);
                // The route step starts only after the adapter recovery has completed.
                await Task.Run(() => NewRouteBackupRestore.RecoverRouter(key));
            };
            Controls.Add(label);
            Controls.Add(button);
        }

        private static string Network(bool isOuter) => isOuter ? "外网" : "内网";

        private void ShowStatus(AdapterConfigInfos adapter, bool isEnable, bool isConnected, bool isOuter)
        {
            // A disabled adapter reads 已禁用 whatever isConnected says, and a null adapter leaves
            // the name and address blank.
            string text = $"{Network(isOuter)}：{adapter?.netConnectionId} {adapter?.Ipv4s} {(!isEnable ? "已禁用" : isConnected ? "已连接" : "未连接")}";
            // BeginInvoke requires the form's window handle to exist already.
            BeginInvoke(new Action(() => (isOuter ? outerLabel : innerLabel).Text = text));
        }

        /// <summary>
        /// Enables the adapter with the settings it carries, then puts its network's routes back.
        /// </summary>
        public async Task RestoreAdaptAndRouter(AdapterConfigInfos adapter, bool showDialog)
        {
            // This sets the flag on the caller's own object.
            adapter.WasEnabled = true;
            NetAdapterBackup.RestoreAdapters(new List<AdapterConfigInfos> { adapter });
            // Any name that differs from the saved outer adapter's name, a null name included, is
            // treated as inner.
            await NewRouteBackupRestore.RecoverRouter(UtilsAdapter.isOuterAdapter(adapter.netConnectionId) ? "outer" : "inner");
            if (showDialog)
            {
                BeginInvoke(new Action(() => UIMessageBox.ShowInfo2($"{adapter.netConnectionId} 已恢复")));
            }
        }
    }
}
