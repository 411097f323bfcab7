// Stand-in for the Sunny.UI control library (not served here): each control is the matching
// Windows Forms control; colours, fonts, radius, watermark and symbols are plain properties.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Sunny.UI
{
    public enum UIDropDownStyle { DropDown, DropDownList }

    public enum UICornerRadiusSides { None, All }

    public class UILabel : Label { }

    public class UILine : Label { }

    public class UIButton : Button
    {
        public Font TipsFont { get; set; }
    }

    public class UISymbolButton : UIButton
    {
        public int Symbol { get; set; }
        public int SymbolSize { get; set; }
    }

    /// <summary>Clicking one selects it and clears the other header buttons beside it.</summary>
    public class UIHeaderButton : UIButton
    {
        public Color FillColor { get; set; }
        public Color FillPressColor { get; set; }
        public Color FillSelectedColor { get; set; }
        public Color ForeDisableColor { get; set; }
        public Color ForeHoverColor { get; set; }
        public Color ForePressColor { get; set; }
        public Color ForeSelectedColor { get; set; }
        public int Radius { get; set; }
        public UICornerRadiusSides RadiusSides { get; set; }
        public ToolStripStatusLabelBorderSides RectSides { get; set; }
        public bool Selected { get; set; }

        protected override void OnClick(EventArgs e)
        {
            foreach (var other in Parent?.Controls.OfType<UIHeaderButton>() ?? Enumerable.Empty<UIHeaderButton>())
            {
                other.Selected = other == this;
            }
            Selected = true;
            base.OnClick(e);
        }
    }

    public class UITextBox : TextBox
    {
        public bool ShowText { get; set; }
        public ContentAlignment TextAlignment { get; set; }
        public string Watermark { get; set; }
        public double DoubleValue { get; set; }
        public int IntValue { get; set; }
    }

    public class UIComboBox : ComboBox
    {
        public new UIDropDownStyle DropDownStyle
        {
            get => base.DropDownStyle == ComboBoxStyle.DropDownList ? UIDropDownStyle.DropDownList : UIDropDownStyle.DropDown;
            set => base.DropDownStyle = value == UIDropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
        }
        public Color FillColor { get; set; }
        public Color ItemHoverColor { get; set; }
        public Color ItemSelectForeColor { get; set; }
        public int SymbolSize { get; set; }
        public ContentAlignment TextAlignment { get; set; }
        public string Watermark { get; set; }
    }

    /// <summary>Text is Value written with DateFormat.</summary>
    public class UIDatetimePicker : DateTimePicker
    {
        private string dateFormat = "yyyy-MM-dd HH:mm:ss";

        public UIDatetimePicker()
        {
            Format = DateTimePickerFormat.Custom;
            CustomFormat = dateFormat;
        }

        public string DateFormat
        {
            get => dateFormat;
            set { dateFormat = value; CustomFormat = value; }
        }
        public override string Text
        {
            get => Value.ToString(dateFormat);
            set { }
        }
        public Color FillColor { get; set; }
        public int MaxLength { get; set; }
        public bool ShowToday { get; set; }
        public int SymbolDropDown { get; set; }
        public int SymbolNormal { get; set; }
        public int SymbolSize { get; set; }
        public ContentAlignment TextAlignment { get; set; }
        public string Watermark { get; set; }
    }

    public class UITimePicker : DateTimePicker
    {
        public delegate void OnDateTimeChanged(object sender, DateTime value);

        public new event OnDateTimeChanged ValueChanged;

        public UITimePicker()
        {
            Format = DateTimePickerFormat.Time;
            ShowUpDown = true;
        }

        protected override void OnValueChanged(EventArgs eventargs)
        {
            base.OnValueChanged(eventargs);
            ValueChanged?.Invoke(this, Value);
        }
        public Color FillColor { get; set; }
        public int MaxLength { get; set; }
        public int SymbolDropDown { get; set; }
        public int SymbolNormal { get; set; }
        public int SymbolSize { get; set; }
        public ContentAlignment TextAlignment { get; set; }
        public string Watermark { get; set; }
    }

    /// <summary>Whole-number spinner; Value never goes below Minimum.</summary>
    public class UIIntegerUpDown : NumericUpDown
    {
        public new delegate void OnValueChanged(object sender, int value);

        public new event OnValueChanged ValueChanged;

        public UIIntegerUpDown()
        {
            Maximum = int.MaxValue;
            base.ValueChanged += (s, e) =>
            {
                UpdateEditText();
                ValueChanged?.Invoke(this, Value);
            };
        }

        public new int Value
        {
            get => (int)base.Value;
            // Unlike NumericUpDown, which throws for a value below Minimum, this stub raises it to
            // Minimum.
            set => base.Value = Math.Max(value, base.Minimum);
        }
        public new double Minimum
        {
            get => (double)base.Minimum;
            set => base.Minimum = (decimal)value;
        }
        public bool ShowText { get; set; }
        public ContentAlignment TextAlignment { get; set; }
    }

    public class UICheckBox : CheckBox { }

    public class CheckBoxGroupEventArgs : EventArgs
    {
        public int[] SelectedIndexes { get; set; }
    }

    /// <summary>Holds the check boxes added to it, in order, and reports which are checked.</summary>
    public class UICheckBoxGroup : GroupBox
    {
        public event EventHandler<CheckBoxGroupEventArgs> ValueChanged;

        public List<object> Items { get; } = new List<object>();

        public List<int> SelectedIndexes
        {
            get => Items.Select((item, i) => ((UICheckBox)item).Checked ? i : -1).Where(i => i >= 0).ToList();
            set
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    ((UICheckBox)Items[i]).Checked = value?.Contains(i) ?? false;
                }
            }
        }
        public ContentAlignment TextAlignment { get; set; }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is UICheckBox box)
            {
                Items.Add(box);
                box.CheckedChanged += (s, a) => ValueChanged?.Invoke(this, new CheckBoxGroupEventArgs { SelectedIndexes = SelectedIndexes.ToArray() });
            }
        }
    }

    public class UIGroupBox : GroupBox
    {
        public ContentAlignment TextAlignment { get; set; }
    }

    public class UITableLayoutPanel : TableLayoutPanel
    {
        public string TagString { get; set; }
    }

    public class UIDataGridView : DataGridView
    {
        public int SelectedIndex { get; set; }
        public Color StripeOddColor { get; set; }
    }
}
