/*
 * Edits the gateway accounts held in a Settings object as one serialized string. Load deserializes
 * them into _accounts and fills the checked list, the buttons add and remove entries, and Save
 * writes the list back. A check mark marks the default account. The ItemCheck handler keeps at
 * most one account flagged IsDefault, matching list items to accounts by their GatewayID text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CommonCL;

namespace SettingsCtrlCL
{
    public partial class ctrlGatewayAccounts : UserControl, ISettings
    {
        /// <summary>
        /// The working copy of the accounts: edits stay here until Save is called, and
        /// PopulateAccounts rebuilds the list from it.
        /// </summary>
        private List<GatewayAccountSetting> _accounts = new List<GatewayAccountSetting>();
        
        public ctrlGatewayAccounts()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Settings must be assigned before the control loads; a null or empty GatewayAccounts
        /// string leaves the list empty.
        /// </summary>
        private void ctrlGatewayAccounts_Load(object sender, EventArgs e)
        {
            groupBox1.Text = FieldNames.GatewayAccounts;
            btnAdd.Text = Buttons.Add;
            btnRemove.Text = Buttons.Remove;

            if (Settings.GatewayAccounts != null && Settings.GatewayAccounts.Length > 0)
            {
                _accounts.AddRange(Serializer<GatewayAccountSetting[]>.FromString(Settings.GatewayAccounts));
            }

            PopulateAccounts();
        }

        /// <summary>
        /// Replaces the stored string with the whole list, including an empty array.
        /// </summary>
        public void Save()
        {
            Settings.GatewayAccounts = Serializer<GatewayAccountSetting[]>.ToString(_accounts.ToArray());
        }

        public Settings Settings
        {
            get;
            set;
        }

        /// <summary>
        /// New accounts are never the default. The item is appended directly, so its index still
        /// matches its position in _accounts.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            frmGatewayAccount f = new frmGatewayAccount();
            
            if (f.ShowDialog() == DialogResult.OK)
            {
                GatewayAccountSetting g = new GatewayAccountSetting();
                g.GatewayID = f.GatewayID;
                g.GatewayKey = f.GatewayKey;
                g.IsDefault = false;
                _accounts.Add(g);
                clbAccounts.Items.Add(g.GatewayID);
            }
            f.Dispose();
        }

        /// <summary>
        /// Removal matches by GatewayID text, so if two accounts share an ID, the last one in the
        /// list is removed.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (clbAccounts.SelectedItem == null)
            {
                return;
            }

            GatewayAccountSetting remove = null;

            for (int i = 0; i < _accounts.Count; i++)
            {
                if (_accounts[i].GatewayID == clbAccounts.GetItemText(clbAccounts.SelectedItem))
                {
                    remove = _accounts[i];
                }
            }

            if (remove != null)
            {
                _accounts.Remove(remove);
            }

            PopulateAccounts();
        }

        /// <summary>
        /// SetItemChecked raises ItemCheck, so each default item also passes through the handler,
        /// which clears the other defaults. FindStringExact picks the first item with that text.
        /// </summary>
        private void PopulateAccounts()
        {
            clbAccounts.Items.Clear();
            foreach (GatewayAccountSetting g in _accounts)
            {
                clbAccounts.Items.Add(g.GatewayID);
                if (g.IsDefault)
                {
                    clbAccounts.SetItemChecked(clbAccounts.FindStringExact(g.GatewayID), true);
                }
            }
        }

        /// <summary>
        /// e.NewValue is the pending state. Checking an item makes its account the only default:
        /// all flags are cleared, the first account with that ID is set, and the other boxes are
        /// unchecked so the list shows a single check. Unchecking clears the flag on the first
        /// matching account.
        /// </summary>
        private void clbAccounts_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            string gatewayId = clbAccounts.GetItemText(clbAccounts.Items[e.Index]);

            if (e.NewValue == CheckState.Checked)
            {
                var defaults = (from p in _accounts where p.IsDefault select p);

                for (int i = 0; i < defaults.ToArray().Length; i++)
                {
                    defaults.ToArray()[i].IsDefault = false;
                }

                var matches = (from p in _accounts where p.GatewayID == gatewayId select p);
                if (matches.ToArray().Length > 0)
                {
                    matches.ToArray()[0].IsDefault = true;
                }
                
                for(int i = 0; i < clbAccounts.Items.Count; i++)
                {
                    if (i != e.Index)
                    {
                        clbAccounts.SetItemCheckState(i, CheckState.Unchecked);
                    }
                }

            }
            else
            {
                var matches = (from p in _accounts where p.GatewayID == gatewayId select p);
                if (matches.ToArray().Length > 0)
                {
                    matches.ToArray()[0].IsDefault = false;
                }
            }
        }


    }
}
