/*
 * Wraps a COM object, created from a class GUID through DispatchObject, in typed C# methods and
 * events. Each public method packs its arguments into an object array and calls the COM method of
 * the same name by late binding, then casts the result to int or string. Methods with an out
 * parameter pass the array by reference and read the final slot back. The constructor subscribes a
 * sink helper to the object's connection point for _IIngenicoCPXObjectEvents and points the sink's
 * delegate fields at private forwarders, which raise the public events. Dispose unadvises the sink
 * with the cookie stored at Advise time, then disposes the DispatchObject.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;

namespace iPP320CL
{
	public class IngenicoCPXObject : IDisposable
	{
		public IngenicoCPXObject()
		{
			// DispatchObject serves both for late-bound calls and, through GetObject, as the
			// source of the raw COM object queried for connection points below.
			m_object = new DispatchObject(new Guid("8ca71ffb-8b47-4ed0-80a0-64420ddbcd60"));

			//
			// Create event sink.
			// 
			System.Runtime.InteropServices.ComTypes.IConnectionPointContainer cpc = m_object.GetObject() as System.Runtime.InteropServices.ComTypes.IConnectionPointContainer;
			// This interface ID matches the Guid attribute on _IIngenicoCPXObjectEvents below. If
			// the object is not a connection point container, cpc is null and the next line throws
			// NullReferenceException.
			Guid riid = new Guid("D9E97860-7804-46D0-838C-10E006DF5C7F");
			cpc.FindConnectionPoint(ref riid, out m_connectionPoint);
			m_sink = new _IIngenicoCPXObjectEvents_SinkHelper();
			// Advise writes the cookie straight into the sink's m_dwCookie field, and Dispose
			// hands that same cookie to Unadvise.
			m_connectionPoint.Advise(m_sink, out m_sink.m_dwCookie);

			//
			// Subscribe to events.
			//
			m_sink.m_OnConnectionStateDelegate = new _IIngenicoCPXObjectEvents_OnConnectionStateEventHandler(MyConnectState);
			// The sink's fields point at private forwarders rather than at public events, so
			// callers can add and remove handlers at any time without touching the sink.
			m_sink.m_OnPowerUpDelegate = new _IIngenicoCPXObjectEvents_OnPowerUpEventHandler(MyPowerUp);
			m_sink.m_OnMsrDispDelegate = new _IIngenicoCPXObjectEvents_OnMsrDispEventHandler(MyMsrDisp);
		}

		/// <summary>
		/// Like the other plain wrappers, this unboxes the COM result to int, so a null or non-int
		/// return throws instead of being converted.
		/// </summary>
		public int Beep(int Duration)
		{
			return (int)m_object.InvokeMethod("Beep", new object[] { Duration });
		}
		public int Init(string PortName, string LogFileName, int LogLevel)
		{
			return (int)m_object.InvokeMethod("Init", new object[] { PortName, LogFileName, LogLevel });
		}
		public int Cancel()
		{
			// Parameterless COM methods are called with null in place of an argument array;
			// ClearDisplay, Reboot and GetProcessID do the same.
			return (int)m_object.InvokeMethod("Cancel", null);
		}
		public int Display(string Message1, string Message2, string Message3, string Message4)
		{
			return (int)m_object.InvokeMethod("Display", new object[] { Message1, Message2, Message3, Message4 });
		}
		/// <summary>
		/// The out value starts as an empty string placed in the array. After the by-reference
		/// call, args[0] holds whatever InvokeMethodByRef left there, and a null there throws on
		/// ToString.
		/// </summary>
		public int GetSerialNumber(out string Info)
		{
			Info = "";
			object[] args = new object[] { Info };
			int result = (int)m_object.InvokeMethodByRef("GetSerialNumber", args);
			Info = args[0].ToString();
			return result;
		}
		public int LoadMasterSessionKey(int KeyIndicator, int KeyType, string MSKey, string CheckValue, string SKSerNo, int Override)
		{
			return (int)m_object.InvokeMethod("LoadMasterSessionKey", new object[] { KeyIndicator, KeyType, MSKey, CheckValue, SKSerNo, Override });
		}
		public int AmountConfirmationWait(int LineNo, int Amount, 
			string Prompt, out string KeyPressed)
		{
			KeyPressed = "";
			// KeyPressed sits in slot 3, after the three inputs, and is read back from that index,
			// so adding or reordering parameters means changing both the array and the index.
			object[] args = new object[] { LineNo, Amount, Prompt, KeyPressed };
			int result = (int)m_object.InvokeMethodByRef("AmountConfirmationWait", args);
			KeyPressed = args[3].ToString();
			return result;
		}
		public int FunctionKeyPromptWait(string Message1, string Message2, string Message3, string Message4, 
			out string KeyPressed)
		{
			KeyPressed = "";
			object[] args = new object[] { Message1, Message2, Message3, Message4, KeyPressed };
			int result = (int)m_object.InvokeMethodByRef("FunctionKeyPromptWait", args);
			KeyPressed = args[4].ToString();
			return result;
		}
		public int MSPinWithDisplayWait(
				int InterDigitTimeout,
				int LineNo,
				int KeyIndicator,
				string AccountNo,
				int KeyLen,
				string SK,
				string CheckValue,
				string Prompt,
				int Lines,
				int PromptLineNo,
				int PromptIndex,
				string Prompt1,
				string Prompt2,
				string Prompt3,
				int TotalTimeout,
				out string PinBlock)
		{
			PinBlock = "";

			// The array has sixteen slots in parameter order: the inputs fill indexes 0 through 14
			// and PinBlock is at 15, the index read back after the call.
			object[] args = new object[] {
				InterDigitTimeout,
				LineNo,
				KeyIndicator,
				AccountNo,
				KeyLen,
				SK,
				CheckValue,
				Prompt,
				Lines,
				PromptLineNo,
				PromptIndex,
				Prompt1,
				Prompt2,
				Prompt3,
				TotalTimeout,
				PinBlock
			};
			int result = (int)m_object.InvokeMethodByRef("MSPinWithDisplayWait", args);
			PinBlock = args[15].ToString();
			return result;
		}

		public int MacCalculationAsciiVarMode(int KeyIndicator, int KeyLen, string SK, string CheckValue, string MacData, out string MacValue)
		{
			MacValue = "";
			// MacValue is the sixth slot, index 5, which is read back after the call.
			object[] args = new object[] { KeyIndicator, KeyLen, SK, CheckValue, MacData, MacValue };
			int result = (int)m_object.InvokeMethodByRef("MacCalculationAsciiVarMode", args);
			MacValue = args[5].ToString();
			return result;
		}

		public int MsrWithDisplayHandlingReq(
												int TrackNo,
												int MsrTimeout,
												int FunKeyActive,
												int Lines,
												int LineNo,
												string Prompt1,
												string Prompt2,
												string Prompt3,
												string Prompt4)
		{
			// Arguments are passed by value here, so nothing is read back from the array, and the
			// int return is the only result.
			return (int)m_object.InvokeMethod("MsrWithDisplayHandlingReq",
				new object[] {
				TrackNo,
				MsrTimeout,
				FunKeyActive,
				Lines,
				LineNo,
				Prompt1,
				Prompt2,
				Prompt3,
				Prompt4
				});
		}
		public int ClearDisplay()
		{
			return (int)m_object.InvokeMethod("ClearDisplay", null);
		}
		public string GetErrorString(int ErrorNo)
		{
			// The result is cast to string, so a null return stays null instead of throwing as it
			// would in the int wrappers.
			return (string)m_object.InvokeMethod("GetErrorString", new object[] {
				ErrorNo });
		}

		public int Reboot()
		{
			return (int)m_object.InvokeMethod("Reboot", null);
		}

		public int GetProcessID()
		{
			return (int)m_object.InvokeMethod("GetProcessID", null);
		}

		/// <summary>
		/// Copying the field into a local first means that a handler removed on another thread
		/// between the null check and the call cannot leave a null delegate being invoked.
		/// </summary>
		private void MyConnectState(int ConnectState)
		{
			var handler = m_OnConnectionState;
			if (handler != null)
				handler(ConnectState);
		}

		/// <summary>
		/// Uses the same copy-then-check pattern as MyConnectState.
		/// </summary>
		private void MyPowerUp()
		{
			var handler = m_OnPowerUp;
			if (handler != null)
				handler();
		}

		/// <summary>
		/// Uses the same copy-then-check pattern, passing the four values through unchanged.
		/// </summary>
		private void MyMsrDisp(int Status, string Track1, string Track2, string KeyPressed )
		{
			var handler = m_OnMsrDisp;
			if (handler != null)
				handler(Status, Track1, Track2, KeyPressed);
		}

		/// <summary>
		/// Unadvises first so the connection point stops calling into the sink, then releases the
		/// wrapped object and nulls the field.
		/// </summary>
		public void Dispose()
		{
			if (m_connectionPoint != null && m_sink != null)
			{
				m_connectionPoint.Unadvise(m_sink.m_dwCookie);
			}
			if (m_object != null)
			{
				m_object.Dispose();
				m_object = null;
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// This field is null after Dispose, and any wrapper method called after that throws
		/// NullReferenceException.
		/// </summary>
		private DispatchObject m_object;
		private IConnectionPoint m_connectionPoint;
		/// <summary>
		/// Kept in a field so that Dispose can read the Advise cookie from it.
		/// </summary>
		private _IIngenicoCPXObjectEvents_SinkHelper m_sink;
		/// <summary>
		/// These are the backing delegates for the three public events. The forwarders read them,
		/// and they change only through the compare-exchange loops below.
		/// </summary>
		private _IIngenicoCPXObjectEvents_OnPowerUpEventHandler m_OnPowerUp;
		private _IIngenicoCPXObjectEvents_OnConnectionStateEventHandler m_OnConnectionState;
		private _IIngenicoCPXObjectEvents_OnMsrDispEventHandler m_OnMsrDisp;

		#region Events
		public event _IIngenicoCPXObjectEvents_OnPowerUpEventHandler OnPowerUp
		{
			add
			{
				_IIngenicoCPXObjectEvents_OnPowerUpEventHandler oldHandler;
				_IIngenicoCPXObjectEvents_OnPowerUpEventHandler newHandler;
				// Reads the current delegate, builds a combined one and stores it only if the
				// field still holds what was read; otherwise the loop retries. If two threads add
				// at once, both read null and one exchange succeeds. The other sees a mismatch and
				// combines onto the first thread's handler, so neither handler is lost.
				do
				{
					oldHandler = m_OnPowerUp;
					newHandler = (_IIngenicoCPXObjectEvents_OnPowerUpEventHandler)Delegate.Combine(oldHandler, value);
				} while (Interlocked.CompareExchange(ref m_OnPowerUp, newHandler, oldHandler) != oldHandler);
			}
			remove
			{
				_IIngenicoCPXObjectEvents_OnPowerUpEventHandler oldHandler;
				_IIngenicoCPXObjectEvents_OnPowerUpEventHandler newHandler;
				do
				{
					oldHandler = m_OnPowerUp;
					// Delegate.Remove drops the last occurrence of value and returns the list
					// unchanged when value is absent, so removing an unregistered handler finishes
					// in one pass. Removing the only handler leaves null.
					newHandler = (_IIngenicoCPXObjectEvents_OnPowerUpEventHandler)Delegate.Remove(oldHandler, value);
				} while (Interlocked.CompareExchange(ref m_OnPowerUp, newHandler, oldHandler) != oldHandler);
			}
		}
		/// <summary>
		/// Uses the same compare-exchange add and remove scheme as OnPowerUp, over
		/// m_OnConnectionState.
		/// </summary>
		public event _IIngenicoCPXObjectEvents_OnConnectionStateEventHandler OnConnectionState
		{
			add
			{
				_IIngenicoCPXObjectEvents_OnConnectionStateEventHandler oldHandler;
				_IIngenicoCPXObjectEvents_OnConnectionStateEventHandler newHandler;
				do
				{
					oldHandler = m_OnConnectionState;
					newHandler = (_IIngenicoCPXObjectEvents_OnConnectionStateEventHandler)
						Delegate.Combine(oldHandler, value);
				} while (Interlocked.CompareExchange(
					ref m_OnConnectionState, newHandler, oldHandler) != oldHandler);
			}
			remove
			{
				_IIngenicoCPXObjectEvents_OnConnectionStateEventHandler oldHandler;
				_IIngenicoCPXObjectEvents_OnConnectionStateEventHandler newHandler;
				do
				{
					oldHandler = m_OnConnectionState;
					newHandler = (_IIngenicoCPXObjectEvents_OnConnectionStateEventHandler)
						Delegate.Remove(oldHandler, value);
				} while (Interlocked.CompareExchange(
					ref m_OnConnectionState, newHandler, oldHandler) != oldHandler);
			}
		}
		/// <summary>
		/// Uses the same compare-exchange scheme again, over m_OnMsrDisp.
		/// </summary>
		public event _IIngenicoCPXObjectEvents_OnMsrDispEventHandler OnMsrDisp
		{
			add
			{
				_IIngenicoCPXObjectEvents_OnMsrDispEventHandler oldHandler;
				_IIngenicoCPXObjectEvents_OnMsrDispEventHandler newHandler;
				do
				{
					oldHandler = m_OnMsrDisp;
					newHandler = (_IIngenicoCPXObjectEvents_OnMsrDispEventHandler)
						Delegate.Combine(oldHandler, value);
				} while (Interlocked.CompareExchange(
					ref m_OnMsrDisp, newHandler, oldHandler) != oldHandler);
			}
			remove
			{
				_IIngenicoCPXObjectEvents_OnMsrDispEventHandler oldHandler;
				_IIngenicoCPXObjectEvents_OnMsrDispEventHandler newHandler;
				do
				{
					oldHandler = m_OnMsrDisp;
					newHandler = (_IIngenicoCPXObjectEvents_OnMsrDispEventHandler)
						Delegate.Remove(oldHandler, value);
				} while (Interlocked.CompareExchange(
					ref m_OnMsrDisp, newHandler, oldHandler) != oldHandler);
			}
		}
		#endregion
	}

	/// <summary>
	/// This is the event dispinterface whose ID the constructor looks up. Calls arrive by DispId,
	/// so the numbers 1 to 3, not the declaration order, decide which method each event reaches.
	/// </summary>
	[ComImport]
	[Guid("D9E97860-7804-46D0-838C-10E006DF5C7F")]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface _IIngenicoCPXObjectEvents
	{
		[DispId(1)]
		void OnPowerUp();

		[DispId(2)]
		void OnConnectionState([In] int ConnectState);

		[DispId(3)]
		void OnMsrDisp([In] int Status,
			[In] [MarshalAs(UnmanagedType.BStr)] string Track1,
			[In] [MarshalAs(UnmanagedType.BStr)] string Track2,
			[In] [MarshalAs(UnmanagedType.BStr)] string KeyPressed);
	}

	/// <summary>
	/// The delegate signatures mirror the dispinterface methods parameter for parameter, including
	/// the BStr marshalling of the three strings.
	/// </summary>
	public delegate void _IIngenicoCPXObjectEvents_OnConnectionStateEventHandler([In] int ConnectState);

	public delegate void _IIngenicoCPXObjectEvents_OnMsrDispEventHandler([In] int Status,
		[In] [MarshalAs(UnmanagedType.BStr)] string Track1,
		[In] [MarshalAs(UnmanagedType.BStr)] string Track2,
		[In] [MarshalAs(UnmanagedType.BStr)] string KeyPressed);

	public delegate void _IIngenicoCPXObjectEvents_OnPowerUpEventHandler();
}
