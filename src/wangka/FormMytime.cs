/*
 * Lets the user build scheduled tasks in a grid. The trigger mode comes from uiComboBox1, the
 * action from uiComboBox2, and the time from uiDatetimePicker1. Changing the mode reformats and
 * enables or disables the picker. Changing the action enables or disables the backup-record box.
 * The add button puts the current choices into a new grid row, and clicking a cell can delete a
 * row.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using static wangka.FormMytime;

namespace wangka
{
    public partial class FormMytime : Form
    {
        /// <summary>
        /// Trigger mode labels listed in uiComboBox1. uiComboBox1_SelectedIndexChanged matches on
        /// the same literal strings, so a changed value here also needs its case label changed
        /// there.
        /// </summary>
        private static class 模式
        {
            internal static readonly string 每天 = "每天";
            internal static readonly string 电脑空闲时 = "电脑空闲时";
            internal static readonly string 定时 = "定时";
            internal static readonly string 开机时 = "开机时";
            internal static readonly string 外网断开时 = "外网断开时";
            internal static readonly string 内网断开时 = "内网断开时";
        }
        /// <summary>
        /// Action labels for uiComboBox2. uiComboBox2_SelectedIndexChanged switches on these same
        /// literals rather than on the fields, so the two must stay in step.
        /// </summary>
        private static class 任务类型
        {
            internal static readonly string 关机 = "关机";
            internal static readonly string 重启 = "重启";
            internal static readonly string 休眠 = "休眠";
            internal static readonly string 锁屏 = "锁屏";
            internal static readonly string 断开内网 = "断开内网";
            internal static readonly string 断开外网 = "断开外网";
            internal static readonly string 开启内网 = "开启内网";
            internal static readonly string 开启外网 = "开启外网";
            internal static readonly string 还原网卡状态 = "还原网卡状态";
        }
        public FormMytime()
        {
            InitializeComponent();           
            //创建一个新的设置按钮
            Sunny.UI.UISymbolButton 设置 = new Sunny.UI.UISymbolButton(){ Symbol = 61461, SymbolSize = 24, Text = "设置", };
            // 每天   电脑空闲时
            uiComboBox1.Items.Add(模式.每天);
            uiComboBox1.Items.Add(模式.电脑空闲时);
            uiComboBox1.Items.Add(模式.定时);
            uiComboBox1.Items.Add(模式.开机时);
            uiComboBox1.Items.Add(模式.外网断开时);
            uiComboBox1.Items.Add(模式.内网断开时);
            // InitializeComponent has already subscribed the SelectedIndexChanged handlers, so
            // this selection is meant to set the picker for the 每天 mode.
            uiComboBox1.SelectedIndex = 0;
            // The order of adds fixes each item's index, which puts 还原网卡状态 at index 0 as the
            // default action.
            uiComboBox2.Items.Add(任务类型.还原网卡状态);
            uiComboBox2.Items.Add(任务类型.断开内网);
            uiComboBox2.Items.Add(任务类型.断开外网);
            uiComboBox2.Items.Add(任务类型.开启内网);
            uiComboBox2.Items.Add(任务类型.开启外网);
            uiComboBox2.Items.Add(任务类型.关机);
            uiComboBox2.Items.Add(任务类型.重启);
            uiComboBox2.Items.Add(任务类型.休眠);
            // With 还原网卡状态 selected, the action handler leaves uiCoBoxBackup enabled.
            uiComboBox2.SelectedIndex = 0;
        }      
        
        private void 检查ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show("当前版本为1.0.0，暂无更新。", "检查更新", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }   
        private void ReplaceButtonWithTextBox()
        {
            // Only takes the picker out of the table layout. The field still holds the control,
            // and nothing takes its place in that cell.
            uiTableLayoutPanel1.Controls.Remove(uiDatetimePicker1);
        }
        /// <summary>
        /// Builds one row whose three cells follow the grid's column order: timing, task and
        /// enabled. It reads the combo boxes and picker as they are at click time.
        /// </summary>
        private void uiSymbolButton1_Click(object sender, EventArgs e)
        {

            //添加每天断开开始任务
            var newRow = new DataGridViewRow();
            //执行时机
            var cell1 = new DataGridViewTextBoxCell();
            // Mode text and trimmed picker text are joined with no separator. For example, 每天 with
            // a picker showing "       08:00:00" gives "每天08:00:00".
            cell1.Value = uiComboBox1.Text+ uiDatetimePicker1.Text.Trim() ;
            newRow.Cells.Add(cell1);
            //任务
            var cell2 = new DataGridViewTextBoxCell();
            cell2.Value = uiComboBox2.Text;
            newRow.Cells.Add(cell2);
            var cell3 = new DataGridViewTextBoxCell();
            // Every new row starts marked as enabled.
            cell3.Value = "✔";
            newRow.Cells.Add(cell3);
            uiDataGridView1.Rows.Add(newRow);

            //【文字】使用换行，宽度固定，高度可变
            uiDataGridView1.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells; //自动调整行高
            // Columns are looked up by their Name, so renaming a column in the designer breaks
            // these lines. Repeating the settings on each add does no harm.
            uiDataGridView1.Columns["ColTask"].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            uiDataGridView1.Columns["Column1"].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            uiDataGridView1.Columns["ColEnable"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        }
        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        private void uiComboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An index of -1 means nothing is selected, and then the picker is left unchanged.
            if (uiComboBox1.SelectedIndex != -1)
            {
                switch (uiComboBox1.SelectedItem.ToString())
                {
                    case "每天":
                        // The leading spaces are part of the format string, and the pattern shows
                        // only the time of day. The two-space format used by the disabled modes
                        // shows no date or time.
                        uiDatetimePicker1.DateFormat = "       HH:mm:ss";
                        uiDatetimePicker1.Enabled = true;
                        break;
                    case "电脑空闲时":
                        uiDatetimePicker1.DateFormat = "  ";
                        uiDatetimePicker1.Enabled = false;
                        break;
                    case "开机时":
                        uiDatetimePicker1.DateFormat = "  ";
                        uiDatetimePicker1.Enabled = false;
                        break;
                    // Only 定时 shows a full date, because it names a single moment rather than a
                    // daily time.
                    case "定时":
                        uiDatetimePicker1.DateFormat = "yyyy-MM-dd HH:mm:ss";
                        uiDatetimePicker1.Enabled = true;
                        break;
                    case "外网断开时":
                        uiDatetimePicker1.DateFormat = "  ";
                        uiDatetimePicker1.Enabled = false;
                        break;
                    case "内网断开时":
                        uiDatetimePicker1.DateFormat = "  ";
                        uiDatetimePicker1.Enabled = false;
                        break;
                    default:
                        uiDatetimePicker1.Enabled = false;
                        break;

                }
            }
        }
        private void uiComboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            // There is no -1 check here, so this handler needs an item to be selected when it
            // runs.
            switch (uiComboBox2.SelectedItem.ToString())
            {
                //关机、重启、休眠
                case "关机":
                    uiCoBoxBackup.Enabled = false;
                    break;
                case "重启":
                    uiCoBoxBackup.Enabled = false;
                    break;
                case "休眠":
                    uiCoBoxBackup.Enabled = false;
                    break;
                case "锁屏":
                    uiCoBoxBackup.Enabled = false;
                    break;
                case "断开内网":
                    uiCoBoxBackup.Enabled = false;
                    break;
                case "断开外网":
                    uiCoBoxBackup.Enabled = false;
                    break;
                case "开启内网":
                    uiCoBoxBackup.Enabled = false;
                    break;
                case "开启外网":
                    uiCoBoxBackup.Enabled = false;
                    break;
                // This is the only action that enables the backup-record selector.
                case "还原网卡状态":
                    uiCoBoxBackup.Enabled = true;
                    break;

            }
        }
     
        /// <summary>
        /// Removes the clicked row only when that column's header text is 删除. Header clicks have
        /// RowIndex -1 and are ignored.
        /// </summary>
        private void uiDataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && uiDataGridView1.Columns[e.ColumnIndex].HeaderText == "删除")
            {
                uiDataGridView1.Rows.RemoveAt(e.RowIndex);
            }
        }
        private void labbackup_Click(object sender, EventArgs e)
        {

        }
        private void uiButton1_Click(object sender, EventArgs e)
        {
            // Runs the same row-adding routine, passing the button's sender and args through
            // unchanged.
            uiSymbolButton1_Click(sender, e);
        }
    }
}
