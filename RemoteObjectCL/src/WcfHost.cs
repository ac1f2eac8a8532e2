using System;
using System.ServiceModel;
using System.Security.Principal;

namespace RemoteObjectCL
{
	public class WcfHost<T, I>
	{
		public string ServerName { get; set; }
		public string EndPoint { get; set; }
		public string Service { get; set; }

		ServiceHost _host;

		public WcfHost( string serverName, string service, string endPoint ) {
			// Create the host with explicit addresses.  With named pipes, the first address http, https, net.tcp
			// must be explicitly declared, even if it will not be used.
			_host = new ServiceHost( typeof(T), new Uri[] { new Uri("net.pipe://" + serverName + "/" + service) });
			_host.AddServiceEndpoint( typeof(I), new NetNamedPipeBinding( NetNamedPipeSecurityMode.None ), endPoint );

			ServerName = serverName;
			Service = service;
			EndPoint = endPoint;
		}

		// For singleton objects.
		public WcfHost( T singleton, string serverName, string service, string endPoint ) {
			// Create the host with explicit addresses.  With named pipes, the first address http, https, net.tcp
			// must be explicitly declared, even if it will not be used.
			_host = new ServiceHost( singleton, new Uri[] { new Uri( "net.pipe://" + serverName + "/" + service ) } );
			_host.AddServiceEndpoint( typeof( I ), new NetNamedPipeBinding( NetNamedPipeSecurityMode.None ), endPoint );

			ServerName = serverName;
			Service = service;
			EndPoint = endPoint;
		}

		public void Start() {
			_host.Open();
		}

		public void Stop() {
			using ( _host ) {
				_host.Close();
			}
		}
	}
}
