using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CommonCtrl
{
    /// <summary>
    /// A labelled text field. Required fields must not be empty, and a non-empty value must match
    /// RegularExpression as a whole; IsValid shows ValidationErrorMessage when either fails.
    /// </summary>
    public partial class FormFieldCtrl : UserControl, ISupportsValidation, IFocusControl
    {
        public FormFieldCtrl()
        {
            InitializeComponent();
        }

        public string Label
        {
            get { return lblLabel.Text; }
            set { lblLabel.Text = value; }
        }

        public string Value
        {
            get { return txtValue.Text; }
            set { txtValue.Text = value; }
        }

        public int MaxLength
        {
            get { return txtValue.MaxLength; }
            set { txtValue.MaxLength = value; }
        }

        public string RegularExpression { get; set; }

        public bool Required { get; set; }

        public string ValidationErrorMessage { get; set; }

        /// <summary>
        /// The width of the label column, in SplitSizeType units.
        /// </summary>
        public float SplitDistance
        {
            get { return tableLayoutPanel1.ColumnStyles[0].Width; }
            set
            {
                tableLayoutPanel1.ColumnStyles[0].Width = value;
                FillValueColumn(tableLayoutPanel1);
            }
        }

        public SizeType SplitSizeType
        {
            get { return tableLayoutPanel1.ColumnStyles[0].SizeType; }
            set
            {
                tableLayoutPanel1.ColumnStyles[0].SizeType = value;
                FillValueColumn(tableLayoutPanel1);
            }
        }

        /// <summary>
        /// The value column takes whatever the label column leaves.
        /// </summary>
        internal static void FillValueColumn(TableLayoutPanel panel)
        {
            ColumnStyle label = panel.ColumnStyles[0];
            panel.ColumnStyles[1].Width = label.SizeType == SizeType.Percent && label.Width < 100F ? 100F - label.Width : 100F;
        }

        /// <summary>
        /// Shows the message beside the field; null clears it.
        /// </summary>
        public void SetError(string message)
        {
            errorProvider1.SetError(txtValue, message ?? "");
        }

        public void SetFormFieldFocus()
        {
            txtValue.Focus();
        }

        public bool IsValid()
        {
            bool valid = !(Required && Value.Length == 0)
                && (Value.Length == 0 || string.IsNullOrEmpty(RegularExpression) || Regex.IsMatch(Value, "^(?:" + RegularExpression + ")$"));
            SetError(valid ? null : ValidationErrorMessage);
            return valid;
        }

        void txtValue_TextChanged(object sender, EventArgs e)
        {
            OnTextChanged(e);
        }
    }
}
