using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace iPP320CL
{
	/// <summary>
	/// Late-bound access to a COM object created from its CLSID: methods are called by name through
	/// IDispatch, with their arguments by position.
	/// </summary>
	public class DispatchObject : IDisposable
	{
		private Type m_type;
		private object m_object;

		public DispatchObject(Guid clsid)
		{
			m_type = Type.GetTypeFromCLSID(clsid, true);
			m_object = Activator.CreateInstance(m_type);
		}

		public object GetObject()
		{
			return m_object;
		}

		public object InvokeMethod(string name, object[] args)
		{
			return m_type.InvokeMember(name, BindingFlags.InvokeMethod, null, m_object, args);
		}

		/// <summary>
		/// Passes every argument by reference; the values the method writes come back in args.
		/// </summary>
		public object InvokeMethodByRef(string name, object[] args)
		{
			ParameterModifier byRef = new ParameterModifier(args.Length);
			for (int i = 0; i < args.Length; i++)
			{
				byRef[i] = true;
			}
			return m_type.InvokeMember(name, BindingFlags.InvokeMethod, null, m_object, args, new ParameterModifier[] { byRef }, null, null);
		}

		public void Dispose()
		{
			if (m_object != null)
			{
				Marshal.ReleaseComObject(m_object);
				m_object = null;
			}
		}
	}
}
