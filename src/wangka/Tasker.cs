/*
 * Schedules cutting and restoring two network adapters, an inner and an outer one, from a settings
 * form. Check boxes on the form attach or detach handlers held by four nested workers. InnerBreak
 * and OuterBreak cut an adapter when the machine is idle, off duty, or both. InnerConnect and
 * OuterConnect test each adapter every ten seconds and on management events, then raise the static
 * CheckNetworkstatus with the result. Restore handlers subscribed to that event reconnect an
 * adapter reported as down, either at any hour or only in work hours. Settings are kept in the ini
 * section "taskerSetting" through the static setting, which the rule handlers read each time they
 * run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using wangka.Models;
using Timer = System.Timers.Timer;
using System.Management;

namespace wangka
{
    public class Tasker : Form
    {
        /// <summary>
        /// Raised by CheckNetStatus of both connect workers with four values: the refreshed
        /// adapter, whether it is enabled, whether its gateway answered, and whether it is the
        /// outer one. Every subscriber receives both adapters' reports, so each one filters on the
        /// last argument. It is raised with ?.Invoke, so it does nothing while no rule is on.
        /// </summary>
        public static Action<AdapterConfigInfos, bool, bool, bool> CheckNetworkstatus;
        /// <summary>
        /// Shared by all nested workers, whose handlers read the work hours and idle minutes from
        /// it. It is null until Tasker_Load maps it from the ini, so no rule handler may be
        /// attached before Load runs.
        /// </summary>
        public static TaskerSetting setting { get; set; }
        /// <summary>
        /// Every worker sends its restricted-mode console note through this one debouncer, so notes
        /// from several timers pass through the same instance.
        /// </summary>
        public Debounce messageDebounce = new Debounce(3000);
        /// <summary>
        /// The four workers are built with the form object, before InitializeComponent and Load.
        /// Each break worker starts its own 10-second timer with no handlers. Each connect worker
        /// reads its adapter from the ini, joins the shared connect timer and subscribes to
        /// First.watcher, so First.watcher must exist before a Tasker is created.
        /// </summary>
        InnerBreak innerBreak = new InnerBreak();
        OuterBreak outerBreak = new OuterBreak();
        InnerConnect innerConnect = new InnerConnect();
        OuterConnect outerConnect = new OuterConnect();
        public Tasker()
        {
            InitializeComponent();
        }
        /// <summary>
        /// True while Tasker_Load copies saved values into the controls. Each assignment there
        /// raises change events, and this flag makes SetAndSaveSetting skip writing a half-restored
        /// setting back to the file.
        /// </summary>
        bool isIniSetting = false;
      
        /// <summary>
        /// Order matters here: the save handlers are attached first, then setting is loaded, then
        /// the controls are filled under isIniSetting. The rule handlers wired by the designer are
        /// already live, so each restored box attaches its rule and runs its exclusions. The
        /// exclusions are symmetric, so if two conflicting boxes were saved as checked, the one
        /// restored later wins.
        /// </summary>
        private void Tasker_Load(object sender, EventArgs e)
        {
            var manager = new verify.InitClass("");
            // A failed license check disables the form. The workers keep ticking, but they test
            // First.tasker.Enabled and only print a note instead of touching adapters.
            if (!manager.CheckLicense(out string resMess))
            {
                this.Enabled = false;
            }
            this.uiCheckBox1_innerBreak.CheckedChanged += new System.EventHandler(this.SetAndSaveSetting);
            this.uiCheckBox2innerBreak.CheckedChanged += new System.EventHandler(this.SetAndSaveSetting);
            this.uiCheckBox3innerBreak.CheckedChanged += new System.EventHandler(this.SetAndSaveSetting);
            this.uiCheckBox4outerBreak_elapse.CheckedChanged += new System.EventHandler(this.SetAndSaveSetting);
            this.uiCheckBox5outerBreak_offduty.CheckedChanged += new System.EventHandler(this.SetAndSaveSetting);
            this.uiCheckBox6outerBreak.CheckedChanged += new System.EventHandler(this.SetAndSaveSetting);

            this.uiCheckBox7outConnect_onduty.CheckedChanged += new System.EventHandler(this.SetAndSaveSetting);
            this.uiCheckBox8innerConnect_onduty.CheckedChanged += new System.EventHandler(this.SetAndSaveSetting);
            this.uiCheckBox9innerConnect_keep.CheckedChanged += new System.EventHandler(this.SetAndSaveSetting);
            this.uiCheckBox10outConnect_keep.CheckedChanged += new System.EventHandler(this.SetAndSaveSetting);

            // The time pickers and the minute box feed the same save routine through small adapter
            // methods that match their event signatures.
            this.uiTimePicker1.ValueChanged += TimePickerSetAndSaveSetting;
            this.uiTimePicker2.ValueChanged += TimePickerSetAndSaveSetting;
            this.uiIntegerUpDown1.ValueChanged += UpDownSetAndSaveSetting;



            // A missing section falls back to a fresh TaskerSetting, so setting is non-null from
            // this point on.
            setting = IniHelper.defaultInstance.MapFromFile<TaskerSetting>("taskerSetting") ?? new TaskerSetting();

            if (setting != null)
            {
                isIniSetting = true;
                // Only the time of day is stored. Adding it to today's date gives the picker a
                // full DateTime, so 18:30 becomes today at 18:30.
                this.uiTimePicker1.Value = DateTime.Today.Add(setting._startTime);
                this.uiTimePicker2.Value = DateTime.Today.Add(setting._endTime);
                this.uiIntegerUpDown1.Value = setting.idealMinute;
                this.uiCheckBox1_innerBreak.Checked = setting.innerBreakOnElapsed;
                this.uiCheckBox2innerBreak.Checked = setting.innerBreakOffDuty;
                this.uiCheckBox3innerBreak.Checked = setting.innerBreakOffDutyAndElapsed;
                this.uiCheckBox4outerBreak_elapse.Checked = setting.outerBreakOnElapsed;
                this.uiCheckBox5outerBreak_offduty.Checked = setting.outerBreakOffDuty;
                this.uiCheckBox6outerBreak.Checked = setting.outerBreakOffDutyAndElapsed;
                // The connect boxes are restored after all break boxes of their group, so a saved
                // keep-connect clears any break rule restored above it.
                this.uiCheckBox9innerConnect_keep.Checked = setting.innerConnectKeepConnect;
                this.uiCheckBox8innerConnect_onduty.Checked = setting.innerConnectOnDuty;
                this.uiCheckBox10outConnect_keep.Checked = setting.outerConnectKeepConnect;
                this.uiCheckBox7outConnect_onduty.Checked = setting.outerConnectOnDuty;

                isIniSetting = false;
            }
        }

        /// <summary>
        /// This adapter and the next one ignore their arguments and re-save every control, just as
        /// a check box change does.
        /// </summary>
        private void UpDownSetAndSaveSetting(object sender, int value)
        {
            SetAndSaveSetting(null, null);
        }

        private void TimePickerSetAndSaveSetting(object sender, DateTime value)
        {
            SetAndSaveSetting(null, null);
        }


        private void uiCheckBoxGroup1_ValueChanged(object sender, Sunny.UI.CheckBoxGroupEventArgs e)
        {
            var firstBox = this.uiCheckBoxGroup1.Items[0] as Sunny.UI.UICheckBox;
            if (firstBox != null)
            {
                firstBox.Text = "测试修改";
            }


                MessageBox.Show("选中项：" + string.Join(", ", e.SelectedIndexes));


        }

        private void uiCheckBox1_CheckedChanged(object sender, EventArgs e)
        {
            // The idle rule excludes keep-connect, the on-duty connect, which would restore what it
            // cuts in work hours, and the combined rule 3. It may stay on together with off-duty
            // rule 2.
            innerBreak.setElapsed(uiCheckBox1_innerBreak.Checked);
            if (uiCheckBox1_innerBreak.Checked)
            {
                // Each box cleared here raises its own handler, which detaches that rule and saves
                // the setting. The cascade stops because a handler clears other boxes only when
                // its own box is checked.
                uiCheckBox9innerConnect_keep.Checked = uiCheckBox8innerConnect_onduty.Checked = uiCheckBox3innerBreak.Checked = false;
            }


        }

        /// <summary>
        /// Copies every control into the shared setting and writes it under "taskerSetting". The
        /// workers read setting when their handlers next run, so a changed work hour or idle length
        /// takes effect without reattaching anything.
        /// </summary>
        private void SetAndSaveSetting(object sender, EventArgs e)
        {
            if (isIniSetting)
                return;
            setting._startTime = uiTimePicker1.Value.TimeOfDay;
            setting._endTime = uiTimePicker2.Value.TimeOfDay;
            setting.idealMinute = uiIntegerUpDown1.Value;
            setting.innerBreakOffDuty = uiCheckBox2innerBreak.Checked;
            setting.innerBreakOffDutyAndElapsed = uiCheckBox3innerBreak.Checked;
            setting.innerBreakOnElapsed = uiCheckBox1_innerBreak.Checked;

            setting.outerBreakOnElapsed = uiCheckBox4outerBreak_elapse.Checked;
            setting.outerBreakOffDuty = uiCheckBox5outerBreak_offduty.Checked;
            setting.outerBreakOffDutyAndElapsed = uiCheckBox6outerBreak.Checked;

            setting.innerConnectKeepConnect = uiCheckBox9innerConnect_keep.Checked;
            setting.innerConnectOnDuty = uiCheckBox8innerConnect_onduty.Checked;
            setting.outerConnectKeepConnect = uiCheckBox10outConnect_keep.Checked;
            setting.outerConnectOnDuty = uiCheckBox7outConnect_onduty.Checked;
            IniHelper.defaultInstance.MapToFile(setting, "taskerSetting");
        }

        private void uiCheckBox4_CheckedChanged(object sender, EventArgs e)
        {
            // Attaches or detaches the outer idle handler on OuterBreak's own timer.
            outerBreak.setElapsed(uiCheckBox4outerBreak_elapse.Checked);
            // The outer idle rule excludes the combined rule, outer keep-connect and the outer
            // on-duty connect. Off-duty rule 5 may stay on.
            if (uiCheckBox4outerBreak_elapse.Checked)
            {
                uiCheckBox6outerBreak.Checked = false; uiCheckBox10outConnect_keep.Checked = false; uiCheckBox7outConnect_onduty.Checked = false;
            }
        }

        private void uiCheckBox9_CheckedChanged(object sender, EventArgs e)
        {
            // Keep-connect restores the inner adapter whenever it is reported down. Every inner
            // break rule and the on-duty check are therefore cleared before it is attached;
            // otherwise the next check would undo a break.
            if (uiCheckBox9innerConnect_keep.Checked)
            {
                uiCheckBox8innerConnect_onduty.Checked = false;
                uiCheckBox1_innerBreak.Checked = false;
                uiCheckBox2innerBreak.Checked = false;
                uiCheckBox3innerBreak.Checked = false;
            }

            innerConnect.setKeepConnect(uiCheckBox9innerConnect_keep.Checked);

        }

        private void uiCheckBox10_CheckedChanged(object sender, EventArgs e)
        {
            // Applies the same exclusions as inner keep-connect, here to the outer boxes 7, 4, 5
            // and 6.
            if (uiCheckBox10outConnect_keep.Checked)
            {
                uiCheckBox7outConnect_onduty.Checked = false;
                uiCheckBox4outerBreak_elapse.Checked = false;
                uiCheckBox5outerBreak_offduty.Checked = false;
                uiCheckBox6outerBreak.Checked = false;
            }
            outerConnect.setKeepConnect(uiCheckBox10outConnect_keep.Checked);
        }

        private void Tasker_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (uiCheckBox2innerBreak.Checked) uiCheckBox3innerBreak.Checked = false;
            // Removing a delegate that was never added does nothing, so this line runs whatever
            // the box state is.
            innerBreak.setOffDuty(false);

        }

        private void uiCheckBox2innerBreak_CheckedChanged(object sender, EventArgs e)
        {
            // The off-duty break runs once per off-duty stretch. It excludes keep-connect and the
            // continuous combined rule 3, but it leaves idle rule 1 and the on-duty check as they
            // are.
            innerBreak.setOffDuty(uiCheckBox2innerBreak.Checked);
            if (uiCheckBox2innerBreak.Checked)
            {
                uiCheckBox9innerConnect_keep.Checked = uiCheckBox3innerBreak.Checked = false;
            }

        }

        private void uiCheckBox3innerBreak_CheckedChanged(object sender, EventArgs e)
        {
            // Rule 3 already needs both idle and off duty, so it replaces rules 1 and 2 rather
            // than running beside them.
            innerBreak.setOffDutyAndElapsed(uiCheckBox3innerBreak.Checked);
            if (uiCheckBox3innerBreak.Checked)
            {
                uiCheckBox9innerConnect_keep.Checked = uiCheckBox1_innerBreak.Checked = uiCheckBox2innerBreak.Checked = false;
            }

        }

        private void uiCheckBox5outerBreak_CheckedChanged(object sender, EventArgs e)
        {
            // Clears the combined rule 6 and outer keep-connect, and leaves idle rule 4 and the
            // on-duty check 7 as they are.
            outerBreak.setOffDuty(uiCheckBox5outerBreak_offduty.Checked);

            if (uiCheckBox5outerBreak_offduty.Checked)
            {
                uiCheckBox6outerBreak.Checked = false; uiCheckBox10outConnect_keep.Checked = false;
            }

        }

        private void uiCheckBox6outerBreak_CheckedChanged(object sender, EventArgs e)
        {
            // Like rule 3 on the inner side, this replaces the separate idle and off-duty rules
            // and excludes keep-connect.
            outerBreak.setOffDutyAndElapsed(uiCheckBox6outerBreak.Checked);
            if (uiCheckBox6outerBreak.Checked)
            {
                uiCheckBox4outerBreak_elapse.Checked = uiCheckBox5outerBreak_offduty.Checked = false; uiCheckBox10outConnect_keep.Checked = false;
            }

        }

        private void uiCheckBox8innerConnect_CheckedChanged(object sender, EventArgs e)
        {
            // Keep-connect already restores at any hour, so it and the on-duty check are kept
            // apart; so are the idle break and the on-duty check, which would undo each other.
            if (uiCheckBox8innerConnect_onduty.Checked)
            {
                uiCheckBox9innerConnect_keep.Checked = uiCheckBox1_innerBreak.Checked = false;
            }
            // Subscribes to CheckNetworkstatus rather than to a timer, so this check runs whenever
            // either connect worker reports.
            innerConnect.setOnDuty(uiCheckBox8innerConnect_onduty.Checked);

        }

        private void uiCheckBox7outConnect_CheckedChanged(object sender, EventArgs e)
        {
            if (uiCheckBox7outConnect_onduty.Checked)
            {
                // Mirrors the inner on-duty exclusions for outer keep-connect box 10 and idle rule
                // 4.
                uiCheckBox10outConnect_keep.Checked = uiCheckBox4outerBreak_elapse.Checked = false;
            }
            outerConnect.setOnDuty(uiCheckBox7outConnect_onduty.Checked);
        }

        private void uiIntegerUpDown1_ValueChanged(object sender, int value)
        {
            // Keeps both idle rule captions in step with the minute box. Saving is done by
            // UpDownSetAndSaveSetting, which also handles this event.
            uiCheckBox1_innerBreak.Text = uiCheckBox4outerBreak_elapse.Text = "1.电脑空闲" + uiIntegerUpDown1.Text + "分钟时";
        }

        private void uiTimePicker1_ValueChanged(object sender, DateTime value)
        {

        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The rule handlers are wired here in the constructor, before Load
        /// attaches the save handlers. The minute box has a minimum of 5, so the idle threshold is
        /// at least 300. Load replaces the default times and the default of 15 set here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Tasker));
            this.uiCheckBoxGroup1 = new Sunny.UI.UICheckBoxGroup();
            this.uiCheckBox1_innerBreak = new Sunny.UI.UICheckBox();
            this.uiCheckBox3innerBreak = new Sunny.UI.UICheckBox();
            this.uiCheckBox2innerBreak = new Sunny.UI.UICheckBox();
            this.uiCheckBoxGroup2 = new Sunny.UI.UICheckBoxGroup();
            this.uiCheckBox6outerBreak = new Sunny.UI.UICheckBox();
            this.uiCheckBox4outerBreak_elapse = new Sunny.UI.UICheckBox();
            this.uiCheckBox5outerBreak_offduty = new Sunny.UI.UICheckBox();
            this.uiCheckBoxGroup4 = new Sunny.UI.UICheckBoxGroup();
            this.uiCheckBox7outConnect_onduty = new Sunny.UI.UICheckBox();
            this.uiCheckBox10outConnect_keep = new Sunny.UI.UICheckBox();
            this.uiCheckBoxGroup3 = new Sunny.UI.UICheckBoxGroup();
            this.uiCheckBox8innerConnect_onduty = new Sunny.UI.UICheckBox();
            this.uiCheckBox9innerConnect_keep = new Sunny.UI.UICheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.uiGroupBox1 = new Sunny.UI.UIGroupBox();
            this.uiTimePicker2 = new Sunny.UI.UITimePicker();
            this.uiTimePicker1 = new Sunny.UI.UITimePicker();
            this.uiIntegerUpDown1 = new Sunny.UI.UIIntegerUpDown();
            this.uiLabel3 = new Sunny.UI.UILabel();
            this.uiLabel2 = new Sunny.UI.UILabel();
            this.uiLabel1 = new Sunny.UI.UILabel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.uiCheckBoxGroup1.SuspendLayout();
            this.uiCheckBoxGroup2.SuspendLayout();
            this.uiCheckBoxGroup4.SuspendLayout();
            this.uiCheckBoxGroup3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.uiGroupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // uiCheckBoxGroup1
            // 
            this.uiCheckBoxGroup1.Controls.Add(this.uiCheckBox1_innerBreak);
            this.uiCheckBoxGroup1.Controls.Add(this.uiCheckBox3innerBreak);
            this.uiCheckBoxGroup1.Controls.Add(this.uiCheckBox2innerBreak);
            this.uiCheckBoxGroup1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.uiCheckBoxGroup1.ForeColor = System.Drawing.Color.LightSalmon;
            this.uiCheckBoxGroup1.Location = new System.Drawing.Point(11, 121);
            this.uiCheckBoxGroup1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.uiCheckBoxGroup1.MinimumSize = new System.Drawing.Size(1, 1);
            this.uiCheckBoxGroup1.Name = "uiCheckBoxGroup1";
            this.uiCheckBoxGroup1.Padding = new System.Windows.Forms.Padding(0, 32, 0, 0);
            this.uiCheckBoxGroup1.SelectedIndexes = ((System.Collections.Generic.List<int>)(resources.GetObject("uiCheckBoxGroup1.SelectedIndexes")));
            this.uiCheckBoxGroup1.Size = new System.Drawing.Size(235, 141);
            this.uiCheckBoxGroup1.TabIndex = 0;
            this.uiCheckBoxGroup1.Text = "何时？断开内网 ❌";
            this.uiCheckBoxGroup1.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // uiCheckBox1_innerBreak
            // 
            this.uiCheckBox1_innerBreak.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(249)))), ((int)(((byte)(255)))));
            this.uiCheckBox1_innerBreak.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.uiCheckBox1_innerBreak.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.uiCheckBox1_innerBreak.Location = new System.Drawing.Point(4, 35);
            this.uiCheckBox1_innerBreak.MinimumSize = new System.Drawing.Size(1, 1);
            this.uiCheckBox1_innerBreak.Name = "uiCheckBox1_innerBreak";
            this.uiCheckBox1_innerBreak.Size = new System.Drawing.Size(229, 29);
            this.uiCheckBox1_innerBreak.TabIndex = 0;
            this.uiCheckBox1_innerBreak.Text = "1.每电脑空闲15分钟时";
            this.uiCheckBox1_innerBreak.CheckedChanged += new System.EventHandler(this.uiCheckBox1_CheckedChanged);
            // 
            // uiCheckBox3innerBreak
            // 
            this.uiCheckBox3innerBreak.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(249)))), ((int)(((byte)(255)))));
            this.uiCheckBox3innerBreak.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.uiCheckBox3innerBreak.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.uiCheckBox3innerBreak.Location = new System.Drawing.Point(4, 87);
            this.uiCheckBox3innerBreak.MinimumSize = new System.Drawing.Size(1, 1);
            this.uiCheckBox3innerBreak.Name = "uiCheckBox3innerBreak";
            this.uiCheckBox3innerBreak.Size = new System.Drawing.Size(229, 29);
            this.uiCheckBox3innerBreak.TabIndex = 0;
            this.uiCheckBox3innerBreak.Text = "3.上两条同时成立_持续";
            this.uiCheckBox3innerBreak.CheckedChanged += new System.EventHandler(this.uiCheckBox3innerBreak_CheckedChanged);
            // 
            // uiCheckBox2innerBreak
            // 
            this.uiCheckBox2innerBreak.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(249)))), ((int)(((byte)(255)))));
            this.uiCheckBox2innerBreak.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.uiCheckBox2innerBreak.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.uiCheckBox2innerBreak.Location = new System.Drawing.Point(4, 61);
            this.uiCheckBox2innerBreak.MinimumSize = new System.Drawing.Size(1, 1);
            this.uiCheckBox2innerBreak.Name = "uiCheckBox2innerBreak";
            this.uiCheckBox2innerBreak.Size = new System.Drawing.Size(229, 29);
            this.uiCheckBox2innerBreak.TabIndex = 0;
            this.uiCheckBox2innerBreak.Text = "2.当下班_单次";
            this.uiCheckBox2innerBreak.CheckedChanged += new System.EventHandler(this.uiCheckBox2innerBreak_CheckedChanged);
            // 
            // uiCheckBoxGroup2
            // 
            this.uiCheckBoxGroup2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.uiCheckBoxGroup2.Controls.Add(this.uiCheckBox6outerBreak);
            this.uiCheckBoxGroup2.Controls.Add(this.uiCheckBox4outerBreak_elapse);
            this.uiCheckBoxGroup2.Controls.Add(this.uiCheckBox5outerBreak_offduty);
            this.uiCheckBoxGroup2.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.uiCheckBoxGroup2.ForeColor = System.Drawing.Color.DodgerBlue;
            this.uiCheckBoxGroup2.Location = new System.Drawing.Point(4, 121);
            this.uiCheckBoxGroup2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.uiCheckBoxGroup2.MinimumSize = new System.Drawing.Size(1, 1);
            this.uiCheckBoxGroup2.Name = "uiCheckBoxGroup2";
            this.uiCheckBoxGroup2.Padding = new System.Windows.Forms.Padding(0, 32, 0, 0);
            this.uiCheckBoxGroup2.SelectedIndexes = ((System.Collections.Generic.List<int>)(resources.GetObject("uiCheckBoxGroup2.SelectedIndexes")));
            this.uiCheckBoxGroup2.Size = new System.Drawing.Size(241, 141);
            this.uiCheckBoxGroup2.TabIndex = 0;
            this.uiCheckBoxGroup2.Text = "何时？断开外网 ❌";
            this.uiCheckBoxGroup2.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // uiCheckBox6outerBreak
            // 
            this.uiCheckBox6outerBreak.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(249)))), ((int)(((byte)(255)))));
            this.uiCheckBox6outerBreak.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.uiCheckBox6outerBreak.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.uiCheckBox6outerBreak.Location = new System.Drawing.Point(9, 80);
            this.uiCheckBox6outerBreak.MinimumSize = new System.Drawing.Size(1, 1);
            this.uiCheckBox6outerBreak.Name = "uiCheckBox6outerBreak";
            this.uiCheckBox6outerBreak.Size = new System.Drawing.Size(215, 29);
            this.uiCheckBox6outerBreak.TabIndex = 0;
            this.uiCheckBox6outerBreak.Text = "3.上两条同时成立时_持续";
            this.uiCheckBox6outerBreak.CheckedChanged += new System.EventHandler(this.uiCheckBox6outerBreak_CheckedChanged);
            // 
            // uiCheckBox4outerBreak_elapse
            // 
            this.uiCheckBox4outerBreak_elapse.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(249)))), ((int)(((byte)(255)))));
            this.uiCheckBox4outerBreak_elapse.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.uiCheckBox4outerBreak_elapse.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.uiCheckBox4outerBreak_elapse.Location = new System.Drawing.Point(9, 28);
            this.uiCheckBox4outerBreak_elapse.MinimumSize = new System.Drawing.Size(1, 1);
            this.uiCheckBox4outerBreak_elapse.Name = "uiCheckBox4outerBreak_elapse";
            this.uiCheckBox4outerBreak_elapse.Size = new System.Drawing.Size(215, 29);
            this.uiCheckBox4outerBreak_elapse.TabIndex = 0;
            this.uiCheckBox4outerBreak_elapse.Text = "1.每电脑空闲15分钟时";
            this.uiCheckBox4outerBreak_elapse.CheckedChanged += new System.EventHandler(this.uiCheckBox4_CheckedChanged);
            // 
            // uiCheckBox5outerBreak_offduty
            // 
            this.uiCheckBox5outerBreak_offduty.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(249)))), ((int)(((byte)(255)))));
            this.uiCheckBox5outerBreak_offduty.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.uiCheckBox5outerBreak_offduty.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.uiCheckBox5outerBreak_offduty.Location = new System.Drawing.Point(9, 54);
            this.uiCheckBox5outerBreak_offduty.MinimumSize = new System.Drawing.Size(1, 1);
            this.uiCheckBox5outerBreak_offduty.Name = "uiCheckBox5outerBreak_offduty";
            this.uiCheckBox5outerBreak_offduty.Size = new System.Drawing.Size(215, 29);
            this.uiCheckBox5outerBreak_offduty.TabIndex = 0;
            this.uiCheckBox5outerBreak_offduty.Text = "2.当下班_单次";
            this.uiCheckBox5outerBreak_offduty.CheckedChanged += new System.EventHandler(this.uiCheckBox5outerBreak_CheckedChanged);
            // 
            // uiCheckBoxGroup4
            // 
            this.uiCheckBoxGroup4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.uiCheckBoxGroup4.Controls.Add(this.uiCheckBox7outConnect_onduty);
            this.uiCheckBoxGroup4.Controls.Add(this.uiCheckBox10outConnect_keep);
            this.uiCheckBoxGroup4.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.uiCheckBoxGroup4.ForeColor = System.Drawing.Color.DodgerBlue;
            this.uiCheckBoxGroup4.Location = new System.Drawing.Point(7, 20);
            this.uiCheckBoxGroup4.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.uiCheckBoxGroup4.MinimumSize = new System.Drawing.Size(1, 1);
            this.uiCheckBoxGroup4.Name = "uiCheckBoxGroup4";
            this.uiCheckBoxGroup4.Padding = new System.Windows.Forms.Padding(0, 32, 0, 0);
            this.uiCheckBoxGroup4.SelectedIndexes = ((System.Collections.Generic.List<int>)(resources.GetObject("uiCheckBoxGroup4.SelectedIndexes")));
            this.uiCheckBoxGroup4.Size = new System.Drawing.Size(238, 125);
            this.uiCheckBoxGroup4.TabIndex = 0;
            this.uiCheckBoxGroup4.Text = "何时？开启外网 ✔\uFE0F";
            this.uiCheckBoxGroup4.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // uiCheckBox7outConnect_onduty
            // 
            this.uiCheckBox7outConnect_onduty.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(249)))), ((int)(((byte)(255)))));
            this.uiCheckBox7outConnect_onduty.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.uiCheckBox7outConnect_onduty.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.uiCheckBox7outConnect_onduty.Location = new System.Drawing.Point(4, 61);
            this.uiCheckBox7outConnect_onduty.MinimumSize = new System.Drawing.Size(1, 1);
            this.uiCheckBox7outConnect_onduty.Name = "uiCheckBox7outConnect_onduty";
            this.uiCheckBox7outConnect_onduty.Size = new System.Drawing.Size(231, 29);
            this.uiCheckBox7outConnect_onduty.TabIndex = 4;
            this.uiCheckBox7outConnect_onduty.Text = "2.上班时_持续检测";
            this.uiCheckBox7outConnect_onduty.CheckedChanged += new System.EventHandler(this.uiCheckBox7outConnect_CheckedChanged);
            // 
            // uiCheckBox10outConnect_keep
            // 
            this.uiCheckBox10outConnect_keep.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(249)))), ((int)(((byte)(255)))));
            this.uiCheckBox10outConnect_keep.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.uiCheckBox10outConnect_keep.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.uiCheckBox10outConnect_keep.Location = new System.Drawing.Point(4, 35);
            this.uiCheckBox10outConnect_keep.MinimumSize = new System.Drawing.Size(1, 1);
            this.uiCheckBox10outConnect_keep.Name = "uiCheckBox10outConnect_keep";
            this.uiCheckBox10outConnect_keep.Size = new System.Drawing.Size(231, 29);
            this.uiCheckBox10outConnect_keep.TabIndex = 5;
            this.uiCheckBox10outConnect_keep.Text = "1.外网不断线(断开外网时)";
            this.uiCheckBox10outConnect_keep.CheckedChanged += new System.EventHandler(this.uiCheckBox10_CheckedChanged);
            // 
            // uiCheckBoxGroup3
            // 
            this.uiCheckBoxGroup3.Controls.Add(this.uiCheckBox8innerConnect_onduty);
            this.uiCheckBoxGroup3.Controls.Add(this.uiCheckBox9innerConnect_keep);
            this.uiCheckBoxGroup3.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.uiCheckBoxGroup3.ForeColor = System.Drawing.Color.LightSalmon;
            this.uiCheckBoxGroup3.Location = new System.Drawing.Point(11, 19);
            this.uiCheckBoxGroup3.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.uiCheckBoxGroup3.MinimumSize = new System.Drawing.Size(1, 1);
            this.uiCheckBoxGroup3.Name = "uiCheckBoxGroup3";
            this.uiCheckBoxGroup3.Padding = new System.Windows.Forms.Padding(0, 32, 0, 0);
            this.uiCheckBoxGroup3.SelectedIndexes = ((System.Collections.Generic.List<int>)(resources.GetObject("uiCheckBoxGroup3.SelectedIndexes")));
            this.uiCheckBoxGroup3.Size = new System.Drawing.Size(235, 125);
            this.uiCheckBoxGroup3.TabIndex = 0;
            this.uiCheckBoxGroup3.Text = "何时？开启内网 ✔\uFE0F";
            this.uiCheckBoxGroup3.TextAlignment = System.Drawing.ContentAlignment.TopLeft;
            // 
            // uiCheckBox8innerConnect_onduty
            // 
            this.uiCheckBox8innerConnect_onduty.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(249)))), ((int)(((byte)(255)))));
            this.uiCheckBox8innerConnect_onduty.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.uiCheckBox8innerConnect_onduty.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.uiCheckBox8innerConnect_onduty.Location = new System.Drawing.Point(4, 57);
            this.uiCheckBox8innerConnect_onduty.MinimumSize = new System.Drawing.Size(1, 1);
            this.uiCheckBox8innerConnect_onduty.Name = "uiCheckBox8innerConnect_onduty";
            this.uiCheckBox8innerConnect_onduty.Size = new System.Drawing.Size(228, 29);
            this.uiCheckBox8innerConnect_onduty.TabIndex = 2;
            this.uiCheckBox8innerConnect_onduty.Text = "2.上班时_持续检测";
            this.uiCheckBox8innerConnect_onduty.CheckedChanged += new System.EventHandler(this.uiCheckBox8innerConnect_CheckedChanged);
            // 
            // uiCheckBox9innerConnect_keep
            // 
            this.uiCheckBox9innerConnect_keep.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(249)))), ((int)(((byte)(255)))));
            this.uiCheckBox9innerConnect_keep.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.uiCheckBox9innerConnect_keep.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.uiCheckBox9innerConnect_keep.Location = new System.Drawing.Point(4, 31);
            this.uiCheckBox9innerConnect_keep.MinimumSize = new System.Drawing.Size(1, 1);
            this.uiCheckBox9innerConnect_keep.Name = "uiCheckBox9innerConnect_keep";
            this.uiCheckBox9innerConnect_keep.Size = new System.Drawing.Size(219, 29);
            this.uiCheckBox9innerConnect_keep.TabIndex = 3;
            this.uiCheckBox9innerConnect_keep.Text = "1.内网不断线(断开内网时)";
            this.uiCheckBox9innerConnect_keep.CheckedChanged += new System.EventHandler(this.uiCheckBox9_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.uiCheckBoxGroup1);
            this.groupBox1.Controls.Add(this.uiCheckBoxGroup3);
            this.groupBox1.ForeColor = System.Drawing.Color.LightSalmon;
            this.groupBox1.Location = new System.Drawing.Point(259, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(252, 281);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "           内网配置";
            // 
            // uiGroupBox1
            // 
            this.uiGroupBox1.Controls.Add(this.uiTimePicker2);
            this.uiGroupBox1.Controls.Add(this.uiTimePicker1);
            this.uiGroupBox1.Controls.Add(this.uiIntegerUpDown1);
            this.uiGroupBox1.Controls.Add(this.uiLabel3);
            this.uiGroupBox1.Controls.Add(this.uiLabel2);
            this.uiGroupBox1.Controls.Add(this.uiLabel1);
            this.uiGroupBox1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.uiGroupBox1.Location = new System.Drawing.Point(518, 14);
            this.uiGroupBox1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.uiGroupBox1.MinimumSize = new System.Drawing.Size(1, 1);
            this.uiGroupBox1.Name = "uiGroupBox1";
            this.uiGroupBox1.Padding = new System.Windows.Forms.Padding(0, 32, 0, 0);
            this.uiGroupBox1.Size = new System.Drawing.Size(229, 260);
            this.uiGroupBox1.TabIndex = 10;
            this.uiGroupBox1.Text = null;
            this.uiGroupBox1.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // uiTimePicker2
            // 
            this.uiTimePicker2.FillColor = System.Drawing.Color.White;
            this.uiTimePicker2.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.uiTimePicker2.Location = new System.Drawing.Point(91, 66);
            this.uiTimePicker2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.uiTimePicker2.MaxLength = 8;
            this.uiTimePicker2.MinimumSize = new System.Drawing.Size(63, 0);
            this.uiTimePicker2.Name = "uiTimePicker2";
            this.uiTimePicker2.Padding = new System.Windows.Forms.Padding(0, 0, 30, 2);
            this.uiTimePicker2.Size = new System.Drawing.Size(123, 29);
            this.uiTimePicker2.SymbolDropDown = 61555;
            this.uiTimePicker2.SymbolNormal = 61555;
            this.uiTimePicker2.SymbolSize = 24;
            this.uiTimePicker2.TabIndex = 0;
            this.uiTimePicker2.Text = "18:30:00";
            this.uiTimePicker2.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.uiTimePicker2.Value = new System.DateTime(2025, 11, 13, 18, 30, 0, 0);
            this.uiTimePicker2.Watermark = "";
            // 
            // uiTimePicker1
            // 
            this.uiTimePicker1.FillColor = System.Drawing.Color.White;
            this.uiTimePicker1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.uiTimePicker1.Location = new System.Drawing.Point(91, 27);
            this.uiTimePicker1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.uiTimePicker1.MaxLength = 8;
            this.uiTimePicker1.MinimumSize = new System.Drawing.Size(63, 0);
            this.uiTimePicker1.Name = "uiTimePicker1";
            this.uiTimePicker1.Padding = new System.Windows.Forms.Padding(0, 0, 30, 2);
            this.uiTimePicker1.Size = new System.Drawing.Size(123, 29);
            this.uiTimePicker1.SymbolDropDown = 61555;
            this.uiTimePicker1.SymbolNormal = 61555;
            this.uiTimePicker1.SymbolSize = 24;
            this.uiTimePicker1.TabIndex = 0;
            this.uiTimePicker1.Text = "08:30:00";
            this.uiTimePicker1.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.uiTimePicker1.Value = new System.DateTime(2025, 11, 13, 8, 30, 0, 0);
            this.uiTimePicker1.Watermark = "";
            this.uiTimePicker1.ValueChanged += new Sunny.UI.UITimePicker.OnDateTimeChanged(this.uiTimePicker1_ValueChanged);
            // 
            // uiIntegerUpDown1
            // 
            this.uiIntegerUpDown1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.uiIntegerUpDown1.Location = new System.Drawing.Point(91, 110);
            this.uiIntegerUpDown1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.uiIntegerUpDown1.Minimum = 5D;
            this.uiIntegerUpDown1.MinimumSize = new System.Drawing.Size(1, 16);
            this.uiIntegerUpDown1.Name = "uiIntegerUpDown1";
            this.uiIntegerUpDown1.Padding = new System.Windows.Forms.Padding(5);
            this.uiIntegerUpDown1.ShowText = false;
            this.uiIntegerUpDown1.Size = new System.Drawing.Size(123, 29);
            this.uiIntegerUpDown1.TabIndex = 2;
            this.uiIntegerUpDown1.Text = "15";
            this.uiIntegerUpDown1.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.uiIntegerUpDown1.Value = 15;
            this.uiIntegerUpDown1.ValueChanged += new Sunny.UI.UIIntegerUpDown.OnValueChanged(this.uiIntegerUpDown1_ValueChanged);
            // 
            // uiLabel3
            // 
            this.uiLabel3.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.uiLabel3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.uiLabel3.Location = new System.Drawing.Point(8, 116);
            this.uiLabel3.Name = "uiLabel3";
            this.uiLabel3.Size = new System.Drawing.Size(100, 23);
            this.uiLabel3.TabIndex = 1;
            this.uiLabel3.Text = "空闲时长：";
            // 
            // uiLabel2
            // 
            this.uiLabel2.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.uiLabel2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.uiLabel2.Location = new System.Drawing.Point(8, 72);
            this.uiLabel2.Name = "uiLabel2";
            this.uiLabel2.Size = new System.Drawing.Size(100, 23);
            this.uiLabel2.TabIndex = 1;
            this.uiLabel2.Text = "下班时间：";
            // 
            // uiLabel1
            // 
            this.uiLabel1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.uiLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.uiLabel1.Location = new System.Drawing.Point(8, 33);
            this.uiLabel1.Name = "uiLabel1";
            this.uiLabel1.Size = new System.Drawing.Size(100, 23);
            this.uiLabel1.TabIndex = 1;
            this.uiLabel1.Text = "上班时间：";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.uiCheckBoxGroup2);
            this.groupBox2.Controls.Add(this.uiCheckBoxGroup4);
            this.groupBox2.ForeColor = System.Drawing.Color.DodgerBlue;
            this.groupBox2.Location = new System.Drawing.Point(3, 11);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.groupBox2.Size = new System.Drawing.Size(260, 282);
            this.groupBox2.TabIndex = 11;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "          外网配置";
            // 
            // Tasker
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.ClientSize = new System.Drawing.Size(760, 320);
            this.Controls.Add(this.uiGroupBox1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Name = "Tasker";
            this.Text = "Tasker";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Tasker_FormClosed);
            this.Load += new System.EventHandler(this.Tasker_Load);
            this.uiCheckBoxGroup1.ResumeLayout(false);
            this.uiCheckBoxGroup2.ResumeLayout(false);
            this.uiCheckBoxGroup4.ResumeLayout(false);
            this.uiCheckBoxGroup3.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.uiGroupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private Sunny.UI.UICheckBoxGroup uiCheckBoxGroup1;
        private Sunny.UI.UICheckBoxGroup uiCheckBoxGroup2;
        private Sunny.UI.UICheckBoxGroup uiCheckBoxGroup4;
        private Sunny.UI.UICheckBoxGroup uiCheckBoxGroup3;
        private Sunny.UI.UICheckBox uiCheckBox1_innerBreak;
        private Sunny.UI.UICheckBox uiCheckBox3innerBreak;
        private Sunny.UI.UICheckBox uiCheckBox2innerBreak;
        private Sunny.UI.UICheckBox uiCheckBox6outerBreak;
        private Sunny.UI.UICheckBox uiCheckBox4outerBreak_elapse;
        private Sunny.UI.UICheckBox uiCheckBox5outerBreak_offduty;
        private Sunny.UI.UICheckBox uiCheckBox8innerConnect_onduty;
        private Sunny.UI.UICheckBox uiCheckBox9innerConnect_keep;
        private Sunny.UI.UICheckBox uiCheckBox7outConnect_onduty;
        private Sunny.UI.UICheckBox uiCheckBox10outConnect_keep;
        private System.Windows.Forms.GroupBox groupBox1;
        private Sunny.UI.UIGroupBox uiGroupBox1;
        private Sunny.UI.UITimePicker uiTimePicker1;
        private Sunny.UI.UILabel uiLabel2;
        private Sunny.UI.UILabel uiLabel1;
        private Sunny.UI.UITimePicker uiTimePicker2;
        private Sunny.UI.UILabel uiLabel3;
        private Sunny.UI.UIIntegerUpDown uiIntegerUpDown1;
        private System.Windows.Forms.GroupBox groupBox2;

        /// <summary>
        /// Cuts an adapter from a 10-second timer of its own. Each rule is a separate handler,
        /// added or removed by its set method, so any mix of rules can run on the same tick. Each
        /// true call adds one subscription and each false call removes one, and the check box
        /// handlers keep these calls paired.
        /// </summary>
        class InnerBreak
        {
            const int CheckInterval = 10000;

            public AdapterConfigInfos adapter { get; set; }
            public InnerBreak()
            {
                isOuter = false;
                // Holds the inner adapter's saved configuration. OuterBreak replaces it after this
                // constructor returns.
                adapter = IniHelper.defaultInstance.MapFromFile<AdapterConfigInfos>("inner");
                _monitorTimer.Start();
            }
            ~InnerBreak()
            {
                _monitorTimer.Stop();
                _monitorTimer.Dispose();
            }
            /// <summary>
            /// Field initializers run before the constructor body, so the timer already exists when
            /// Start is called.
            /// </summary>
            internal System.Timers.Timer _monitorTimer = new System.Timers.Timer(CheckInterval);


            public virtual void setElapsed(bool turnon)
            {
                if (turnon)
                {
                    _monitorTimer.Elapsed += MonitorTimer_Elapsed;

                }
                else
                {
                    _monitorTimer.Elapsed -= MonitorTimer_Elapsed;
                }

            }

            /// <summary>
            /// Acts on every tick while the idle time is at or past idealMinute times 60; for
            /// example, 15 gives 900. Once the adapter reads as disabled, onElapsed returns early,
            /// so later ticks do nothing until the adapter is enabled again.
            /// </summary>
            private void MonitorTimer_Elapsed(object? sender, ElapsedEventArgs e)
            {
                if (IdleDetector.GetIdleTime() >= setting.idealMinute * 60)
                {
                    if (!First.tasker.Enabled)
                    {
                        First.tasker.messageDebounce.Invoke(() => { Console.WriteLine("部分功能受限状态！"); });
                    }
                    else
                        onElapsed();
                }
            }

            /// <summary>
            /// Refreshes the adapter from the system before acting, and stops on a null or disabled
            /// result. The timer thread does not wait for BreakAdapter to finish.
            /// </summary>
            internal virtual async void onElapsed()
            {
                adapter = UtilsAdapter.GetAdapterInfo(adapter);
                if (adapter == null || !adapter.WasEnabled)
                    return;

                // OuterBreak prints its own message before calling in, so the inner message is
                // suppressed there.
                if (!isOuter)
                    Console.WriteLine("触发空闲断内网操作");
                await NetAdapterBackup.BreakAdapter(adapter);
              
            }


            /// <summary>
            /// Set once the off-duty cut has run and cleared only by a tick inside work hours. The
            /// cut therefore happens once per off-duty stretch rather than once per calendar day.
            /// </summary>
            bool _isExecutedToday = false;
            /// <summary>
            /// Off duty is inclusive at both ends and spans midnight. With 08:30 and 18:30, both
            /// 19:00 and 07:00 match, 12:00 does not, and 08:30 itself still matches.
            /// </summary>
            private bool IsWithinTargetInterval(DateTime time)
            {

                var currentTime = time.TimeOfDay;

                // 下班：不早于下班时间，或不晚于上班时间
                return currentTime >= setting._endTime || currentTime <= setting._startTime;
            }
            internal bool isOuter;
            public void setOffDuty(bool @checked)
            {
                if (@checked)
                {
                    _monitorTimer.Elapsed += MonitorTimer_OffDuty;

                }
                else
                {
                    _monitorTimer.Elapsed -= MonitorTimer_OffDuty;

                }
            }

            private void MonitorTimer_OffDuty(object? sender, ElapsedEventArgs e)
            {
                DateTime now = DateTime.Now;
                // While the form is disabled the flag stays false, so the cut still runs on the
                // first enabled tick of the same stretch.
                if (IsWithinTargetInterval(now) && !_isExecutedToday)
                {
                    if (!First.tasker.Enabled)
                    {
                        First.tasker.messageDebounce.Invoke(() => { Console.WriteLine("部分功能受限状态！"); });
                    }
                    else
                    {
                        offDuty();
                        _isExecutedToday = true;
                    }

                }
                else if (!IsWithinTargetInterval(now))
                {
                    // A tick inside work hours rearms the off-duty cut for the next stretch.
                    _isExecutedToday = false;
                }
            }

            internal virtual async void offDuty()
            {
                adapter = UtilsAdapter.GetAdapterInfo(adapter);
                if (adapter == null || !adapter.WasEnabled)
                    return;
                if (!isOuter)
                    Console.WriteLine("触发下班断内网操作");
                await NetAdapterBackup.BreakAdapter(adapter);
            }

            public virtual void setOffDutyAndElapsed(bool turnon)
            {
                if (turnon)
                {
                    _monitorTimer.Elapsed += MonitorTimer_OffDutyAndElapsed;

                }
                else
                {
                    _monitorTimer.Elapsed -= MonitorTimer_OffDutyAndElapsed;

                }
            }

            private void MonitorTimer_OffDutyAndElapsed(object? sender, ElapsedEventArgs e)
            {
                DateTime now = DateTime.Now;
                // Unlike the single off-duty cut, this rule has no flag and checks on every tick.
                // An adapter re-enabled while the machine is idle and off duty is cut again on the
                // next tick.
                if (IsWithinTargetInterval(now) && IdleDetector.GetIdleTime() >= setting.idealMinute * 60)
                {
                    if (!First.tasker.Enabled)
                    {
                        First.tasker.messageDebounce.Invoke(() => { Console.WriteLine("部分功能受限状态！"); });
                    }
                    else
                        offDutyAndElapsed();
                }
            }

            internal virtual async void offDutyAndElapsed()
            {
                adapter = UtilsAdapter.GetAdapterInfo(adapter);
                if (adapter == null || !adapter.WasEnabled)
                    return;
                if (!isOuter)
                    Console.WriteLine("触发下班且空闲触发断内网操作");

                await NetAdapterBackup.BreakAdapter(adapter);
            }

        }
        /// <summary>
        /// Runs the same three rules on the outer adapter. The base constructor first loads the
        /// inner configuration and starts the timer. This constructor then swaps in the outer
        /// configuration and sets isOuter, which silences the inner messages in the base actions.
        /// </summary>
        class OuterBreak : InnerBreak
        {
            public OuterBreak() : base()
            {
                adapter = IniHelper.defaultInstance.MapFromFile<AdapterConfigInfos>("outer");
                isOuter = true;
            }


            public override void setElapsed(bool ison)
            {
                base.setElapsed(ison);
            }

            /// <summary>
            /// Checks the adapter here so the outer message prints only when a cut will follow. The
            /// base call refreshes and checks again before cutting, and it is not awaited.
            /// </summary>
            internal override void onElapsed()
            {
                adapter = UtilsAdapter.GetAdapterInfo(adapter);
                if (adapter == null || !adapter.WasEnabled)
                    return;
                Console.WriteLine("触发空闲断外网操作");
                base.onElapsed();
            }

            internal override void offDuty()
            {
                adapter = UtilsAdapter.GetAdapterInfo(adapter);
                if (adapter == null || !adapter.WasEnabled)
                    return;
                Console.WriteLine("触发下班断外网操作");
                base.offDuty();
            }

            internal override void offDutyAndElapsed()
            {
                adapter = UtilsAdapter.GetAdapterInfo(adapter);
                if (adapter == null || !adapter.WasEnabled)
                    return;

                Console.WriteLine("触发下班且空闲触发断外网操作");
                base.offDutyAndElapsed();
            }


        }

        /// <summary>
        /// Tests whether an adapter's gateway can be reached and raises CheckNetworkstatus; its
        /// restore handlers reconnect the adapter on a disconnected report. The inner and outer
        /// instances both add CheckNetStatus to one static 10-second timer. Management events from
        /// First.watcher trigger extra checks.
        /// </summary>
        class InnerConnect
        {
            const int CheckInterval = 10000;
            /// <summary>
            /// Static and shared by InnerConnect and OuterConnect; each constructor adds a handler
            /// and calls Start.
            /// </summary>
            internal static Timer _monitorTimer = new Timer(CheckInterval);
            public AdapterConfigInfos adapter { get; set; }
            public Debounce debounce = new Debounce(9000);
            /// <summary>
            /// Private, so OuterConnect declares its own throttler for the outer restore.
            /// </summary>
            Throttler throttler = new Throttler();
            bool _isExecutedToday = false;

            public InnerConnect()
            {
                adapter = IniHelper.defaultInstance.MapFromFile<AdapterConfigInfos>("inner");
                _monitorTimer.Elapsed += CheckNetStatus;
                First.watcher.EventArrived += Watcher_EventArrived;
                isOuter = false;
                // Schedules one initial check through a one-off debouncer of 800 rather than
                // waiting for the first timer tick.
                new Debounce(800).Invoke(() => { CheckNetStatus(null, null); });
                _monitorTimer.Start();
            }
            ~InnerConnect()
            {
                _monitorTimer.Stop();
                _monitorTimer.Dispose();
            }
            internal bool IsWithinTargetInterval(DateTime time)
            {

                var currentTime = time.TimeOfDay;

                // Work hours are inclusive at both ends and fall within a single day. With 08:30
                // and 18:30, 12:00 and 18:30 match, but 19:00 does not.
                return currentTime >= Tasker.setting._startTime && currentTime <= Tasker.setting._endTime;
            }
            /// <summary>
            /// Attaches a filter that passes reports on to CheckInnerNetworkStatus only inside work
            /// hours. The inner adapter is then restored by day and left cut at night.
            /// </summary>
            public virtual void setOnDuty(bool @checked)
            {
                if (@checked)
                {
                    Tasker.CheckNetworkstatus += OndutyCheckInnerNetworkStatus;
                }
                else
                {
                    Tasker.CheckNetworkstatus -= OndutyCheckInnerNetworkStatus;
                }

            }

            private async void OndutyCheckInnerNetworkStatus(AdapterConfigInfos infos, bool isEnable, bool isconnected, bool isOuter)
            {
                if (!First.tasker.Enabled)
                {
                    First.tasker.messageDebounce.Invoke(() => { Console.WriteLine("部分功能受限状态！"); });
                }
                else
                {
                    DateTime now = DateTime.Now;
                    if (IsWithinTargetInterval(now))
                    {
                        CheckInnerNetworkStatus(infos, isEnable, isconnected, isOuter);
                    }
                }

            }

            /// <summary>
            /// Sends one ping with a 1000 ms timeout, a 32-byte buffer and no fragmentation. Any
            /// exception, such as a target that cannot be resolved, counts as unreachable.
            /// </summary>
            public static bool PingTarget(string target, IPAddress localBindIp)
            {
                try
                {
                    using var ping = new Ping();

                    PingOptions options = new PingOptions
                    {
                        DontFragment = true
                    };

                    byte[] buffer = new byte[32];
                    int timeout = 1000;

                    PingReply reply = ping.Send(target, timeout, buffer, options);
                    return reply.Status == IPStatus.Success;
                }
                catch
                {
                    return false;
                }
            }


            /// <summary>
            /// Runs on each shared timer tick and after debounced management events. It refreshes
            /// the adapter, applies isolation mode, then raises CheckNetworkstatus exactly once,
            /// with connected true or false, on every path that does not throw.
            /// </summary>
            public async void CheckNetStatus(object? sender, ElapsedEventArgs? e)
            {
                try
                {
                    adapter = UtilsAdapter.GetAdapterInfo(adapter);
                    if (First.first.isIsolationMode)
                    {
                        // In isolation mode only the adapter named by isoKeepNetwork stays up, and
                        // the other one is restored with WasEnabled cleared. An empty setting
                        // keeps the outer adapter, because the inner branch below also acts on "".
                        if (isOuter && IniHelper.defaultInstance.Read("setting", "isoKeepNetwork", "") == "inner")
                        {
                            if (adapter.WasEnabled)
                            {
                                Console.WriteLine("触发隔离模式，当前设置为内网连接，即将断开外网");
                                if (adapter != null)
                                {
                                    // The restore runs on the thread pool and is awaited, so the
                                    // refresh below sees the new state.
                                    await Task.Run(() =>
                                    {
                                        adapter.WasEnabled = false;
                                        NetAdapterBackup.RestoreAdapters(new List<AdapterConfigInfos>() { adapter });

                                    });
                                }
                            }

                        }
                        else if (!isOuter)
                        {
                            if (IniHelper.defaultInstance.Read("setting", "isoKeepNetwork", "") == "outer" || IniHelper.defaultInstance.Read("setting", "isoKeepNetwork", "") == "")
                                if (adapter.WasEnabled)
                                {
                                    Console.WriteLine("触发隔离模式，当前设置为外网连接，即将断开内网");
                                    if (adapter != null)
                                    {
                                        await Task.Run(() =>
                                        {
                                            adapter.WasEnabled = false;
                                            NetAdapterBackup.RestoreAdapters(new List<AdapterConfigInfos>() { adapter });

                                        });
                                    }
                                }

                        }
                    }
                    // Refreshed again because the isolation step may have changed the adapter.
                    adapter = UtilsAdapter.GetAdapterInfo(adapter);
                  
                    // A disabled adapter is reported as disconnected without any ping.
                    if (!adapter.WasEnabled)
                    {
                       
                        Tasker.CheckNetworkstatus?.Invoke(adapter, adapter.WasEnabled, false, isOuter);
                        return;
                    }

                    
                    if (!isOuter && adapter.WasEnabled)
                    {
                        // For the inner adapter, a gateway named by one route or none counts as
                        // disconnected. For example, if a single route in the table uses the
                        // gateway, the count is 1, no ping is sent, and the subscribed inner
                        // restore runs.
                        if (NewRouteBackupRestore.GetIpRowRouteTable().Select(x => x.ConvertToRoute()).Count(x => x.Gateway == adapter.defaultGateWay) <= 1)
                        {
                            Tasker.CheckNetworkstatus?.Invoke(adapter, adapter.WasEnabled, false, isOuter);
                            return;
                        }
                    }

                    IPAddress localBindIp = null;
                    // Pinging needs the adapter's first address and its gateway. If that address
                    // does not parse, no ping is sent and the adapter is reported disconnected.
                    if (adapter.IPAddresses != null && adapter.IPAddresses.Count > 0 && adapter.defaultGateWay != null)
                    {
                        IPAddress.TryParse(adapter.IPAddresses[0].Address, out localBindIp);
                        if (localBindIp != null)
                        {
                            // 尝试三次ping测试
                            bool reachable = PingTarget(adapter.defaultGateWay, localBindIp);
                            // Up to three tries, stopping at the first success. With the 1000 ms
                            // timeout, an unreachable gateway costs about three seconds per check.
                            if (!reachable)
                                reachable = PingTarget(adapter.defaultGateWay, localBindIp);//第二次
                            if (!reachable)
                                reachable = PingTarget(adapter.defaultGateWay, localBindIp);//第三次
                            if (reachable)
                            {
                                Tasker.CheckNetworkstatus?.Invoke(adapter, adapter.WasEnabled, true, isOuter);
                                return;
                            }
                        }
                    }

                    // 所有ping均未成功
                    Tasker.CheckNetworkstatus?.Invoke(adapter, adapter.WasEnabled, false, isOuter);
                }
                catch (Exception ee)
                {
                    // Any failure, for example a null adapter after the refresh, is shown through
                    // a throttled notifier on First.first's UI thread. adapter may be null here,
                    // hence the null-conditional access.
                    First.first.BeginInvoke(new Action(() =>
                    {
                        ThrottledNotifier.ShowThrottled(ee.Message, Sunny.UI.UINotifierType.OK, "疑似网卡被拔出：" + adapter?.netConnectionId);
                    }));
                }
            }
            public bool isOuter;
            /// <summary>
            /// Attaches the restore directly, so a disconnected report triggers it at any hour.
            /// </summary>
            internal virtual void setKeepConnect(bool @checked)
            {
                if (@checked)
                {
                    Tasker.CheckNetworkstatus += CheckInnerNetworkStatus;
                }
                else
                {
                    Tasker.CheckNetworkstatus -= CheckInnerNetworkStatus;
                }
            }

            /// <summary>
            /// The isOuter parameter hides the field and comes from the reporting worker. This
            /// inner restorer therefore ignores reports from the outer worker and any report that
            /// says connected.
            /// </summary>
            private async void CheckInnerNetworkStatus(AdapterConfigInfos infos, bool isEnable, bool isconnected, bool isOuter)
            {
                if (!First.tasker.Enabled)
                {
                    First.tasker.messageDebounce.Invoke(() => { Console.WriteLine("部分功能受限状态！"); });
                    return;
                }
                if (isOuter)
                    return;
                if (isconnected)
                    return;

                // Reports arrive every 10 seconds and after events, possibly while a restore is
                // still running, so the restore goes through the throttler's ExecuteIfNotRunning.
                throttler.ExecuteIfNotRunning(async () => {

                    try
                    {
                        Console.WriteLine("触发断网重新连接内网操作");
                        adapter = UtilsAdapter.GetAdapterInfo(adapter);
                        var saved = IniHelper.defaultInstance.MapFromFile<AdapterConfigInfos>("inner");
                        // Only DHCPEnabled comes from the saved configuration; the rest comes from
                        // the live adapter. Afterwards the adapter is read again and written back
                        // as the new saved "inner" configuration.
                        adapter.DHCPEnabled = saved.DHCPEnabled;
                        First.formNetStatus.RestoreAdaptAndRouter(adapter, false);
                        UtilsAdapter.WriteAdapter(UtilsAdapter.GetAdapterInfo(adapter), "inner");
                    }
                    catch (Exception ex)
                    {
                        First.first.BeginInvoke(new Action(() =>
                        {
                            Sunny.UI.UINotifier.Show(ex.Message, Sunny.UI.UINotifierType.OK, "内网恢复失败！", false, 10);
                        }));
                    }
                   
                });



            }

            /// <summary>
            /// Management events from First.watcher pass through the 9000 debouncer before a check
            /// runs.
            /// </summary>
            private void Watcher_EventArrived(object sender, EventArrivedEventArgs e)
            {
                debounce.Invoke(() => { CheckNetStatus(sender, null); });
            }



        }

        /// <summary>
        /// Applies the connect logic to the outer adapter. The base constructor has already joined
        /// the shared timer and the watcher with the inner configuration. This constructor then
        /// swaps in the outer configuration and sets isOuter, which later checks and reports use.
        /// </summary>
        class OuterConnect : InnerConnect
        {
            public OuterConnect() : base()
            {
                adapter = IniHelper.defaultInstance.MapFromFile<AdapterConfigInfos>("outer");
                isOuter = true;
            }
            /// <summary>
            /// Separate from the base's private throttler; outer restores use this one.
            /// </summary>
            Throttler throttler = new Throttler();

            public override void setOnDuty(bool @checked)
            {
                if (@checked)
                {
                    Tasker.CheckNetworkstatus += OndutyCheckOuterNetworkStatus;
                }
                else
                {
                    Tasker.CheckNetworkstatus -= OndutyCheckOuterNetworkStatus;
                }

            }

            /// <summary>
            /// Uses the same work-hours filter as the inner version and forwards to the outer
            /// restorer.
            /// </summary>
            private async void OndutyCheckOuterNetworkStatus(AdapterConfigInfos infos, bool isEnable, bool isconnected, bool isOuter)
            {
                if (!First.tasker.Enabled)
                {
                    First.tasker.messageDebounce.Invoke(() => { Console.WriteLine("部分功能受限状态！"); });
                    return;
                }
                else
                {
                    DateTime now = DateTime.Now;
                    if (IsWithinTargetInterval(now))
                    {
                        CheckOuterNetworkStatus(infos, isEnable, isconnected, isOuter);
                    }


                }
            }

            internal override void setKeepConnect(bool @checked)
            {
                if (@checked)
                {
                    Tasker.CheckNetworkstatus += CheckOuterNetworkStatus;
                }
                else
                {
                    Tasker.CheckNetworkstatus -= CheckOuterNetworkStatus;
                }
            }

            /// <summary>
            /// Acts only on disconnected reports from the outer worker. The restore mirrors the
            /// inner one but uses the "outer" configuration.
            /// </summary>
            private async void CheckOuterNetworkStatus(AdapterConfigInfos infos, bool isEnable, bool isconnected, bool isOuter)
            {
                if (!First.tasker.Enabled)
                {
                    First.tasker.messageDebounce.Invoke(() => { Console.WriteLine("部分功能受限状态！"); });
                    return;
                }
                if (!isOuter)
                    return;
                if (isconnected)
                    return;

                throttler.ExecuteIfNotRunning(async () =>
                {

                    try
                    {
                        Console.WriteLine("触发断网重新连接外网操作");
                        adapter = UtilsAdapter.GetAdapterInfo(adapter);
                        var saved = IniHelper.defaultInstance.MapFromFile<AdapterConfigInfos>("outer");
                        adapter.DHCPEnabled = saved.DHCPEnabled;
                        First.formNetStatus.RestoreAdaptAndRouter(adapter, false);
                        // Writing the refreshed adapter back means the next restore starts from
                        // what this one produced.
                        UtilsAdapter.WriteAdapter(UtilsAdapter.GetAdapterInfo(adapter), "outer");
                    }
                    catch (Exception ex)
                    {
                        First.first.BeginInvoke(new Action(() =>
                        {
                            Sunny.UI.UINotifier.Show(ex.Message, Sunny.UI.UINotifierType.OK, "外网恢复失败！", false, 10);
                        }));
                    }
                  
                });
            }
        }
    }
}
