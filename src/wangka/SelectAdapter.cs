/*
 * Runs a two-step dialog in which the user picks an outer network adapter and then an inner one
 * from a list of the machine's adapters. Load fills the list from NetAdapterBackup, and a click on
 * an item records it as the candidate. The button saves the candidate to the ini file, first under
 * "outer", then under "inner" together with a routes section, after which the dialog closes with
 * OK. The isOuter flag carries the current step between clicks.
 */
using Sunny.UI;
using System.Windows.Forms;
using wangka.Models;

namespace wangka
{
    public class SelectAdapter : UIForm
    {
        private System.ComponentModel.IContainer components;
        private UIButton uiButton1;
        private UILine uiLine1;
        private ListView listView1;
        private ImageList imageList1;
        private UILine uiLine2;

        /// <summary>
        /// True during the outer step; set false once the outer adapter is saved and never set
        /// back.
        /// </summary>
        private bool isOuter = true;
        public SelectAdapter(string prompt)
        {
            InitializeComponent();
            uiLine1.Text = prompt;
            uiLine2.Visible = false;
        }

        private void uiButton1_Click(object sender, EventArgs e)
        {
            // adapter stays set after the outer step, so pressing the button again without a new
            // click reaches the inner branch with the same adapter and is refused by the check
            // below.
            if (adapter != null)
            {
                if (isOuter)
                {
                    IniHelper.defaultInstance.MapToFile(adapter, "outer");
                    selectedItem.Text = "已设置为外网\r\n" + selectedItem.Text;
                    selectedItem.ForeColor = Color.Green;
                    UIMessageBox.ShowInfo2("外网卡设置成功！接下来设置内网网卡！");
                    uiLine1.Text = "外网卡设置成功！接下来设置内网网卡！";
                    uiLine2.Text = "外网网卡已配置为:" + adapter?.netConnectionId;
                    uiLine2.ForeColor = System.Drawing.Color.Gray;
                    uiLine2.Visible = true;
                    isOuter = false;
                    this.Text = "选择内网网卡:";
                }
                else
                {
                    // The match is by netConnectionId against the adapter just written under
                    // "outer", read back from the ini file.
                    if (adapter.netConnectionId == IniHelper.defaultInstance.MapFromFile<AdapterConfigInfos>("outer")?.netConnectionId)
                    {
                        UIMessageBox.ShowWarning2("内网卡不能与外网卡相同，请重新选择！");
                        return;
                    }
                    IniHelper.defaultInstance.MapToFile(adapter, "inner");
                    File.AppendAllText( IniHelper.defaultInstance._filePath ,"[routes]\r\ninner=|10.0.0.0/8|172.16.0.0/12|192.168.0.0/16\r\nouter=\r\n");

                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
            else
            {
                UIMessageBox.ShowWarning2("请选择一个以太网适配器作为外网网卡！");
            }
        }

        /// <summary>
        /// Adapter behind the last clicked item; null until a click lands on an item, or when that
        /// item's Tag is not an AdapterConfigInfos.
        /// </summary>
        public AdapterConfigInfos? adapter { get; private set; }

        public ListViewItem? selectedItem { get; private set; }

        private async void SelectAdapter_Load(object sender, EventArgs e)
        {
            listView1.Items.Clear();
            this.ShowWaitForm("正在加载以太网适配器列表，请稍后...", true);

            // The adapter query runs synchronously on the UI thread while the wait form is shown;
            // nothing in this handler is awaited.
            var list = NetAdapterBackup.GetAllAdapters();

            this.HideWaitForm();
            this.Activate();
            foreach (var item in list)
            {
                // An enabled adapter with at least one address shows its first address on one line
                // and its connection name below; any other adapter shows only the name.
                var listViewItem = new ListViewItem(item.WasEnabled && item.IPAddresses.FirstOrDefault() != null ? item.IPAddresses.First().Address + "\r\n" + item.netConnectionId : item.netConnectionId);
                listViewItem.Tag = item;
                // These keys match the names given to imageList1's images in InitializeComponent.
                listViewItem.ImageKey = item.WasEnabled ? "enable" : "disable";
              
                listView1.Items.Add(listViewItem);
            }

        }

        private void listView1_MouseUp(object sender, MouseEventArgs e)
        {
            // Hit-testing at the mouse position means a click on empty space keeps the previous
            // selection.
            var item = listView1.GetItemAt(e.X, e.Y);
            if (item != null)
            {
                selectedItem = item;
                adapter = item.Tag as AdapterConfigInfos;

                uiLine1.Text = $"是否将“{adapter?.netConnectionId}”设置为{(isOuter ? "外" : "内")}网";
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The five numbered items are designer placeholders that Load clears before filling the
        /// list.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ListViewItem listViewItem1 = new ListViewItem("1", "enable");
            ListViewItem listViewItem2 = new ListViewItem("2", "enable");
            ListViewItem listViewItem3 = new ListViewItem("3", "disable");
            ListViewItem listViewItem4 = new ListViewItem("4", "disable");
            ListViewItem listViewItem5 = new ListViewItem("5", "disable");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectAdapter));
            uiButton1 = new UIButton();
            uiLine1 = new UILine();
            listView1 = new ListView();
            imageList1 = new ImageList(components);
            uiLine2 = new UILine();
            SuspendLayout();
            // 
            // uiButton1
            // 
            uiButton1.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiButton1.Location = new Point(158, 358);
            uiButton1.MinimumSize = new Size(1, 1);
            uiButton1.Name = "uiButton1";
            uiButton1.Size = new Size(128, 44);
            uiButton1.TabIndex = 2;
            uiButton1.Text = "确定";
            uiButton1.TipsFont = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiButton1.Click += uiButton1_Click;
            // 
            // uiLine1
            // 
            uiLine1.BackColor = Color.Transparent;
            uiLine1.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiLine1.ForeColor = Color.Red;
            uiLine1.Location = new Point(52, 72);
            uiLine1.MinimumSize = new Size(1, 1);
            uiLine1.Name = "uiLine1";
            uiLine1.Size = new Size(348, 29);
            uiLine1.TabIndex = 4;
            uiLine1.Text = "请设置外网";
            // 
            // listView1
            // 
            listView1.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            listView1.BackColor = Color.FromArgb(243, 249, 255);
            listView1.BorderStyle = BorderStyle.None;
            listView1.ForeColor = SystemColors.MenuHighlight;
            listView1.Items.AddRange(new ListViewItem[] { listViewItem1, listViewItem2, listViewItem3, listViewItem4, listViewItem5 });
            listView1.LargeImageList = imageList1;
            listView1.Location = new Point(19, 105);
            listView1.MultiSelect = false;
            listView1.Name = "listView1";
            listView1.Size = new Size(484, 248);
            listView1.TabIndex = 5;
            listView1.UseCompatibleStateImageBehavior = false;
            listView1.MouseUp += listView1_MouseUp;
            // 
            // imageList1
            // 
            imageList1.ColorDepth = ColorDepth.Depth32Bit;
            imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
            imageList1.TransparentColor = Color.Transparent;
            imageList1.Images.SetKeyName(0, "disable");
            imageList1.Images.SetKeyName(1, "enable");
            // 
            // uiLine2
            // 
            uiLine2.BackColor = Color.Transparent;
            uiLine2.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiLine2.ForeColor = Color.Red;
            uiLine2.Location = new Point(52, 323);
            uiLine2.MinimumSize = new Size(1, 1);
            uiLine2.Name = "uiLine2";
            uiLine2.Size = new Size(348, 29);
            uiLine2.TabIndex = 6;
            uiLine2.Text = "请设置内网";
            // 
            // SelectAdapter
            // 
            AllowAddControlOnTitle = true;
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(490, 423);
            Controls.Add(uiLine2);
            Controls.Add(listView1);
            Controls.Add(uiLine1);
            Controls.Add(uiButton1);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SelectAdapter";
            Padding = new Padding(0, 55, 0, 0);
            Text = "请选择其中一个设置为外网卡:";
            TitleFont = new Font("华文中宋", 18F, FontStyle.Regular, GraphicsUnit.Point, 134);
            TitleHeight = 55;
            ZoomScaleRect = new Rectangle(15, 15, 800, 450);
            Load += SelectAdapter_Load;
            ResumeLayout(false);
        }
    }
}
