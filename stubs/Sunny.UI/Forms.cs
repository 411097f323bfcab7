// Stand-in for the Sunny.UI control library (not served here): its forms, message boxes, tips
// and notifiers, built on plain Windows Forms.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Sunny.UI
{
    public enum UINotifierType { INFO, OK, Ask }

    public enum UIMessageDialogButtons { Ok, Cancel }

    public class UIForm : Form
    {
        private Form waitForm;

        public bool AllowAddControlOnTitle { get; set; }
        public Font TitleFont { get; set; }
        public int TitleHeight { get; set; }
        public Rectangle ZoomScaleRect { get; set; }

        /// <summary>Shows a small notice with the text until HideWaitForm.</summary>
        public void ShowWaitForm(string text, bool topMost = false)
        {
            HideWaitForm();
            waitForm = Notice.Create("", text);
            waitForm.TopMost = topMost;
            waitForm.Show(this);
        }

        public void HideWaitForm()
        {
            waitForm?.Close();
            waitForm = null;
        }
    }

    /// <summary>OK closes with DialogResult.OK only when CheckData returns true; Cancel closes.</summary>
    public class UIEditForm : UIForm
    {
        protected Panel pnlBtm = new Panel { Dock = DockStyle.Bottom, Height = 55 };
        protected UIButton btnOK = new UIButton { Text = "确定", Size = new Size(100, 35) };
        protected UIButton btnCancel = new UIButton { Text = "取消", Size = new Size(100, 35) };

        public UIEditForm()
        {
            pnlBtm.Controls.Add(btnOK);
            pnlBtm.Controls.Add(btnCancel);
            Controls.Add(pnlBtm);
            btnOK.Click += (s, e) =>
            {
                if (CheckData())
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            };
            btnCancel.Click += (s, e) =>
            {
                DialogResult = DialogResult.Cancel;
                Close();
            };
        }

        protected virtual bool CheckData() => true;
    }

    /// <summary>Modal boxes, like MessageBox; the asking ones answer true for OK.</summary>
    public static class UIMessageBox
    {
        public static bool ShowMessageDialog2(string title, string message, UINotifierType noteType, bool showMask = false,
            UIMessageDialogButtons defaultButton = UIMessageDialogButtons.Ok, int delay = 0)
        {
            // Only the message, title and defaultButton are used here. noteType, showMask and
            // delay are ignored, and the icon is always Question, whereas Sunny.UI styles its
            // dialog by noteType.
            return MessageBox.Show(message, title, MessageBoxButtons.OKCancel, MessageBoxIcon.Question,
                defaultButton == UIMessageDialogButtons.Cancel ? MessageBoxDefaultButton.Button2 : MessageBoxDefaultButton.Button1) == DialogResult.OK;
        }

        public static bool ShowAsk2(string message) =>
            MessageBox.Show(message, "询问", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK;

        public static void ShowInfo2(string message) =>
            MessageBox.Show(message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);

        public static void ShowWarning2(string message) =>
            MessageBox.Show(message, "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    public static class FormEx
    {
        public static void ShowWarningDialog(this Form owner, string message) =>
            MessageBox.Show(owner, message, "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    public static class UIMessageTip
    {
        /// <summary>Not modal; gone after delay milliseconds.</summary>
        public static void ShowWarning(string text, int delay) => Notice.ShowFor("", text, delay);
    }

    public static class UINotifier
    {
        /// <summary>Not modal unless isDialog; closes after timeout milliseconds.</summary>
        public static void Show(string desc, UINotifierType type, string title, bool isDialog, int timeout, Form inApp = null, object state = null)
        {
            // type and state are ignored in this stub, which shows either a plain MessageBox or a
            // bare notice; Sunny.UI picks the notifier's icon from type.
            if (isDialog)
                MessageBox.Show(inApp, desc, title);
            else
                Notice.ShowFor(title, desc, timeout);
        }
    }

    internal static class Notice
    {
        internal static Form Create(string title, string text)
        {
            var form = new Form
            {
                Text = title,
                FormBorderStyle = string.IsNullOrEmpty(title) ? FormBorderStyle.None : FormBorderStyle.FixedToolWindow,
                StartPosition = FormStartPosition.CenterScreen,
                ShowInTaskbar = false,
                Size = new Size(320, 90)
            };
            form.Controls.Add(new Label { Text = text, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            return form;
        }

        internal static void ShowFor(string title, string text, int milliseconds)
        {
            var form = Create(title, text);
            var timer = new Timer { Interval = Math.Max(1, milliseconds) };
            timer.Tick += (s, e) =>
            {
                timer.Dispose();
                form.Close();
            };
            form.Show();
            timer.Start();
        }
    }
}
