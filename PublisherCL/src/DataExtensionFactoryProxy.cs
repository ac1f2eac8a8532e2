using System;
using System.Linq;
using System.Reflection;
using PublisherCL.PublisherService;

namespace PublisherCL
{
    /// <summary>
    /// Lives in the plug-in's own AppDomain and forwards the host's calls to the plug-in there.
    /// The host holds it for its whole life, so its remoting lease never expires.
    /// </summary>
    public class DataExtensionFactoryProxy : MarshalByRefObject, IDisposable
    {
        IDataExtension _extension;

        /// <summary>
        /// Creates the proxy inside the domain, which loads the plug-in DLL there and creates the
        /// first class in it that implements IDataExtension.
        /// </summary>
        public static DataExtensionFactoryProxy Create(AppDomain domain, string path)
        {
            return (DataExtensionFactoryProxy)domain.CreateInstanceAndUnwrap(typeof(DataExtensionFactoryProxy).Assembly.FullName,
                typeof(DataExtensionFactoryProxy).FullName, false, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { path }, null, null);
        }

        DataExtensionFactoryProxy(string path)
        {
            Type type = Assembly.LoadFrom(path).GetTypes().First(t => typeof(IDataExtension).IsAssignableFrom(t) && !t.IsAbstract);
            _extension = (IDataExtension)Activator.CreateInstance(type);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// The configuration stays in the caller's domain, so the settings the plug-in edits are
        /// the caller's.
        /// </summary>
        public int Configure(PluginFactoryConfiguration configuration)
        {
            return _extension.Configure(configuration);
        }

        public int Initialize(string settings)
        {
            return _extension.Initialize(settings);
        }

        public int ProcessMessage(MessageModel message)
        {
            return _extension.ProcessMessage(message);
        }

        public int Shutdown()
        {
            return _extension.Shutdown();
        }

        public void Dispose()
        {
            _extension = null;
        }
    }
}
