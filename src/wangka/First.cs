using System.Management;
using wangka.Models;
using wangka.Pages;

namespace wangka
{
    /// <summary>
    /// The main window: the network page above the Tasker, under a menu of the program's jobs.
    /// </summary>
    public class First : Form
    {
        /// <summary>
        /// The guard service; Program.StartServiceHost registers it under this name.
        /// </summary>
        public const string serviceName = "wangka";

        /// <summary>
        /// The key of the menu's backup of adapters and routes.
        /// </summary>
        const string backupName = "menu";

        public static First first;
        public static ManagementEventWatcher watcher;
        public static FormNetStatus formNetStatus;
        public static Tasker tasker;

        /// <summary>
        /// Kept, with the network it keeps, in the INI's "setting" section.
        /// </summary>
        public bool isIsolationMode;

        private readonly ToolStripMenuItem isolationItem = new ToolStripMenuItem("隔离模式");

        public First(bool desktop)
        {
            Text = "双网卡精灵";
            Size = new Size(800, 500);
            StartPosition = FormStartPosition.CenterScreen;

            var menu = new MenuStrip();
            menu.Items.Add("配置网卡", null, (s, e) => ShowMenuDialog(new SelectAdapter("请设置外网")));
            menu.Items.Add("添加路由 (网段)", null, (s, e) => ShowMenuDialog(new ConfigAlter("添加路由 (网段)", true)));
            menu.Items.Add("添加路由 (主机)", null, (s, e) => ShowMenuDialog(new ConfigAlter("添加路由 (主机)", false)));
            menu.Items.Add("定时任务", null, (s, e) => ShowMenuDialog(new FormMytime()));
            menu.Items.Add("备份", null, (s, e) => Task.Run(() =>
            {
                NetAdapterBackup.BackupAdapters(backupName);
                NewRouteBackupRestore.FullBackupRoutes(backupName);
            }));
            menu.Items.Add("还原", null, (s, e) => Task.Run(() =>
            {
                NetAdapterBackup.RestoreAdapters(backupName);
                NewRouteBackupRestore.FullRestore(backupName);
            }));
            menu.Items.Add("保存路由", null, (s, e) => Task.Run(NewRouteBackupRestore.FullSaveRoutes));
            isolationItem.DropDownItems.Add("保留外网", null, (s, e) => SetIsolation("outer"));
            isolationItem.DropDownItems.Add("保留内网", null, (s, e) => SetIsolation("inner"));
            menu.Items.Add(isolationItem);
            Controls.Add(menu);
            MainMenuStrip = menu;

            Load += First_Load;
            FormClosed += (s, e) => watcher?.Stop();
        }

        private void First_Load(object sender, EventArgs e)
        {
            if (!SettingsManager.HasAgreedToDisclaimer())
            {
                using var disclaimer = new DisclaimerDialog();
                if (disclaimer.ShowDialog() != DialogResult.OK || !disclaimer.HasAgreed)
                {
                    Close();
                    return;
                }
                SettingsManager.SaveAgreementStatus(true);
            }
            // The Tasker's rules load both adapters when they are built.
            if (IniHelper.defaultInstance.MapFromFile<AdapterConfigInfos>("outer").Guid == null
                || IniHelper.defaultInstance.MapFromFile<AdapterConfigInfos>("inner").Guid == null)
            {
                using var select = new SelectAdapter("请设置外网");
                select.ShowDialog();
            }
            isIsolationMode = IniHelper.defaultInstance.Read<bool>("setting", "isIsolationMode");
            ShowIsolation();

            // The rules read these statics from their field initializers.
            first = this;
            watcher = new ManagementEventWatcher("SELECT * FROM __InstanceModificationEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_NetworkAdapter'");
            watcher.Start();
            formNetStatus = new FormNetStatus { TopLevel = false, Dock = DockStyle.Top };
            Controls.Add(formNetStatus);
            formNetStatus.BringToFront();
            formNetStatus.Show();
            tasker = new Tasker { TopLevel = false, FormBorderStyle = FormBorderStyle.None, Dock = DockStyle.Fill };
            Controls.Add(tasker);
            tasker.BringToFront();
            tasker.Show();
        }

        /// <summary>
        /// Shows the menu's dialog over this window and disposes it once it closes: Windows Forms
        /// leaves a form shown with ShowDialog to its caller.
        /// </summary>
        private void ShowMenuDialog(Form dialog)
        {
            using (dialog) dialog.ShowDialog(this);
        }

        /// <summary>
        /// Choosing a network to keep turns isolation mode on; choosing the kept one again turns it
        /// off.
        /// </summary>
        private void SetIsolation(string keep)
        {
            isIsolationMode = !(isIsolationMode && IniHelper.defaultInstance.Read("setting", "isoKeepNetwork", "outer") == keep);
            IniHelper.defaultInstance.Write("setting", "isIsolationMode", isIsolationMode.ToString());
            IniHelper.defaultInstance.Write("setting", "isoKeepNetwork", keep);
            ShowIsolation();
        }

        private void ShowIsolation()
        {
            bool keepInner = IniHelper.defaultInstance.Read("setting", "isoKeepNetwork", "outer") == "inner";
            isolationItem.Checked = isIsolationMode;
            ((ToolStripMenuItem)isolationItem.DropDownItems[0]).Checked = isIsolationMode && !keepInner;
            ((ToolStripMenuItem)isolationItem.DropDownItems[1]).Checked = isIsolationMode && keepInner;
        }
    }
}
