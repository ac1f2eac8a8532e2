namespace CreditCardCtrlCL
{
    /// <summary>Strongly typed resource class, for looking up localized strings, etc.</summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class GlobalMessages {
		
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal GlobalMessages() {
		}
		
		/// <summary>Returns the cached ResourceManager instance used by this class.</summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CreditCardCtrlCL.GlobalMessages", typeof(GlobalMessages).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		/// <summary>Overrides the current thread's CurrentUICulture property for all resource lookups using this strongly typed resource class.</summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}
		
		/// <summary>Looks up a localized string similar to Card Information.</summary>
		internal static string CardInformation {
			get {
				return ResourceManager.GetString("CardInformation", resourceCulture);
			}
		}
		
		/// <summary>Looks up a localized string similar to Card Error.</summary>
		internal static string DeviceError {
			get {
				return ResourceManager.GetString("DeviceError", resourceCulture);
			}
		}
		
		/// <summary>Looks up a localized string similar to Authorization Code must be 6 alpha-numeric characters.</summary>
		internal static string InvalidAuthCode {
			get {
				return ResourceManager.GetString("InvalidAuthCode", resourceCulture);
			}
		}
		
		/// <summary>Looks up a localized string similar to Invalid credit card number.</summary>
		internal static string InvalidCardNumber {
			get {
				return ResourceManager.GetString("InvalidCardNumber", resourceCulture);
			}
		}
		
		/// <summary>Looks up a localized string similar to Customer Number must be 16 alpha-numeric characters.</summary>
		internal static string InvalidCustomerNumber {
			get {
				return ResourceManager.GetString("InvalidCustomerNumber", resourceCulture);
			}
		}
		
		/// <summary>Looks up a localized string similar to Invalid card verification value.</summary>
		internal static string InvalidCVV {
			get {
				return ResourceManager.GetString("InvalidCVV", resourceCulture);
			}
		}
		
		/// <summary>Looks up a localized string similar to Invalid expiration date.</summary>
		internal static string InvalidExpirationDate {
			get {
				return ResourceManager.GetString("InvalidExpirationDate", resourceCulture);
			}
		}
	}
}
