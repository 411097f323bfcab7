namespace wangka
{
    partial class FormMytime
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMytime));
            DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle7 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            imageList2 = new ImageList(components);
            toolStripMenuItem9 = new ToolStripMenuItem();
            toolStripMenuItem10 = new ToolStripMenuItem();
            splitContainer2 = new SplitContainer();
            uiTableLayoutPanel1 = new Sunny.UI.UITableLayoutPanel();
            uiTextBox1 = new Sunny.UI.UITextBox();
            uiComboBox1 = new Sunny.UI.UIComboBox();
            uiCoBoxBackup = new Sunny.UI.UIComboBox();
            uiDatetimePicker1 = new Sunny.UI.UIDatetimePicker();
            uiComboBox2 = new Sunny.UI.UIComboBox();
            label1 = new Label();
            label2 = new Label();
            label3 = new Label();
            label4 = new Label();
            uiButton1 = new Sunny.UI.UIButton();
            uiDataGridView1 = new Sunny.UI.UIDataGridView();
            Column1 = new DataGridViewTextBoxColumn();
            ColTask = new DataGridViewTextBoxColumn();
            ColEnable = new DataGridViewTextBoxColumn();
            toolStrip1 = new ToolStrip();
            toolStripButton2 = new ToolStripButton();
            toolStripButton3 = new ToolStripButton();
            toolStripButton4 = new ToolStripButton();
            toolStripButton1 = new ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)splitContainer2).BeginInit();
            splitContainer2.Panel1.SuspendLayout();
            splitContainer2.Panel2.SuspendLayout();
            splitContainer2.SuspendLayout();
            uiTableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)uiDataGridView1).BeginInit();
            toolStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // imageList2
            // 
            imageList2.ColorDepth = ColorDepth.Depth32Bit;
            imageList2.ImageStream = (ImageListStreamer)resources.GetObject("imageList2.ImageStream");
            imageList2.TransparentColor = Color.Transparent;
            imageList2.Images.SetKeyName(0, "computerDisable.png");
            imageList2.Images.SetKeyName(1, "computerEnable.png");
            imageList2.Images.SetKeyName(2, "cloud.ico");
            // 
            // toolStripMenuItem9
            // 
            toolStripMenuItem9.DropDownItems.AddRange(new ToolStripItem[] { toolStripMenuItem10 });
            toolStripMenuItem9.Image = (Image)resources.GetObject("toolStripMenuItem9.Image");
            toolStripMenuItem9.Name = "toolStripMenuItem9";
            toolStripMenuItem9.Size = new Size(68, 53);
            toolStripMenuItem9.Text = "配置网卡";
            toolStripMenuItem9.TextImageRelation = TextImageRelation.ImageAboveText;
            // 
            // toolStripMenuItem10
            // 
            toolStripMenuItem10.Name = "toolStripMenuItem10";
            toolStripMenuItem10.Size = new Size(68, 22);
            // 
            // splitContainer2
            // 
            splitContainer2.Dock = DockStyle.Fill;
            splitContainer2.Location = new Point(0, 25);
            splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            splitContainer2.Panel1.Controls.Add(uiTableLayoutPanel1);
            // 
            // splitContainer2.Panel2
            // 
            splitContainer2.Panel2.Controls.Add(uiDataGridView1);
            splitContainer2.Size = new Size(912, 361);
            splitContainer2.SplitterDistance = 316;
            splitContainer2.TabIndex = 6;
            // 
            // uiTableLayoutPanel1
            // 
            uiTableLayoutPanel1.BackColor = Color.FromArgb(243, 249, 255);
            uiTableLayoutPanel1.ColumnCount = 2;
            uiTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 60F));
            uiTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            uiTableLayoutPanel1.Controls.Add(uiTextBox1, 1, 4);
            uiTableLayoutPanel1.Controls.Add(uiComboBox1, 1, 0);
            uiTableLayoutPanel1.Controls.Add(uiCoBoxBackup, 1, 3);
            uiTableLayoutPanel1.Controls.Add(uiDatetimePicker1, 1, 2);
            uiTableLayoutPanel1.Controls.Add(uiComboBox2, 1, 1);
            uiTableLayoutPanel1.Controls.Add(label1, 0, 0);
            uiTableLayoutPanel1.Controls.Add(label2, 0, 1);
            uiTableLayoutPanel1.Controls.Add(label3, 0, 2);
            uiTableLayoutPanel1.Controls.Add(label4, 0, 3);
            uiTableLayoutPanel1.Controls.Add(uiButton1, 0, 5);
            uiTableLayoutPanel1.Dock = DockStyle.Fill;
            uiTableLayoutPanel1.Location = new Point(0, 0);
            uiTableLayoutPanel1.Margin = new Padding(3, 30, 3, 30);
            uiTableLayoutPanel1.Name = "uiTableLayoutPanel1";
            uiTableLayoutPanel1.Padding = new Padding(0, 10, 0, 10);
            uiTableLayoutPanel1.RowCount = 6;
            uiTableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 16.666672F));
            uiTableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 16.666668F));
            uiTableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 16.666668F));
            uiTableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 16.666668F));
            uiTableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 16.666668F));
            uiTableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 16.666668F));
            uiTableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            uiTableLayoutPanel1.Size = new Size(316, 361);
            uiTableLayoutPanel1.TabIndex = 52;
            uiTableLayoutPanel1.TagString = null;
            // 
            // uiTextBox1
            // 
            uiTextBox1.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiTextBox1.Location = new Point(64, 239);
            uiTextBox1.Margin = new Padding(4, 5, 4, 5);
            uiTextBox1.MinimumSize = new Size(1, 16);
            uiTextBox1.Name = "uiTextBox1";
            uiTextBox1.Padding = new Padding(5);
            uiTextBox1.ShowText = false;
            uiTextBox1.Size = new Size(150, 17);
            uiTextBox1.TabIndex = 53;
            uiTextBox1.Text = "uiTextBox1";
            uiTextBox1.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            uiTextBox1.Visible = false;
            uiTextBox1.Watermark = "";
            // 
            // uiComboBox1
            // 
            uiComboBox1.DataSource = null;
            uiComboBox1.Dock = DockStyle.Fill;
            uiComboBox1.DropDownStyle = Sunny.UI.UIDropDownStyle.DropDownList;
            uiComboBox1.FillColor = Color.White;
            uiComboBox1.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiComboBox1.ItemHoverColor = Color.FromArgb(155, 200, 255);
            uiComboBox1.ItemSelectForeColor = Color.FromArgb(235, 243, 255);
            uiComboBox1.Location = new Point(64, 15);
            uiComboBox1.Margin = new Padding(4, 5, 4, 5);
            uiComboBox1.MinimumSize = new Size(63, 0);
            uiComboBox1.Name = "uiComboBox1";
            uiComboBox1.Padding = new Padding(0, 0, 30, 2);
            uiComboBox1.Size = new Size(248, 46);
            uiComboBox1.SymbolSize = 24;
            uiComboBox1.TabIndex = 46;
            uiComboBox1.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            uiComboBox1.Watermark = "";
            uiComboBox1.SelectedIndexChanged += uiComboBox1_SelectedIndexChanged;
            // 
            // uiCoBoxBackup
            // 
            uiCoBoxBackup.DataSource = null;
            uiCoBoxBackup.Dock = DockStyle.Fill;
            uiCoBoxBackup.DropDownStyle = Sunny.UI.UIDropDownStyle.DropDownList;
            uiCoBoxBackup.FillColor = Color.White;
            uiCoBoxBackup.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiCoBoxBackup.ItemHoverColor = Color.FromArgb(155, 200, 255);
            uiCoBoxBackup.ItemSelectForeColor = Color.FromArgb(235, 243, 255);
            uiCoBoxBackup.Location = new Point(64, 183);
            uiCoBoxBackup.Margin = new Padding(4, 5, 4, 5);
            uiCoBoxBackup.MinimumSize = new Size(63, 0);
            uiCoBoxBackup.Name = "uiCoBoxBackup";
            uiCoBoxBackup.Padding = new Padding(0, 0, 30, 2);
            uiCoBoxBackup.Size = new Size(248, 46);
            uiCoBoxBackup.SymbolSize = 24;
            uiCoBoxBackup.TabIndex = 49;
            uiCoBoxBackup.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            uiCoBoxBackup.Watermark = "";
            // 
            // uiDatetimePicker1
            // 
            uiDatetimePicker1.Dock = DockStyle.Fill;
            uiDatetimePicker1.FillColor = Color.White;
            uiDatetimePicker1.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiDatetimePicker1.Location = new Point(64, 127);
            uiDatetimePicker1.Margin = new Padding(4, 5, 4, 5);
            uiDatetimePicker1.MaxLength = 19;
            uiDatetimePicker1.MinimumSize = new Size(63, 0);
            uiDatetimePicker1.Name = "uiDatetimePicker1";
            uiDatetimePicker1.Padding = new Padding(0, 0, 30, 2);
            uiDatetimePicker1.ShowToday = true;
            uiDatetimePicker1.Size = new Size(248, 46);
            uiDatetimePicker1.SymbolDropDown = 61555;
            uiDatetimePicker1.SymbolNormal = 61555;
            uiDatetimePicker1.SymbolSize = 24;
            uiDatetimePicker1.TabIndex = 48;
            uiDatetimePicker1.Text = "2025-08-22 00:42:39";
            uiDatetimePicker1.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            uiDatetimePicker1.Value = new DateTime(2025, 8, 22, 0, 42, 39, 321);
            uiDatetimePicker1.Watermark = "";
            // 
            // uiComboBox2
            // 
            uiComboBox2.DataSource = null;
            uiComboBox2.Dock = DockStyle.Fill;
            uiComboBox2.DropDownStyle = Sunny.UI.UIDropDownStyle.DropDownList;
            uiComboBox2.FillColor = Color.White;
            uiComboBox2.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiComboBox2.ItemHoverColor = Color.FromArgb(155, 200, 255);
            uiComboBox2.ItemSelectForeColor = Color.FromArgb(235, 243, 255);
            uiComboBox2.Location = new Point(64, 71);
            uiComboBox2.Margin = new Padding(4, 5, 4, 5);
            uiComboBox2.MinimumSize = new Size(63, 0);
            uiComboBox2.Name = "uiComboBox2";
            uiComboBox2.Padding = new Padding(0, 0, 30, 2);
            uiComboBox2.Size = new Size(248, 46);
            uiComboBox2.SymbolSize = 24;
            uiComboBox2.TabIndex = 45;
            uiComboBox2.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            uiComboBox2.Watermark = "";
            uiComboBox2.SelectedIndexChanged += uiComboBox2_SelectedIndexChanged;
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            label1.AutoSize = true;
            label1.BackColor = Color.FromArgb(243, 249, 255);
            label1.Location = new Point(22, 10);
            label1.Name = "label1";
            label1.Size = new Size(35, 56);
            label1.TabIndex = 38;
            label1.Text = "模式:";
            label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            label2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            label2.AutoSize = true;
            label2.BackColor = Color.FromArgb(243, 249, 255);
            label2.Location = new Point(22, 66);
            label2.Name = "label2";
            label2.Size = new Size(35, 56);
            label2.TabIndex = 38;
            label2.Text = "执行:";
            label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label3
            // 
            label3.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            label3.AutoSize = true;
            label3.BackColor = Color.FromArgb(243, 249, 255);
            label3.Location = new Point(22, 122);
            label3.Name = "label3";
            label3.Size = new Size(35, 56);
            label3.TabIndex = 38;
            label3.Text = "时间:";
            label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label4
            // 
            label4.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            label4.AutoSize = true;
            label4.BackColor = Color.FromArgb(243, 249, 255);
            label4.Location = new Point(13, 178);
            label4.Name = "label4";
            label4.Size = new Size(44, 56);
            label4.TabIndex = 38;
            label4.Text = "备份记录:";
            label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // uiButton1
            // 
            uiButton1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom;
            uiTableLayoutPanel1.SetColumnSpan(uiButton1, 2);
            uiButton1.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiButton1.Location = new Point(94, 293);
            uiButton1.MinimumSize = new Size(1, 1);
            uiButton1.Name = "uiButton1";
            uiButton1.Size = new Size(128, 55);
            uiButton1.TabIndex = 54;
            uiButton1.Text = "添加任务";
            uiButton1.TipsFont = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiButton1.Click += uiButton1_Click;
            // 
            // uiDataGridView1
            // 
            uiDataGridView1.AllowUserToAddRows = false;
            uiDataGridView1.AllowUserToDeleteRows = false;
            dataGridViewCellStyle6.BackColor = Color.FromArgb(235, 243, 255);
            uiDataGridView1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle6;
            uiDataGridView1.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            uiDataGridView1.BackgroundColor = Color.FromArgb(243, 249, 255);
            uiDataGridView1.CellBorderStyle = DataGridViewCellBorderStyle.Sunken;
            uiDataGridView1.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
            uiDataGridView1.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Sunken;
            dataGridViewCellStyle7.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle7.BackColor = Color.FromArgb(80, 160, 255);
            dataGridViewCellStyle7.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            dataGridViewCellStyle7.ForeColor = Color.White;
            dataGridViewCellStyle7.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle7.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle7.WrapMode = DataGridViewTriState.True;
            uiDataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle7;
            uiDataGridView1.ColumnHeadersHeight = 32;
            uiDataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            uiDataGridView1.Columns.AddRange(new DataGridViewColumn[] { Column1, ColTask, ColEnable });
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.Window;
            dataGridViewCellStyle1.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            dataGridViewCellStyle1.ForeColor = Color.FromArgb(48, 48, 48);
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.False;
            uiDataGridView1.DefaultCellStyle = dataGridViewCellStyle1;
            uiDataGridView1.Dock = DockStyle.Fill;
            uiDataGridView1.EnableHeadersVisualStyles = false;
            uiDataGridView1.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiDataGridView1.GridColor = Color.FromArgb(80, 160, 255);
            uiDataGridView1.Location = new Point(0, 0);
            uiDataGridView1.MultiSelect = false;
            uiDataGridView1.Name = "uiDataGridView1";
            uiDataGridView1.ReadOnly = true;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = Color.FromArgb(235, 243, 255);
            dataGridViewCellStyle2.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            dataGridViewCellStyle2.ForeColor = Color.FromArgb(48, 48, 48);
            dataGridViewCellStyle2.SelectionBackColor = Color.FromArgb(80, 160, 255);
            dataGridViewCellStyle2.SelectionForeColor = Color.White;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            uiDataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
            uiDataGridView1.RowHeadersVisible = false;
            dataGridViewCellStyle3.BackColor = Color.White;
            dataGridViewCellStyle3.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiDataGridView1.RowsDefaultCellStyle = dataGridViewCellStyle3;
            uiDataGridView1.SelectedIndex = -1;
            uiDataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            uiDataGridView1.Size = new Size(592, 361);
            uiDataGridView1.StripeOddColor = Color.FromArgb(235, 243, 255);
            uiDataGridView1.TabIndex = 1;
            uiDataGridView1.CellClick += uiDataGridView1_CellClick;
            // 
            // Column1
            // 
            Column1.HeaderText = "执行时机";
            Column1.Name = "Column1";
            Column1.ReadOnly = true;
            Column1.Resizable = DataGridViewTriState.True;
            Column1.Width = 200;
            // 
            // ColTask
            // 
            ColTask.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            ColTask.HeaderText = "任务";
            ColTask.Name = "ColTask";
            ColTask.ReadOnly = true;
            // 
            // ColEnable
            // 
            ColEnable.FillWeight = 50F;
            ColEnable.HeaderText = "已启用";
            ColEnable.Name = "ColEnable";
            ColEnable.ReadOnly = true;
            ColEnable.Width = 70;
            // 
            // toolStrip1
            // 
            toolStrip1.Items.AddRange(new ToolStripItem[] { toolStripButton2, toolStripButton3, toolStripButton4, toolStripButton1 });
            toolStrip1.Location = new Point(0, 0);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.Size = new Size(912, 25);
            toolStrip1.TabIndex = 7;
            toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButton2
            // 
            toolStripButton2.Image = (Image)resources.GetObject("toolStripButton2.Image");
            toolStripButton2.ImageTransparentColor = Color.Magenta;
            toolStripButton2.Name = "toolStripButton2";
            toolStripButton2.Size = new Size(76, 22);
            toolStripButton2.Text = "添加任务";
            // 
            // toolStripButton3
            // 
            toolStripButton3.Image = (Image)resources.GetObject("toolStripButton3.Image");
            toolStripButton3.ImageTransparentColor = Color.Magenta;
            toolStripButton3.Name = "toolStripButton3";
            toolStripButton3.Size = new Size(76, 22);
            toolStripButton3.Text = "删除任务";
            // 
            // toolStripButton4
            // 
            toolStripButton4.Image = (Image)resources.GetObject("toolStripButton4.Image");
            toolStripButton4.ImageTransparentColor = Color.Magenta;
            toolStripButton4.Name = "toolStripButton4";
            toolStripButton4.Size = new Size(76, 22);
            toolStripButton4.Text = "启用任务";
            // 
            // toolStripButton1
            // 
            toolStripButton1.Image = (Image)resources.GetObject("toolStripButton1.Image");
            toolStripButton1.ImageTransparentColor = Color.Magenta;
            toolStripButton1.Name = "toolStripButton1";
            toolStripButton1.Size = new Size(76, 22);
            toolStripButton1.Text = "禁用任务";
            // 
            // FormMytime
            // 
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(912, 386);
            Controls.Add(splitContainer2);
            Controls.Add(toolStrip1);
            Name = "FormMytime";
            splitContainer2.Panel1.ResumeLayout(false);
            splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer2).EndInit();
            splitContainer2.ResumeLayout(false);
            uiTableLayoutPanel1.ResumeLayout(false);
            uiTableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)uiDataGridView1).EndInit();
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion

        private ToolStripMenuItem toolStripMenuItem9;
        private ToolStripMenuItem toolStripMenuItem10;
        private ImageList imageList2;
        private SplitContainer splitContainer2;
        private Sunny.UI.UIDataGridView uiDataGridView1;
        private Sunny.UI.UITableLayoutPanel uiTableLayoutPanel1;
        private Sunny.UI.UITextBox uiTextBox1;
        private Sunny.UI.UIComboBox uiComboBox1;
        private Sunny.UI.UIComboBox uiCoBoxBackup;
        private Sunny.UI.UIDatetimePicker uiDatetimePicker1;
        private Sunny.UI.UIComboBox uiComboBox2;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Sunny.UI.UIButton uiButton1;
        private ToolStrip toolStrip1;
        private ToolStripButton toolStripButton1;
        private ToolStripButton toolStripButton2;
        private ToolStripButton toolStripButton3;
        private ToolStripButton toolStripButton4;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn ColTask;
        private DataGridViewTextBoxColumn ColEnable;
    }
}
