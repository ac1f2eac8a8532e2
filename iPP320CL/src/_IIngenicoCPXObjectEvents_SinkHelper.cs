/*
 * Adapts the device's COM event calls to .NET delegates: each event method forwards its arguments
 * to the matching public delegate field, and does nothing when that field is null. The internal
 * constructor starts every delegate as null and m_dwCookie as 0, so events stay ignored until a
 * handler is assigned.
 */
namespace iPP320CL {
using System.Runtime.InteropServices;
    

    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IIngenicoCPXObjectEvents_SinkHelper : _IIngenicoCPXObjectEvents
    {
        public _IIngenicoCPXObjectEvents_OnPowerUpEventHandler m_OnPowerUpDelegate;
        public _IIngenicoCPXObjectEvents_OnConnectionStateEventHandler m_OnConnectionStateDelegate;
        public _IIngenicoCPXObjectEvents_OnMsrDispEventHandler m_OnMsrDispDelegate;
        /// <summary>
        /// Starts at 0 and is not read or changed by any code shown here.
        /// </summary>
        public int m_dwCookie;

        public void OnPowerUp()
        {
            if (m_OnPowerUpDelegate != null)
                m_OnPowerUpDelegate();
        }

        public void OnConnectionState(int connectState)
        {
            if (m_OnConnectionStateDelegate != null)
                m_OnConnectionStateDelegate(connectState);
        }

        public void OnMsrDisp(int status, string track, string track2, string keyPressed)
        {
            if (m_OnMsrDispDelegate != null)
                m_OnMsrDispDelegate(status, track, track2, keyPressed);
        }

        internal _IIngenicoCPXObjectEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_OnPowerUpDelegate = null;
            m_OnConnectionStateDelegate = null;
            m_OnMsrDispDelegate = null;
        }
    }
}
