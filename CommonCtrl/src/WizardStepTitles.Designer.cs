namespace CommonCtrl
{
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class WizardStepTitles
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal WizardStepTitles()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp =
                        new global::System.Resources.ResourceManager("CommonCtrl.WizardStepTitles", typeof(WizardStepTitles).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string BillingInformation
        {
            get
            {
                return ResourceManager.GetString("BillingInformation", resourceCulture);
            }
        }

        internal static string MultiPayment
        {
            get
            {
                return ResourceManager.GetString("MultiPayment", resourceCulture);
            }
        }

        internal static string PaymentInformation
        {
            get
            {
                return ResourceManager.GetString("PaymentInformation", resourceCulture);
            }
        }

        internal static string PaymentType
        {
            get
            {
                return ResourceManager.GetString("PaymentType", resourceCulture);
            }
        }
    }
}
