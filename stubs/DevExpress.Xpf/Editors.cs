// Stand-in for the control suite's editors: each one is the nearest WPF control, with the suite's
// member names mapped onto it.
using System;
using System.Collections;
using System.Windows.Controls;
using System.Windows.Media;

namespace DevExpress.Xpf.Editors
{
    public class TextEdit : TextBox
    {
    }

    public class MemoEdit : TextBox
    {
        public MemoEdit()
        {
            AcceptsReturn = true;
        }

        public bool ShowIcon { get; set; }
    }

    public class SpinEdit : TextBox
    {
        public bool IsFloatValue { get; set; }

        public decimal MinValue { get; set; }

        public decimal Value
        {
            get { decimal.TryParse(Text, out decimal wartosc); return Math.Max(wartosc, MinValue); }
            set { Text = value.ToString(); }
        }
    }

    public class CheckEdit : CheckBox
    {
        public object EditValue
        {
            get { return IsChecked; }
            set { IsChecked = value as bool?; }
        }
    }

    public class DateEdit : DatePicker
    {
        public object EditValue
        {
            get { return SelectedDate; }
            set { SelectedDate = value as DateTime?; }
        }
    }

    public class CheckedComboBoxStyleSettings
    {
    }

    public class ComboBoxEdit : ComboBox
    {
        public string DisplayMember
        {
            get { return DisplayMemberPath; }
            set { DisplayMemberPath = value; }
        }

        public bool IsTextEditable
        {
            get { return IsEditable; }
            set { IsEditable = value; }
        }

        public object StyleSettings { get; set; }

        /// <summary>
        /// A plain combo box chooses one item at most.
        /// </summary>
        public IList SelectedItems
        {
            get { return SelectedItem == null ? new object[0] : new[] { SelectedItem }; }
        }
    }

    /// <summary>
    /// The colour is typed as text, e.g. #FF3366CC; an empty field is the transparent colour.
    /// </summary>
    public class PopupColorEdit : TextBox
    {
        public Color Color
        {
            get { return string.IsNullOrEmpty(Text) ? new Color() : (Color)ColorConverter.ConvertFromString(Text); }
            set { Text = value.ToString(); }
        }
    }
}
