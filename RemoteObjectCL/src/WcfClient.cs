using System;
using System.ServiceModel;

namespace RemoteObjectCL
{
	public class WcfClient<I,C> where C : class
	{
		DuplexChannelFactory<I> _factory;
		public string ServerName;
		public string Service;
		public string EndPoint;

		C _callback;
		int _millisecondsTimeout;

		public WcfClient( string serverName, string service, string endPoint, C callback, int millisecondsTimeout ) {
			ServerName = serverName;
			Service = service;
			EndPoint = endPoint;

			_callback = callback;
			_millisecondsTimeout = millisecondsTimeout;
		}

		public I GetObject() {
			I proxy;

			// If this is the first time GetObject has been called, create 
			// the factory.
			if ( _factory == null ) {
				_factory = new DuplexChannelFactory<I>( _callback, new NetNamedPipeBinding( NetNamedPipeSecurityMode.None ), new EndpointAddress( "net.pipe://" + ServerName + "/" + Service + "/" + EndPoint ) );
			}

			// Get a proxy that implements the I interface.
			proxy = _factory.CreateChannel();

			// Do not limit the timeout on calls made through the proxy.
			(proxy as IContextChannel).OperationTimeout = TimeSpan.MaxValue;

			return proxy;
		}

		public void Stop() {
			using ( _factory ) {
				try {
					_factory.Close();
				}
				catch ( Exception ) {
					_factory.Abort();
				}
			}
		}
	}
}
