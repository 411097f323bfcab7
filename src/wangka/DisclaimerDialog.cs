/*
 * Shows a fixed modal disclaimer whose OK button stays disabled until the agreement box is ticked;
 * OK sets HasAgreed and closes with DialogResult.OK, while cancel closes with DialogResult.Cancel
 * and leaves HasAgreed false.
 */
using Sunny.UI;
using System.Drawing;
using System.Windows.Forms;

namespace wangka
{
    public class DisclaimerDialog : Form
    {
        /// <summary>
        /// A field rather than a local because the check box's CheckedChanged lambda, wired up
        /// before the button is created, reads it when the event fires later.
        /// </summary>
        private Button okButton;
        public bool HasAgreed { get; private set; }

        public DisclaimerDialog()
        {
            InitializeComponent();
            HasAgreed = false;
        }

        private void InitializeComponent()
        {
            this.Text = "重要安全与责任声明";
            this.Size = new Size(700, 500);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;

            // 警告图标
            PictureBox warningIcon = new PictureBox();
            warningIcon.Image = SystemIcons.Warning.ToBitmap();
            warningIcon.Location = new Point(20, 20);
            warningIcon.Size = new Size(48, 48);

            // 标题标签
            Label titleLabel = new Label();
            titleLabel.Text = "⚠\uFE0F “双网卡精灵”重要安全与责任声明";
            titleLabel.Location = new Point(80, 20);
            titleLabel.Size = new Size(600, 30);
            titleLabel.Font = new Font("Microsoft Sans Serif", 14, FontStyle.Bold);
            titleLabel.ForeColor = Color.DarkRed;

            // 声明文本框
            UITextBox textBox = new UITextBox();
            textBox.Multiline = true;
            textBox.ReadOnly = true;
            textBox.Location = new Point(20, 80);
            textBox.Size = new Size(650, 300);
            textBox.Text = GetDisclaimerText();
            textBox.Font = new Font("Microsoft Sans Serif", 9);

            // 同意复选框
            CheckBox agreeCheckBox = new CheckBox();
            agreeCheckBox.Text = "我已阅读、理解并同意上述声明";
            agreeCheckBox.Location = new Point(20, 390);
            agreeCheckBox.Size = new Size(300, 30);
            agreeCheckBox.CheckedChanged += (s, e) => { okButton.Enabled = agreeCheckBox.Checked; };

            // 确定按钮
            okButton = new Button();
            okButton.Text = "同意并继续";
            okButton.Location = new Point(500, 390);
            okButton.Size = new Size(80, 30);
            okButton.Enabled = false;
            okButton.DialogResult = DialogResult.OK;
            okButton.Click += (s, e) =>
            {
                this.HasAgreed = agreeCheckBox.Checked;
                this.DialogResult = DialogResult.OK;
                this.Close();
            };

            // 取消按钮
            Button cancelButton = new Button();
            cancelButton.Text = "取消并退出";
            cancelButton.Location = new Point(590, 390);
            cancelButton.Size = new Size(80, 30);
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Click += (s, e) =>
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
            };

            this.Controls.AddRange(new Control[] { warningIcon, titleLabel, textBox, agreeCheckBox, okButton, cancelButton });
        }

        private string GetDisclaimerText()
        {
            return "欢迎使用'双网卡精灵'。本软件将直接修改您的系统网络配置。\r\n\r\n" +
                   "请确认：\r\n" +
                   "1. 我拥有此设备的合法管理权限。\r\n" +
                   "2. 在企业/学校等受管网络中使用前，我已获得IT部门批准。\r\n\r\n" +
                   "重要声明：\r\n" +
                   "• 本软件按'现状'提供，不提供任何形式的保证\r\n" +
                   "• 禁止将本软件用于非法目的\r\n" +
                   "• 开发者不对任何直接或间接损失承担责任\r\n" +
                   "• 用户需对配置结果承担全部责任\r\n\r\n" +
                   "责任豁免声明：\r\n" +
                   "• 在任何情况下，开发者对因使用本软件所引起的任何损失不承担任何责任。\r\n" +
                   "• 即使根据适用法律需承担一定责任，开发者的累计赔偿总额不应超过您为获得本软件使用权所支付的金额\u200B。\r\n\r\n" +
                   "继续使用即表示您接受全部风险。";
        }
    }
}
