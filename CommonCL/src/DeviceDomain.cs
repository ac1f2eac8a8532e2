/*
 * Runs an instance of T inside a separate AppDomain named after T, then has that instance, used
 * through IDeviceProxy, load the given device assembly. Call Create before Object or Unload,
 * because both use the fields it sets.
 */
using System;
using System.IO;

namespace CommonCL
{
    public class DeviceDomain<T>
    {
        private AppDomain _domain;
        private object _o;

        public void Create(string assembly)
        {
            var setup = new AppDomainSetup();
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
            // Points the new domain's private probing path at the device assembly's folder, so its
            // dependencies can be found there.
            setup.PrivateBinPath = Path.GetDirectoryName(assembly);

            var evidence = AppDomain.CurrentDomain.Evidence;

            _domain = AppDomain.CreateDomain(typeof(T).FullName, evidence, setup);

            _o = _domain.CreateInstanceAndUnwrap(
                typeof(T).Assembly.FullName,
                typeof(T).FullName);

            ((IDeviceProxy)_o).CreateInstance(assembly);

        }

        public void Unload()
        {
            _o = null;
            // _domain must still be set here, so calling Unload before Create fails.
            AppDomain.Unload(_domain);
            _domain = null;
        }

        public Object Object
        {
            get { return _o; }
        }
    }
}
