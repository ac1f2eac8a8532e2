/*
 * Holds three pieces of card-payment support code. A modal form shows one payment response that
 * carried an address or card-verification warning and maps its AVS and CVV codes to readable
 * messages. It reports the user's choice to the controller: clicking Void submits that one
 * response, and any other close submits null. A loader finds and instantiates ICreditCardDevice
 * implementations from DLL files, and can search a directory tree for one whose DeviceID matches.
 * TrackData takes track 1 or track 2 from a swiped string, extracts the card number, name and
 * expiry, and rejects numbers that fail the Luhn mod-10 check.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SpsXmlCL.Client.Request_v1;
using CommonCtrl;
using System.IO;
using System.CodeDom.Compiler;

namespace CreditCardCtrlCL
{
	/// <summary>
	/// Callers must set AvsCvvFailure, Wizard and Controller before the form loads, because OnLoad
	/// and the closing handler use all three directly.
	/// </summary>
	public class frmAvsCvvVoid : System.Windows.Forms.Form
	{
		private SpsXmlCL.Client.Response_v1.PaymentResponseType _avsCvvFailure;
		private frmWizardBase _wizard;
		private CommonCL.ICytaNixController _controller;
		private System.Windows.Forms.Label lblInstructions;
		private System.Windows.Forms.Label lblPaymentDescription;
		private System.Windows.Forms.Label lblAvs;
		private System.Windows.Forms.Label lblCVV;
		private System.Windows.Forms.Label lblAvsResult;
		private System.Windows.Forms.Label lblCvvResult;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button btnVoid;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public frmAvsCvvVoid()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		#region Properties
		public SpsXmlCL.Client.Response_v1.PaymentResponseType AvsCvvFailure
		{
			get {return _avsCvvFailure;}
			set {_avsCvvFailure = value;}
		}
		public CommonCtrl.frmWizardBase Wizard
		{
			set 
			{
				_wizard = value;
			}
		}
		public CommonCL.ICytaNixController Controller
		{
			set 
			{
				_controller = value;
			}
		}
		#endregion
		#region System.Windows.Forms.Form Events
		protected override void OnLoad(System.EventArgs e) 
		{
			// Subscribing here and unsubscribing in FormClosing ties the timeout handler to this
			// form's lifetime. A timeout closes the form as a cancel.
			_wizard.PaDssTimeout += new CommonCtrl.frmWizardBase.PaDssTimeoutEventHandler(_wizard_PaDssTimeout);
			// The amount is formatted with two decimals under en-US, so the separator is a period
			// whatever the machine culture, e.g. 12.5 is shown as "12.50".
			lblPaymentDescription.Text = this._avsCvvFailure.TransactionResponse.PaymentDescription + " " + this._avsCvvFailure.TransactionResponse.Amount.ToString("f2", new System.Globalization.CultureInfo("en-US"));
			lblAvsResult.Text = this.AvsMessage(this._avsCvvFailure.TransactionResponse.AVSResult);
			lblCvvResult.Text = this.CvvMessage(this._avsCvvFailure.TransactionResponse.CVVResult);
			btnVoid.Text = Buttons.Void;
			btnCancel.Text = Buttons.Ignore;
			lblInstructions.Text = FieldNames.FraudInstructions;

			base.OnLoad (e);
		}
		private void _wizard_PaDssTimeout(object sender, EventArgs e)
		{
			// Setting Cancel before Close makes the FormClosing handler treat this close as not
			// voided, so it submits null.
			DialogResult = DialogResult.Cancel;
			Close();
		}
		#endregion

		#region Event Handlers
		private void btnVoid_Click(object sender, System.EventArgs e)
		{
			// The controller receives an array even for this single payment. Setting OK afterwards
			// stops FormClosing from making a second, null submission.
			_controller.SubmitAvsCvvVoids(new SpsXmlCL.Client.Response_v1.PaymentResponseType[] {_avsCvvFailure});
			DialogResult = DialogResult.OK;
			Close();
		}
		private void frmAvsCvvVoid_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// Every close other than Void, such as the Ignore button (whose DialogResult is
			// Cancel) or a timeout, reaches here with a non-OK result and passes null to the
			// controller.
			if (DialogResult != DialogResult.OK)
				_controller.SubmitAvsCvvVoids(null);
			_wizard.PaDssTimeout -= new CommonCtrl.frmWizardBase.PaDssTimeoutEventHandler(_wizard_PaDssTimeout);
		}

		#endregion
		#region Member Methods
		/// <summary>
		/// Trims the code, then maps each known single-letter AVS code to its resource message,
		/// e.g. " Y " gives AvsMessages.Y. An unrecognised code is returned trimmed, and a null
		/// code throws at Trim.
		/// </summary>
		private string AvsMessage(string avs)
		{
			avs = avs.Trim();
			if (avs == "A") {return AvsMessages.A;}
			if (avs == "B") {return AvsMessages.B;}
			if (avs == "C") {return AvsMessages.C;}
			if (avs == "D") {return AvsMessages.D;}
			if (avs == "E") {return AvsMessages.E;}
			if (avs == "G") {return AvsMessages.G;}
			if (avs == "I") {return AvsMessages.I;}
			if (avs == "M") {return AvsMessages.M;}
			if (avs == "N") {return AvsMessages.N;}
			if (avs == "P") {return AvsMessages.P;}
			if (avs == "R") {return AvsMessages.R;}
			if (avs == "S") {return AvsMessages.S;}
			if (avs == "U") {return AvsMessages.U;}
			if (avs == "W") {return AvsMessages.W;}
			if (avs == "X") {return AvsMessages.X;}
			if (avs == "Y") {return AvsMessages.Y;}
			if (avs == "Z") {return AvsMessages.Z;}
			return avs;
		}
		/// <summary>
		/// Works the same way as AvsMessage but recognises only the five CVV letters. Other codes
		/// are returned trimmed.
		/// </summary>
		private string CvvMessage(string cvv)
		{
			cvv = cvv.Trim();
			if (cvv == "M") {return CvvMessages.M;}
			if (cvv == "N") {return CvvMessages.N;}
			if (cvv == "P") {return CvvMessages.P;}
			if (cvv == "S") {return CvvMessages.S;}
			if (cvv == "U") {return CvvMessages.U;}
			return cvv;
		}
		#endregion
		#region Disposer and Designer stuff
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblInstructions = new System.Windows.Forms.Label();
			this.lblPaymentDescription = new System.Windows.Forms.Label();
			this.lblAvs = new System.Windows.Forms.Label();
			this.lblCVV = new System.Windows.Forms.Label();
			this.lblAvsResult = new System.Windows.Forms.Label();
			this.lblCvvResult = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnVoid = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblInstructions
			// 
			this.lblInstructions.AutoSize = true;
			this.lblInstructions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblInstructions.Location = new System.Drawing.Point(13, 13);
			this.lblInstructions.Name = "lblInstructions";
			this.lblInstructions.Size = new System.Drawing.Size(294, 13);
			this.lblInstructions.TabIndex = 0;
			this.lblInstructions.Text = "The following payment had a fraud control warning indicated:";
			// 
			// lblPaymentDescription
			// 
			this.lblPaymentDescription.AutoSize = true;
			this.lblPaymentDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblPaymentDescription.Location = new System.Drawing.Point(50, 48);
			this.lblPaymentDescription.Name = "lblPaymentDescription";
			this.lblPaymentDescription.Size = new System.Drawing.Size(170, 13);
			this.lblPaymentDescription.TabIndex = 1;
			this.lblPaymentDescription.Text = "41111111111111111 - $1.00";
			// 
			// lblAvs
			// 
			this.lblAvs.AutoSize = true;
			this.lblAvs.Location = new System.Drawing.Point(18, 20);
			this.lblAvs.Name = "lblAvs";
			this.lblAvs.Size = new System.Drawing.Size(28, 13);
			this.lblAvs.TabIndex = 2;
			this.lblAvs.Text = "AVS";
			// 
			// lblCVV
			// 
			this.lblCVV.AutoSize = true;
			this.lblCVV.Location = new System.Drawing.Point(18, 55);
			this.lblCVV.Name = "lblCVV";
			this.lblCVV.Size = new System.Drawing.Size(28, 13);
			this.lblCVV.TabIndex = 3;
			this.lblCVV.Text = "CVV";
			// 
			// lblAvsResult
			// 
			this.lblAvsResult.AutoSize = true;
			this.lblAvsResult.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblAvsResult.Location = new System.Drawing.Point(61, 20);
			this.lblAvsResult.MaximumSize = new System.Drawing.Size(425, 0);
			this.lblAvsResult.Name = "lblAvsResult";
			this.lblAvsResult.Size = new System.Drawing.Size(415, 26);
			this.lblAvsResult.TabIndex = 4;
			this.lblAvsResult.Text = "This is some long text so I can test teh wrap functionality of the UI, the maximu" +
				"m property is going to be used to due this.";
			// 
			// lblCvvResult
			// 
			this.lblCvvResult.AutoSize = true;
			this.lblCvvResult.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblCvvResult.Location = new System.Drawing.Point(61, 55);
			this.lblCvvResult.MaximumSize = new System.Drawing.Size(425, 0);
			this.lblCvvResult.Name = "lblCvvResult";
			this.lblCvvResult.Size = new System.Drawing.Size(415, 26);
			this.lblCvvResult.TabIndex = 5;
			this.lblCvvResult.Text = "This is some long text so I can test teh wrap functionality of the UI, the maximu" +
				"m property is going to be used to due this.";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.lblAvs);
			this.groupBox1.Controls.Add(this.lblCvvResult);
			this.groupBox1.Controls.Add(this.lblCVV);
			this.groupBox1.Controls.Add(this.lblAvsResult);
			this.groupBox1.Location = new System.Drawing.Point(16, 77);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(500, 93);
			this.groupBox1.TabIndex = 6;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Warnings";
			// 
			// btnVoid
			// 
			this.btnVoid.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnVoid.Location = new System.Drawing.Point(360, 176);
			this.btnVoid.Name = "btnVoid";
			this.btnVoid.Size = new System.Drawing.Size(75, 23);
			this.btnVoid.TabIndex = 7;
			this.btnVoid.Text = "Void";
			this.btnVoid.UseVisualStyleBackColor = true;
			this.btnVoid.Click += new System.EventHandler(this.btnVoid_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(441, 176);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "Ingore";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// frmAvsCvvVoid
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(528, 211);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnVoid);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.lblPaymentDescription);
			this.Controls.Add(this.lblInstructions);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "frmAvsCvvVoid";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.TopMost = true;
			this.ControlBox = false;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmAvsCvvVoid_FormClosing);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#endregion


	}
	/// <summary>
	/// Locates card-device plug-ins by loading assemblies from disk and picking the first concrete
	/// ICreditCardDevice type in each.
	/// </summary>
	public class DeviceLoader
	{
		public DeviceLoader()
		{

		}

		/// <summary>
		/// Create an object from the classed passsed that implments the ICreditCardDevice interface.
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public ICreditCardDevice CreateObject(string path)
		{
			// LoadFile needs an absolute path. Load, type-lookup and cast failures propagate to
			// the caller here, unlike in SearchDirectory.
			System.Reflection.Assembly assem = System.Reflection.Assembly.LoadFile(path);

			Type t = FindMatch(assem);

			if(t != null)
			{
				// CreateInstance by full name uses the public parameterless constructor, so a
				// device type without one causes an exception.
				return((ICreditCardDevice)assem.CreateInstance(t.FullName));
			}
			else
				return null;
		}

		/// <summary>
		/// Returns the path of the first DLL, found depth-first from path, whose device reports the
		/// given DeviceID, or null if none does.
		/// </summary>
		public string Search(string path, string deviceId)
		{
			return SearchDirectory(path, deviceId);
		}
	
		private Type FindMatch(System.Reflection.Assembly assem)
		{
			// GetTypes can throw when some types in the assembly fail to load. In SearchDirectory
			// that exception is swallowed and the file is skipped.
			Type[] types = assem.GetTypes();
			Type cType = typeof(ICreditCardDevice);

			foreach (Type t in types)
			{
				// Interfaces, including ICreditCardDevice itself, and abstract classes are skipped
				// because they cannot be instantiated. An assembly with several implementations
				// yields the first in GetTypes order.
				if (cType.IsAssignableFrom(t) && !t.IsAbstract)
				{
					return t;
				}
			}
			return null;
		}

		private string SearchDirectory(string path, string deviceId)
		{
			string[] files = Directory.GetFiles(path, "*.dll");
			foreach(string file in files)
			{
				// Any failure while loading, inspecting or constructing from a file is swallowed,
				// so non-.NET DLLs and broken plug-ins are silently passed over.
				try
				{
					// Every DLL in the tree is loaded into the process, and each matching type is
					// instantiated just to read its DeviceID.
					System.Reflection.Assembly assem = System.Reflection.Assembly.LoadFile(file);
					
					Type t = FindMatch(assem);

					if(t != null)
					{
						ICreditCardDevice device = (ICreditCardDevice)assem.CreateInstance(t.FullName);
						// The comparison is exact and case-sensitive.
						if (device.DeviceID == deviceId)
							return file; 
					}
				}
				catch(Exception)
				{

				}
			}
			// Subdirectories are searched only after every DLL in the current folder, so a match
			// nearer the root wins.
			string[] directories = Directory.GetDirectories(path);

			foreach(string directory in directories)
			{
				string returnValue = SearchDirectory(directory, deviceId);
				if(returnValue != null)
					return returnValue;
			}
			return null; // not found
		}


	}
	/// <summary>
	/// Holds fields parsed from a swipe. Outside this assembly, only TryParse can fill them,
	/// through the internal fields.
	/// </summary>
	public class TrackData
	{
		internal string _name;
		internal string _cardnumber;
		internal string _expdate;
		internal string _track1;
		internal string _track2;

		#region Properties
		public string Name{get{return _name;}}
		public string CardNumber{get{return _cardnumber;}}
		public string ExpirationDate{get{return _expdate;}}
		public string Track1{get{return _track1;}}
		public string Track2{get{return _track2;}}
		#endregion
		#region Methods
		public static bool TryParse(string s, out TrackData trackData)
		{
			trackData = new TrackData();
			bool returnValue;
			// The internal fields are passed directly as out arguments, so the five-argument
			// overload fills the new instance. On failure the instance is discarded and null is
			// returned through trackData.
			if (!(returnValue = TrackData.TryParse(s, 
				out trackData._name,
				out trackData._cardnumber,
				out trackData._expdate,
				out trackData._track1,
				out trackData._track2))) 
				trackData = null;
			return returnValue;
		}

		/// <summary>
		/// Prefers track 1 whenever its "%B"…"?" span is found. Track 2 is used only when that span
		/// is absent. Any exception, such as Substring running past a short track, is caught and
		/// reported as false with all outputs null.
		/// </summary>
		public static bool TryParse(string s, out string name, out string cardnumber, out string exp, out string track1, out string track2)
		{
			try
			{
				track1 = null;
				track2 = null;

				int start;
				int end;
				// Track 1 runs from the first "%B" through the next '?', and both markers are
				// kept.
				if((start = s.IndexOf("%B")) > -1)
				{
					if((end = s.IndexOf('?', start + 1)) > -1)
					{
						track1 = s.Substring(start, end - start + 1);
					}
				}
				// Track 2 runs from the first ';' anywhere in the string through the following
				// '?'.
				if((start = s.IndexOf(';')) > -1)
				{
					if((end = s.IndexOf('?', start + 1)) > -1)
					{
						track2 = s.Substring(start, end - start + 1);
					}
				}

				// If track 1 lacks either caret, control skips the else branch and reaches the
				// false return, so track 2 is not tried.
				if(track1 != null)
				{
					if((start = track1.IndexOf('^')) > -1)
					{
						// Skips the two-character "%B" prefix. The account number is everything up
						// to the first caret.
						cardnumber = track1.Substring(2, start - 2);
						if(!IsMod10(cardnumber)) // bad 
						{
							track1 = null;
							track2 = null;
							name = null;
							cardnumber = null;
							exp = null;

							return false;
						}
						if((end = track1.IndexOf('^', start + 1)) > -1)
						{
							name = track1.Substring(start + 1, end - (start + 1));
							// The four characters after the second caret are YYMM, and the swap
							// produces MMYY, e.g. "2512" becomes "1225".
							exp = track1.Substring(end + 1, 4);
							exp = exp.Substring(2, 2) + exp.Substring(0, 2);
							return true;
						}
					}
				}
				else if(track2 != null)
				{
					if((start = track2.IndexOf('=')) > -1)
					{
						name = "";
						// Track 2 carries no name, so name is set to empty. The account number
						// lies between the leading ';' and the '='.
						cardnumber = track2.Substring(1, start - 1);
						if(!IsMod10(cardnumber)) // bad 
						{
							track1 = null;
							track2 = null;
							name = null;
							cardnumber = null;
							exp = null;

							return false;
						}
						// The same YYMM-to-MMYY swap as for track 1, using the four characters
						// after '='.
						exp = track2.Substring(start + 1, 4);
						exp = exp.Substring(2, 2) + exp.Substring(0, 2);
						return true;
					}
				}
			}
			catch(Exception)
			{
			}
			track1 = null;
			track2 = null;
			name = null;
			cardnumber = null;
			exp = null;

			return false;
		}
		/// <summary>
		/// Null, empty or any non-digit character fails. For example, "79927398713" doubles every
		/// second digit from the right to give digits summing to 70, which is divisible by 10, so
		/// the method returns true.
		/// </summary>
		public static bool IsMod10(string s)
		{
			if(s == null || s.Length == 0)
				return false;

			int[] digits = new int[s.Length];
			int total = 0;

			// first pass, make sure they are all digits
			int i;
			for(i = 0; i < s.Length; i++)
			{
				if(!Char.IsDigit(s[i])) 
					return false;

				digits[i] = Convert.ToInt32(s[i].ToString());
			}

			// starting with next to last digit and working left, double the value
			for(i = digits.Length - 2; i >= 0; i-=2)
			{
				digits[i] = digits[i] * 2;
				// if the result of this doubling is greater than 10, subtract 9 from the product. 
				if(digits[i] > 9)
				{
					// Subtracting 9 equals adding the two digits of the product, e.g. 8 doubled is
					// 16, and 1+6 = 7 = 16-9.
					digits[i] = digits[i] - 9;
				}
			}
			for(i = 0; i < digits.Length; i++)
			{
				total = total + digits[i];
			}
			if(total % 10 != 0) // get remainder
				return false;
			
			return true;
		}
		#endregion
	}
}
