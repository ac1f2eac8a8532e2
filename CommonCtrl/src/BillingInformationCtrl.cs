/*
 * Collects a customer's billing name, address and contact details into a PersonType, with country
 * and state chosen from lists supplied by an Iso3166 helper. Callers set UI, Iso3166, Log,
 * UseFullName and Customer before the control loads. OnLoad then fills the country list, applies
 * localized labels and messages, picks a country (the customer's, then the default ISO code, then
 * "US") and a state, and removes or disables fields according to the UI flags and ReadOnly. After
 * loading, the Customer getter copies field values back into the stored PersonType and IsValid
 * asks each remaining field to validate. Before loading, both work on the stored PersonType
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SpsXmlCL.Client.Request_v1;
using CommonCL;

namespace CommonCtrl
{
    public partial class BillingInformationCtrl : UserControl, ISupportsValidation, IBillingInformation, IFocusControl
    {
        /// <summary>
        /// Set at the end of OnLoad; it switches the Customer getter and IsValid from the stored
        /// data to the live field values.
        /// </summary>
        bool _shown = false;
        /// <summary>
        /// The only source of per-field Enabled and Visible flags; OnLoad reads it unconditionally,
        /// so UI must be assigned before the control loads.
        /// </summary>
        SpsXmlCL.Client.Request_v1.UIPersonType _ui;
        /// <summary>
        /// The object the Customer getter writes into and returns, so every caller holding it sees
        /// later edits once the control is shown.
        /// </summary>
        PersonType _customer;

        public BillingInformationCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Read by the Customer setter as well as OnLoad, so it must be set before Customer for the
        /// name to go into the right fields.
        /// </summary>
        public bool UseFullName { get; set; }

        public IEventLog Log { get; set; }
		/// <summary>
		/// Second choice for the country after the customer's own, ahead of "US"; IsValid also
		/// writes it into an empty customer country.
		/// </summary>
		public string DefaultCountryIsoCode { get; set; }
        public Iso3166 Iso3166 { get; set; }
        public bool ReadOnly { get; set; }
        /// <summary>
        /// Write-only; ffLastName.Required also decides whether IsValid checks the stored last name
        /// before the control is shown.
        /// </summary>
        public bool RequireLastName { set { ffLastName.Required = value; } }

        protected override void OnLoad(EventArgs e)
        {
            // Subscribe before any country is chosen, so setting the country below can refill the
            // state list before the state is picked.
            ddfCountry.SelectedIndexChanged += new DropDownFieldCtrl.SelectedIndexChangedEventHandler(ddfCountry_SelectedIndexChanged);
            ddfCountry.Items = Iso3166.GetCountryNames().ToArray();

            ffAddress.ValidationErrorMessage = ValidationMessages.InvalidAddress;
            ffCity.ValidationErrorMessage = ValidationMessages.InvalidCity;
            ffEmail.ValidationErrorMessage = ValidationMessages.InvalidEmail;
            ffFax.ValidationErrorMessage = ValidationMessages.InvalidFax;
            ffName.ValidationErrorMessage = ValidationMessages.InvalidName;
            ffTelephone.ValidationErrorMessage = ValidationMessages.InvalidTelephone;
            ffZip.ValidationErrorMessage = ValidationMessages.InvalidZipCode;
            ddfCountry.ValidationErrorMessage = ValidationMessages.InvalidCountry;
            ddfState.ValidationErrorMessage = ValidationMessages.InvalidState;
            ffFirstName.ValidationErrorMessage = ValidationMessages.InvalidFirstName;
            ffLastName.ValidationErrorMessage = ValidationMessages.InvalidLastName;

            ffAddress.Label = FieldNames.Address;
            ffCity.Label = FieldNames.City;
            ffEmail.Label = FieldNames.EmailAddress;
            ffFax.Label = FieldNames.Fax;
            ffName.Label = FieldNames.Name;
            ffTelephone.Label = FieldNames.Telephone;
            ffZip.Label = FieldNames.Zip;
            ffFirstName.Label = FieldNames.FirstName;
            ffMiddleInitial.Label = FieldNames.MiddleInitial;
            ffLastName.Label = FieldNames.LastName;
            ddfCountry.Label = FieldNames.Country;
            ddfState.Label = FieldNames.State;

            List<Iso3166.Country> countries = null;

            if (_customer != null)
            {
                if (_customer.Address.Country != null)
                {
                    Log.WriteEntry("Customer Country: " + _customer.Address.Country);
                }
                
                // Example: customer country "XX" finds nothing, DefaultCountryIsoCode "CA" finds a
                // match, so ddfCountry shows that match's name; if neither matched, the name found
                // for "US" is used.
                countries = this.Iso3166.GetCountry(_customer.Address.Country);
                
                if (countries.Count > 0)
                {
                    ddfCountry.Value = countries[0].Name;
                }
                else if (DefaultCountryIsoCode != null)
                {
                    countries = this.Iso3166.GetCountry(DefaultCountryIsoCode);
                    if (countries.Count > 0)
					    ddfCountry.Value = countries[0].Name;
					else
						ddfCountry.Value = this.Iso3166.GetCountry("US")[0].Name;
				}
				else
				{
					 ddfCountry.Value = this.Iso3166.GetCountry("US")[0].Name;
				}

                if (_customer.Address.State != null)
                {
                    Log.WriteEntry("Customer State: " + _customer.Address.State);
                }
                
                // The lookup uses the country name now shown in ddfCountry, not the customer's raw
                // value, so the state is matched within the chosen country; with no match, the
                // first state picked by the country handler stays selected.
                List<Iso3166.CountrySubdivision> states = this.Iso3166.GetSubdivision(ddfCountry.Value, _customer.Address.State);
				if (states.Count > 0)
				{
					ddfState.Value = states[0].Name;
				}
			}
			else if (DefaultCountryIsoCode != null)
			{
                Log.WriteEntry("Using Default Country: " + DefaultCountryIsoCode);

                countries = this.Iso3166.GetCountry(DefaultCountryIsoCode);
				if (countries.Count > 0)
					ddfCountry.Value = countries[0].Name;
				else
					ddfCountry.Value = this.Iso3166.GetCountry("US")[0].Name;
			}
			else
			{
				ddfCountry.Value = this.Iso3166.GetCountry("US")[0].Name;
			}

            // In full-name mode the single Name field is removed and the three parts follow their
            // UI flags; otherwise Name follows the FirstName flags and the three parts are
            // removed.
            if (UseFullName)
            {
                SetupControl("ffName", false, false);

				SetupControl("ffFirstName", !ReadOnly && _ui.Name.FirstName.Enabled, _ui.Name.FirstName.Visible);
				SetupControl("ffMiddleInitial", !ReadOnly && _ui.Name.MI.Enabled, _ui.Name.MI.Visible);
				SetupControl("ffLastName", !ReadOnly && _ui.Name.LastName.Enabled, _ui.Name.LastName.Visible);
            }
            else
            {
                SetupControl("ffName", !ReadOnly && _ui.Name.FirstName.Enabled, _ui.Name.FirstName.Visible);

                SetupControl("ffFirstName", false, false);
                SetupControl("ffMiddleInitial", false, false);
                SetupControl("ffLastName", false, false);
            }

            // ReadOnly disables every field whatever the UI flags say, but leaves visibility to
            // the flags.
            SetupControl("ffAddress", !ReadOnly && _ui.Address.AddressLine1.Enabled, _ui.Address.AddressLine1.Visible);
            SetupControl("ffCity", !ReadOnly && _ui.Address.City.Enabled, _ui.Address.City.Visible);
            SetupControl("ddfState", !ReadOnly && _ui.Address.State.Enabled, _ui.Address.State.Visible);
            SetupControl("ffZip", !ReadOnly && _ui.Address.ZipCode.Enabled, _ui.Address.ZipCode.Visible);
            SetupControl("ddfCountry", !ReadOnly && _ui.Address.Country.Enabled, _ui.Address.Country.Visible);
            SetupControl("ffTelephone", !ReadOnly && _ui.Address.Telephone.Enabled, _ui.Address.Telephone.Visible);
            SetupControl("ffFax", !ReadOnly && _ui.Address.Fax.Enabled, _ui.Address.Fax.Visible);
            SetupControl("ffEmail", !ReadOnly && _ui.Address.EmailAddress.Enabled, _ui.Address.EmailAddress.Visible);

            // Set only after the fields are set up, so the Customer getter and IsValid switch to
            // field values once the form is complete.
            _shown = true;

            base.OnLoad(e);
        }

        /// <summary>
        /// Refills the state list for the newly chosen country and selects its first entry, so a
        /// state from the previous country is not kept; if the new country has no subdivisions the
        /// list is emptied and Value is not touched.
        /// </summary>
        void ddfCountry_SelectedIndexChanged(object sender, EventArgs e)
        {
            ddfState.Items = Iso3166.GetCountrySubdivisionNames(ddfCountry.Value).ToArray();
            if (ddfState.Items.Length > 0)
            {
                ddfState.Value = ddfState.Items[0];
            }
        }

        /// <summary>
        /// Write-only; the value is read only in OnLoad.
        /// </summary>
        public SpsXmlCL.Client.Request_v1.UIPersonType UI
        {
            set
            {
                _ui = value;
            }
        }

        public PersonType Customer
        {
            get
            {
                // Before the control is shown the stored object is returned unchanged, since the
                // fields may not yet hold its values.
                if (_shown)
                {
                    _customer.Address.AddressLine1 = ffAddress.Value;
                    _customer.Address.City = ffCity.Value;
                    _customer.Address.State = ddfState.Value;
                    _customer.Address.Telephone = ffTelephone.Value;
                    _customer.Address.ZipCode = ffZip.Value;
                    _customer.Address.Country = ddfCountry.Value;
                    _customer.Address.EmailAddress = ffEmail.Value;

                    _customer.Address.State = ddfState.Value;
                    _customer.Address.Country = ddfCountry.Value;
                    _customer.Address.Fax = ffFax.Value;

                    if (UseFullName)
                    {
                        _customer.Name.FirstName = ffFirstName.Value;
                        _customer.Name.MI = ffMiddleInitial.Value;
                        _customer.Name.LastName = ffLastName.Value;
                    }
                    else
                    {
                        // In single-name mode the whole typed name goes into FirstName and the
                        // other two parts are blanked.
                        _customer.Name.FirstName = ffName.Value;
                        _customer.Name.MI = "";
                        _customer.Name.LastName = "";
                    }
                }

                return _customer;
            }
            set
            {
                _customer = value;

                // A null customer is replaced by an empty PersonType with Name, Address and
                // Company, so the getter, OnLoad and IsValid can dereference them; the fields keep
                // their current values.
                if (_customer == null)
                {
                    _customer = new PersonType();
                    _customer.Name = new NameType();
                    _customer.Address = new AddressType();
                    _customer.Company = new CompanyType();

                    return;
                }

                // Unused name fields are disabled here; OnLoad later removes them from the panel.
                if (UseFullName)
                {
                    ffName.Enabled = false;

                    ffFirstName.Value = _customer.Name.FirstName;
                    ffMiddleInitial.Value = _customer.Name.MI;
                    ffLastName.Value = _customer.Name.LastName;
                }
                else
                {
                    ffFirstName.Enabled = false;
                    ffMiddleInitial.Enabled = false;
                    ffLastName.Enabled = false;

                    // Example: "Ann", "B", "Lee" gives "Ann B Lee"; an empty first name with last
                    // name "Lee" gives " Lee", with a leading space.
                    if ((_customer.Name.FirstName != null) && (_customer.Name.FirstName.Length > 0))
                    {
                        ffName.Value = _customer.Name.FirstName;
                    }
                    else
                    {
                        ffName.Value = "";
                    }
                    
                    if ((_customer.Name.MI != null) && (_customer.Name.MI.Length > 0))
                    {
                        ffName.Value += " " + _customer.Name.MI;
                    }

                    if ((_customer.Name.LastName != null) && (_customer.Name.LastName.Length > 0))
                    {
                        ffName.Value += " " + _customer.Name.LastName;
                    }
                }

                ffAddress.Value = _customer.Address.AddressLine1;
                ffCity.Value = _customer.Address.City;
                // The country first: choosing it refills the state list and picks its first entry.
                ddfCountry.Value = _customer.Address.Country;
                ddfState.Value = _customer.Address.State;
                ffZip.Value = _customer.Address.ZipCode;
                ffTelephone.Value = _customer.Address.Telephone;
                ffFax.Value = _customer.Address.Fax;
                ffEmail.Value = _customer.Address.EmailAddress;
            }
        }

        /// <summary>
        /// The getter always returns the wizard step title; a value assigned through the setter is
        /// stored in the base but never returned here.
        /// </summary>
        public override string Text
        {
            get { return WizardStepTitles.BillingInformation; }
            set { base.Text = value; }
        }

        /// <summary>
        /// Searches only the panel's direct children by Name, so a control already removed by
        /// SetupControl is not found and returns null.
        /// </summary>
        Control GetControl(string name)
        {
            for (int i = 0; i < flowLayoutPanel1.Controls.Count; i++)
            {
                if (flowLayoutPanel1.Controls[i].Name == name)
                {
                    return flowLayoutPanel1.Controls[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Hiding removes the control from the panel rather than setting Visible, which also drops
        /// it from IsValid's loop; neither hiding nor disabling is ever undone here.
        /// </summary>
        void SetupControl(string name, bool enabled, bool visible)
        {
            Control ctrl = GetControl(name);

            if (ctrl == null)
            {
                return;
            }

            if (!visible)
            {
                flowLayoutPanel1.Controls.Remove(ctrl);
            }

            if (!enabled)
            {
                ctrl.Enabled = false;
            }
        }

        public bool IsValid()
        {
            bool ret = true;

            // Optional skips every check, including the default-country fill below.
            if (Optional == true)
                return ret;

            if (_shown) 
            {
                for (int i = 0; i < flowLayoutPanel1.Controls.Count; i++)
                {
					// Only children implementing ISupportsValidation are checked, and every one
					// runs its IsValid even after an earlier one fails.
					if (typeof(ISupportsValidation).IsAssignableFrom(flowLayoutPanel1.Controls[i].GetType()))
                    {
						ISupportsValidation candidate = flowLayoutPanel1.Controls[i] as ISupportsValidation;

						if (candidate.IsValid() == false)
							ret = false;
                    }
                }

                if (ret == true)
                {
                    // Reading Customer copies the field values into the stored object, so valid
                    // input is saved as a side effect of validation.
                    _customer = Customer;
                }
            }
            else if ((ReadOnly == false) && (Optional == false)) 
            {
                if (_customer.Name == null)
                {
                    return false;
                }

                if (_customer.Name.FirstName == null)
                {
                    return false;
                }

                // The null check comes before the length check below, so an absent last name fails
                // here rather than throwing.
                if ((ffLastName.Required == true)
                    && (_customer.Name.LastName == null))
                {
                    return false;
                }

                if (_customer.Name.FirstName.Length == 0)
                {
                    return false;
                }

                if ((ffLastName.Required == true)
                    && (_customer.Name.LastName.Length == 0))
                {
                    return false;
                }

                if (_customer.Address == null)
                {
                    return false;
                }

                if (_customer.Address.AddressLine1 == null || _customer.Address.AddressLine1.Length == 0)
                {
                    return false;
                }
                
                if (_customer.Address.City == null || _customer.Address.City.Length == 0)
                {
                    return false;
                }
                
                if (_customer.Address.State == null || _customer.Address.State.Length == 0)
                {
                    return false;
                }
                
                if (_customer.Address.ZipCode == null || _customer.Address.ZipCode.Length == 0)
                {
                    return false;
                }
                
                // An empty country is not a failure: it is filled with the default ISO code or
                // "US" and validation still returns true. This stores a code, whereas OnLoad shows
                // a country name.
                if (_customer.Address.Country == null || _customer.Address.Country.Length == 0)
                {
					if (DefaultCountryIsoCode != null)
					{
						_customer.Address.Country = DefaultCountryIsoCode;
					}
					else
					{
						_customer.Address.Country = "US";
					}
                }
            }

            return ret;
        }

        public bool Optional { get; set; }

        /// <summary>
        /// Focuses whichever name field the current mode shows first.
        /// </summary>
        public void SetFormFieldFocus()
        {
            if (UseFullName)
            {
                ffFirstName.SetFormFieldFocus();
            }
            else
            {
                ffName.SetFormFieldFocus();
            }
        }
    }
}
