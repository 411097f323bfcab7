/*
 * A Sunny.UI edit dialog collects an IP address and subnet mask, shows the matching prefix length,
 * and on confirmation records the route as outer or inner and adds it to the Windows routing
 * table. Typing an address preselects outer or inner from the adapter that currently routes it,
 * and typing a mask recomputes the CIDR box. CheckData does the real work: it validates, asks for
 * confirmation, and stores the route in the chosen '|'-separated list under the ini section
 * "routes". A route already in the other list is removed from it and deleted through that side's
 * gateway. Then route add is retried in the background. Loading closes the form when the license
 * check fails.
 */
using System.Net;
using System.Net.NetworkInformation;
using Sunny.UI;
using wangka.Models;
using verify;

namespace wangka;

public class ConfigAlter : UIEditForm
{
    private bool _isSetIPRange;
    private bool isfromtextbox1;

    private System.ComponentModel.IContainer components;
    private UILabel uiLabel1;
    private UILabel uiLabel2;
    private UILabel uiLabel3;
    private UIHeaderButton uiHeaderButton1;
    private UITextBox uiTextBoxCIDR;
    private UIHeaderButton uiHeaderButton2;
    private UILine uiLine1;
    private UITextBox uiTextBoxMASK;
    private UITextBox uiTextBoxIP;
    private UILabel uiLabel4;

    /// <summary>
    /// Set only by the ListViewItem constructor; null when the other constructor is used.
    /// </summary>
    public ListViewItem selectedItem { get; }

    bool isinit = true;

    public ConfigAlter(string formText, bool isSetIPRange)
    {
        InitializeComponent();
        Text = formText;
        _isSetIPRange = isSetIPRange;
        uiTextBoxMASK.ReadOnly = !isSetIPRange;
        if (isSetIPRange)
        {
            uiTextBoxMASK.Text = "255.255.255.0";
        }
    }

    /// <summary>
    /// Leaves the mask read-only at its designer default, so this form adds /32 routes; the item is
    /// only stored, not read here.
    /// </summary>
    public ConfigAlter(string formText, ListViewItem selectItem)
    {
        InitializeComponent();
        Text = formText;
        selectedItem = selectItem;
    }

    /// <summary>
    /// Returns false to reject the input, after a warning or a cancelled prompt, and true once the
    /// route is saved and the background add has started; the outcome of the add does not change
    /// the result. Any exception becomes a warning dialog and false.
    /// </summary>
    protected override bool CheckData()
    {
        try
        {
            if (!(IPAddress.TryParse(uiTextBoxIP.Text, out _)))
            {
                UIMessageTip.ShowWarning("请输入合法IP地址，如x.x.x.x,", 1000);
                return false;
            }

            if (SubnetMaskConverter.TryConvertMaskToCidr(uiTextBoxMASK.Text, out int cidr))
            {
                uiTextBoxCIDR.Text = cidr.ToString();
            }
            else
            {
                uiTextBoxCIDR.Text = "❌ 掩码 " + uiTextBoxMASK.Text + " 不合法";
                UIMessageTip.ShowWarning("请输入合法掩码，如255.255.2.x,", 1000);
                return false;
            }

            if (UIMessageBox.ShowMessageDialog2("添加网络", $"是否将{uiTextBoxIP.Text}/{cidr}{uiLine1.Text}？", UINotifierType.OK, false, UIMessageDialogButtons.Cancel))
            {
                // 保存通过安全检查，保存配置后执行添加路由，写入ini，
                string willAddRoute = $"{uiTextBoxIP.Text}/{cidr}";
                // uiHeaderButton1 is captioned 外网, so its selection maps to the "outer" key and
                // anything else to "inner".
                var currentUiType = uiHeaderButton1.Selected ? "outer" : "inner";
                // A missing key reads as "", which splits into one empty entry, so the first route
                // added is stored after a leading '|'.
                var routeList = IniHelper.defaultInstance.Read("routes", currentUiType, "").Split('|').ToList();
                if (routeList.Exists(x => x == willAddRoute))
                {
                    UIMessageBox.ShowInfo2("路由已存在，无需重复添加！");
                    return false;
                }

                string reverseType = uiHeaderButton1.Selected ? "inner" : "outer";

                var reverseRouteConfigList
                    = IniHelper.defaultInstance.Read("routes", reverseType, "").Split('|').ToList();

                if (reverseRouteConfigList.Exists(x => x == willAddRoute))
                {
                    // Confirming moves the route to the chosen side; declining rejects the input
                    // with nothing changed.
                    if (UIMessageBox.ShowAsk2(
                            $"路由已存在{(reverseType == "outer" ? "外网" : "内网")}，是否修改为！{(currentUiType != "outer" ? "内网" : "外网")}"))
                    {
                    }
                    else
                    {
                        return false;
                    }

                    // The other list is rewritten without the route, then the old route is deleted
                    // through that side's defaultGateWay; the delete runs without waiting for it.
                    IniHelper.defaultInstance.Write("routes", reverseType,
                        string.Join("|", reverseRouteConfigList.Where(x => x != willAddRoute)));
                    var reverseConfig = IniHelper.defaultInstance.MapFromFile<AdapterConfigInfos>(reverseType);
                    CommandExe.getInstance.ExecuteCommand(
                        $"route delete {uiTextBoxIP.Text} mask {uiTextBoxMASK.Text} {reverseConfig.defaultGateWay}");
                }


                routeList.Add(willAddRoute);

                IniHelper.defaultInstance.Write("routes", currentUiType, string.Join("|", routeList));
                // The gateway comes from the ini section named after the chosen side, mapped to
                // AdapterConfigInfos.
                AdapterConfigInfos newConfig = IniHelper.defaultInstance.MapFromFile<AdapterConfigInfos>(currentUiType);
                var gateway = newConfig.defaultGateWay;
                //异步添加路由，最多尝试十次，每次间隔三秒，直到路由表中出现该路由，防止安全软件删除路由导致无法访问网段。
                Task.Run(() =>
                {
                    // Up to 10 tries, 3 s apart, about 30 s in all. The loop stops early only when
                    // the entered address matches a table destination string exactly; only then is
                    // the route reported as added.
                    bool added = false;
                    for (int i = 0; i < 10; i++)
                    {
                        CommandExe.getInstance.ExecuteCommand(
                            $"route add {uiTextBoxIP.Text} mask {uiTextBoxMASK.Text} {gateway}");
                        var checkRouteList = NewRouteBackupRestore.GetIpRowRouteTable().Select(x=>UtilsRouter.ConvertToRoute(x)).ToList();
                        Thread.Sleep(3000);
                        if (checkRouteList.Any(x => x.Destination == uiTextBoxIP.Text))
                        {
                            added = true;
                            break;
                        }
                    }

                    Console.WriteLine($"{(added ? "已添加路由" : "添加路由失败")}:{uiTextBoxIP.Text}/{cidr} via {gateway}");
                });
            }
            else
            {
                return false;
            }

            // True is returned as soon as the background task starts, before any route add
            // completes.
            return true;
        }
        catch (Exception ee)
        {
            FormEx.ShowWarningDialog(this, ee.Message);
            return false;
        }
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
    }

    private void uiipTextBox2_ValueChanged(object sender, EventArgs e)
    {
    }

    private void uiTextBoxCIDR_TextChanged(object sender, EventArgs e)
    {
    }

    private void ConfigAlter_Load(object sender, EventArgs e)
    {
        // A failed check shows its message and closes the dialog before any input is taken.
        InitClass info = new InitClass("");
        if (info.CheckLicense(out string mes) == false)
        {
            MessageBox.Show(mes, "授权失败", MessageBoxButtons.OK, MessageBoxIcon.Error);
            Close();
            return;
        }
    }

    private void uiipTextBox1_ValueChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// The click handlers only change the caption; CheckData reads the side from
    /// uiHeaderButton1.Selected.
    /// </summary>
    private void uiHeaderButton1_Click(object sender, EventArgs e)
    {
        uiLine1.Text = @"设置为：外网";
    }

    private void uiHeaderButton2_Click(object sender, EventArgs e)
    {
        uiLine1.Text = @"设置为：内网";
    }


    private void uiTextBoxMASK_TextChanged(object sender, EventArgs e)
    {
        if (SubnetMaskConverter.TryConvertMaskToCidr(uiTextBoxMASK.Text, out int cidr))
        {
            uiTextBoxCIDR.Text = cidr.ToString();
        }
        else
        {
            uiTextBoxCIDR.Text = "❌ 掩码 " + uiTextBoxMASK.Text + " 不合法";
        }
    }

    /// <summary>
    /// Partial or invalid text returns without touching the selection. An address whose routing
    /// adapter passes isOuterAdapter preselects inner, any other preselects outer; the buttons can
    /// still override this.
    /// </summary>
    private void uiTextBoxIP_TextChanged(object sender, EventArgs e)
    {
        bool ipIsValid = IPAddress.TryParse(uiTextBoxIP.Text, out var address);
        if (!ipIsValid)
        {
            return;
        }

        var selectNetName = UtilsAdapter.GetRoutingAdapter(address.ToString()).Name;
        if (UtilsAdapter.isOuterAdapter(selectNetName))
        {
            uiHeaderButton1.Selected = false;
            uiHeaderButton2.Selected = true;
            uiLine1.Text = "设置为：内网";
        }
        else
        {
            uiHeaderButton1.Selected = true;
            uiHeaderButton2.Selected = false;
            uiLine1.Text = "设置为：外网";
        }
    }

    /// <summary>
    /// Releases designer components, then lets the base form dispose its controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigAlter));
        uiLabel1 = new UILabel();
        uiLabel2 = new UILabel();
        uiLabel3 = new UILabel();
        uiHeaderButton1 = new UIHeaderButton();
        uiTextBoxCIDR = new UITextBox();
        uiHeaderButton2 = new UIHeaderButton();
        uiLine1 = new UILine();
        uiTextBoxMASK = new UITextBox();
        uiTextBoxIP = new UITextBox();
        uiLabel4 = new UILabel();
        pnlBtm.SuspendLayout();
        SuspendLayout();
        // 
        // pnlBtm
        // 
        pnlBtm.Controls.Add(uiLine1);
        pnlBtm.Location = new Point(1, 375);
        pnlBtm.Size = new Size(420, 55);
        pnlBtm.Controls.SetChildIndex(btnOK, 0);
        pnlBtm.Controls.SetChildIndex(btnCancel, 0);
        pnlBtm.Controls.SetChildIndex(uiLine1, 0);
        // 
        // btnCancel
        // 
        btnCancel.Location = new Point(292, 9);
        btnCancel.Click += btnCancel_Click;
        // 
        // btnOK
        // 
        btnOK.Location = new Point(177, 9);
        btnOK.Click += btnOK_Click;
        // 
        // uiLabel1
        // 
        uiLabel1.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uiLabel1.ForeColor = Color.FromArgb(48, 48, 48);
        uiLabel1.Location = new Point(53, 55);
        uiLabel1.Name = "uiLabel1";
        uiLabel1.Size = new Size(100, 23);
        uiLabel1.TabIndex = 2;
        uiLabel1.Text = "IP地址：";
        uiLabel1.TextAlign = ContentAlignment.MiddleRight;
        // 
        // uiLabel2
        // 
        uiLabel2.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uiLabel2.ForeColor = Color.FromArgb(48, 48, 48);
        uiLabel2.Location = new Point(53, 94);
        uiLabel2.Name = "uiLabel2";
        uiLabel2.Size = new Size(100, 23);
        uiLabel2.TabIndex = 2;
        uiLabel2.Text = "4位掩码：";
        uiLabel2.TextAlign = ContentAlignment.MiddleRight;
        // 
        // uiLabel3
        // 
        uiLabel3.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uiLabel3.ForeColor = Color.FromArgb(48, 48, 48);
        uiLabel3.Location = new Point(53, 133);
        uiLabel3.Name = "uiLabel3";
        uiLabel3.Size = new Size(100, 23);
        uiLabel3.TabIndex = 2;
        uiLabel3.Text = "CIDR：";
        uiLabel3.TextAlign = ContentAlignment.MiddleRight;
        // 
        // uiHeaderButton1
        // 
        uiHeaderButton1.FillColor = Color.Empty;
        uiHeaderButton1.FillPressColor = Color.FromArgb(128, 255, 255);
        uiHeaderButton1.FillSelectedColor = Color.FromArgb(128, 255, 255);
        uiHeaderButton1.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uiHeaderButton1.ForeColor = Color.Black;
        uiHeaderButton1.ForeDisableColor = Color.Black;
        uiHeaderButton1.ForeHoverColor = Color.Black;
        uiHeaderButton1.ForePressColor = Color.Black;
        uiHeaderButton1.ForeSelectedColor = Color.Red;
        uiHeaderButton1.Image = (Image)resources.GetObject("uiHeaderButton1.Image");
        uiHeaderButton1.Location = new Point(63, 283);
        uiHeaderButton1.MinimumSize = new Size(1, 1);
        uiHeaderButton1.Name = "uiHeaderButton1";
        uiHeaderButton1.Padding = new Padding(0, 8, 0, 3);
        uiHeaderButton1.Radius = 0;
        uiHeaderButton1.RadiusSides = UICornerRadiusSides.None;
        uiHeaderButton1.RectSides = ToolStripStatusLabelBorderSides.None;
        uiHeaderButton1.Size = new Size(132, 71);
        uiHeaderButton1.TabIndex = 3;
        uiHeaderButton1.Text = "外网";
        uiHeaderButton1.TipsFont = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uiHeaderButton1.Click += uiHeaderButton1_Click;
        // 
        // uiTextBoxCIDR
        // 
        uiTextBoxCIDR.DoubleValue = 32D;
        uiTextBoxCIDR.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uiTextBoxCIDR.IntValue = 32;
        uiTextBoxCIDR.Location = new Point(160, 130);
        uiTextBoxCIDR.Margin = new Padding(4, 5, 4, 5);
        uiTextBoxCIDR.MinimumSize = new Size(1, 16);
        uiTextBoxCIDR.Name = "uiTextBoxCIDR";
        uiTextBoxCIDR.Padding = new Padding(5);
        uiTextBoxCIDR.ReadOnly = true;
        uiTextBoxCIDR.ShowText = false;
        uiTextBoxCIDR.Size = new Size(150, 29);
        uiTextBoxCIDR.TabIndex = 5;
        uiTextBoxCIDR.Text = "32";
        uiTextBoxCIDR.TextAlignment = ContentAlignment.MiddleLeft;
        uiTextBoxCIDR.Watermark = "";
        uiTextBoxCIDR.TextChanged += uiTextBoxCIDR_TextChanged;
        // 
        // uiHeaderButton2
        // 
        uiHeaderButton2.FillColor = Color.Empty;
        uiHeaderButton2.FillPressColor = Color.FromArgb(128, 255, 255);
        uiHeaderButton2.FillSelectedColor = Color.FromArgb(128, 255, 255);
        uiHeaderButton2.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uiHeaderButton2.ForeColor = Color.Black;
        uiHeaderButton2.ForeHoverColor = Color.Black;
        uiHeaderButton2.ForePressColor = Color.Black;
        uiHeaderButton2.ForeSelectedColor = Color.Red;
        uiHeaderButton2.Image = (Image)resources.GetObject("uiHeaderButton2.Image");
        uiHeaderButton2.Location = new Point(244, 283);
        uiHeaderButton2.MinimumSize = new Size(1, 1);
        uiHeaderButton2.Name = "uiHeaderButton2";
        uiHeaderButton2.Padding = new Padding(0, 8, 0, 3);
        uiHeaderButton2.Radius = 0;
        uiHeaderButton2.RadiusSides = UICornerRadiusSides.None;
        uiHeaderButton2.RectSides = ToolStripStatusLabelBorderSides.None;
        uiHeaderButton2.Size = new Size(106, 71);
        uiHeaderButton2.TabIndex = 6;
        uiHeaderButton2.Text = "内网";
        uiHeaderButton2.TipsFont = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uiHeaderButton2.Click += uiHeaderButton2_Click;
        // 
        // uiLine1
        // 
        uiLine1.BackColor = Color.Transparent;
        uiLine1.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uiLine1.ForeColor = Color.Red;
        uiLine1.Location = new Point(10, 15);
        uiLine1.MinimumSize = new Size(1, 1);
        uiLine1.Name = "uiLine1";
        uiLine1.Size = new Size(160, 29);
        uiLine1.TabIndex = 2;
        // 
        // uiTextBoxMASK
        // 
        uiTextBoxMASK.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uiTextBoxMASK.Location = new Point(160, 91);
        uiTextBoxMASK.Margin = new Padding(4, 5, 4, 5);
        uiTextBoxMASK.MinimumSize = new Size(1, 16);
        uiTextBoxMASK.Name = "uiTextBoxMASK";
        uiTextBoxMASK.Padding = new Padding(5);
        uiTextBoxMASK.ReadOnly = true;
        uiTextBoxMASK.ShowText = false;
        uiTextBoxMASK.Size = new Size(150, 29);
        uiTextBoxMASK.TabIndex = 5;
        uiTextBoxMASK.Text = "255.255.255.255";
        uiTextBoxMASK.TextAlignment = ContentAlignment.MiddleLeft;
        uiTextBoxMASK.Watermark = "";
        uiTextBoxMASK.TextChanged += uiTextBoxMASK_TextChanged;
        // 
        // uiTextBoxIP
        // 
        uiTextBoxIP.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uiTextBoxIP.Location = new Point(160, 49);
        uiTextBoxIP.Margin = new Padding(4, 5, 4, 5);
        uiTextBoxIP.MinimumSize = new Size(1, 16);
        uiTextBoxIP.Name = "uiTextBoxIP";
        uiTextBoxIP.Padding = new Padding(5);
        uiTextBoxIP.ShowText = false;
        uiTextBoxIP.Size = new Size(150, 29);
        uiTextBoxIP.TabIndex = 5;
        uiTextBoxIP.TextAlignment = ContentAlignment.MiddleLeft;
        uiTextBoxIP.Watermark = "";
        uiTextBoxIP.TextChanged += uiTextBoxIP_TextChanged;
        // 
        // uiLabel4
        // 
        uiLabel4.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uiLabel4.ForeColor = Color.ForestGreen;
        uiLabel4.Location = new Point(37, 180);
        uiLabel4.Name = "uiLabel4";
        uiLabel4.Size = new Size(364, 78);
        uiLabel4.TabIndex = 7;
        uiLabel4.Text = "表示单个主机/32位，掩码255.255.255.255\r\n小型网络/24位，掩码255.255.255.0\r\n中型网络/16位，掩码255.255.0.0\r\n大型网络/8位，掩码255.0.0.0";
        // 
        // ConfigAlter
        // 
        AutoScaleMode = AutoScaleMode.None;
        ClientSize = new Size(422, 433);
        Controls.Add(uiLabel4);
        Controls.Add(uiTextBoxIP);
        Controls.Add(uiTextBoxMASK);
        Controls.Add(uiTextBoxCIDR);
        Controls.Add(uiHeaderButton1);
        Controls.Add(uiLabel3);
        Controls.Add(uiLabel2);
        Controls.Add(uiLabel1);
        Controls.Add(uiHeaderButton2);
        Name = "ConfigAlter";
        Text = "ConfigAlter";
        Load += ConfigAlter_Load;
        Controls.SetChildIndex(uiHeaderButton2, 0);
        Controls.SetChildIndex(uiLabel1, 0);
        Controls.SetChildIndex(uiLabel2, 0);
        Controls.SetChildIndex(uiLabel3, 0);
        Controls.SetChildIndex(uiHeaderButton1, 0);
        Controls.SetChildIndex(pnlBtm, 0);
        Controls.SetChildIndex(uiTextBoxCIDR, 0);
        Controls.SetChildIndex(uiTextBoxMASK, 0);
        Controls.SetChildIndex(uiTextBoxIP, 0);
        Controls.SetChildIndex(uiLabel4, 0);
        pnlBtm.ResumeLayout(false);
        ResumeLayout(false);
    }
}
