using System;
using System.Windows.Forms;

namespace CommonCtrl
{
    /// <summary>
    /// A labelled drop-down list of texts. Value is the chosen text, or null; setting it to a text
    /// that is not in Items, or before Items, clears the choice. When there is something to choose, IsValid
    /// wants a choice and otherwise shows ValidationErrorMessage.
    /// </summary>
    public partial class DropDownFieldCtrl : UserControl, ISupportsValidation
    {
        public delegate void SelectedIndexChangedEventHandler(object sender, EventArgs e);

        public event SelectedIndexChangedEventHandler SelectedIndexChanged;

        string[] _items;

        public DropDownFieldCtrl()
        {
            InitializeComponent();
        }

        public string Label
        {
            get { return lblLabel.Text; }
            set { lblLabel.Text = value; }
        }

        public string[] Items
        {
            get { return _items; }
            set
            {
                _items = value;
                cboValue.Items.Clear();
                if (_items != null)
                {
                    cboValue.Items.AddRange(_items);
                }
            }
        }

        public string Value
        {
            get { return (string)cboValue.SelectedItem; }
            set { cboValue.SelectedIndex = _items == null ? -1 : Array.IndexOf(_items, value); }
        }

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
                FormFieldCtrl.FillValueColumn(tableLayoutPanel1);
            }
        }

        public SizeType SplitSizeType
        {
            get { return tableLayoutPanel1.ColumnStyles[0].SizeType; }
            set
            {
                tableLayoutPanel1.ColumnStyles[0].SizeType = value;
                FormFieldCtrl.FillValueColumn(tableLayoutPanel1);
            }
        }

        public bool IsValid()
        {
            bool valid = cboValue.Items.Count == 0 || cboValue.SelectedIndex >= 0;
            errorProvider1.SetError(cboValue, valid ? "" : ValidationErrorMessage);
            return valid;
        }

        void cboValue_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (SelectedIndexChanged != null)
            {
                SelectedIndexChanged(this, e);
            }
        }
    }
}
