/*
 * Serves the IDataProvider service for a connected container. Configure, initialize, start and
 * shutdown calls are passed straight to the host form. A five-second timer pings each registered
 * callback, and when a callback stops answering it closes the form. One instance serves all
 * callers at once, so the container list is locked on every use. An auto-reset event keeps ping
 * passes from overlapping and lets Shutdown wait for a running pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;

using System.Diagnostics;
using System.Threading;
using System.ServiceModel;

using RemoteObjectCL;

using PublisherCL;

namespace SEHost32
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class DataProviderHost : IDataProvider
    {

        #region Fields

        private frmMain _main;
        private Timer _timer;
        private AutoResetEvent _busy;
        private List<IDataProviderContainer> _containers;

        #endregion

        #region Constructor

        public DataProviderHost(frmMain main)
        {
            _main = main;
            _containers = new List<IDataProviderContainer>();
            // Created signalled, so the first ping pass can take it at once.
            _busy = new AutoResetEvent(true);
            // First tick immediately, then every 5000 ms on a thread-pool thread.
            _timer = new Timer(new TimerCallback(TimerElapsed), null, 0, 5000);
        }

        #endregion

        #region IDataProvider Implementation

        public int Configure()
        {
            return _main.Configure();
        }

        public int Initialize()
        {
            return _main.Initialize();
        }

        public int StartPublishing()
        {
            return _main.StartPublishing();
        }

        public int ProcessId
        {
            get { return Process.GetCurrentProcess().Id; }
        }

        public void RegisterContainer()
        {
            lock (_containers)
            {
                // Stores the calling client's callback channel; a client that registers twice is
                // pinged twice.
                _containers.Add(OperationContext.Current.GetCallbackChannel<IDataProviderContainer>());
            }
        }

        #endregion

        #region Shutdown

        public int Shutdown()
        {
            // Blocks until no ping pass holds the event; it is not set again here, so later ticks
            // find it unsignalled and skip their pass.
            _busy.WaitOne();

            // The using statement keeps the original timer, disposes it after the field is cleared
            // and so stops further ticks.
            using (_timer)
            {
                _timer = null;
            }

            lock (_containers)
            {
                _containers.Clear();
            }

            return _main.Shutdown();
        }

        #endregion

        #region Container Ping

        public void TimerElapsed(object state)
        {
            // Three attempts per container with a one-second pause between them, so a silent
            // container is given up after two pauses plus the failed calls.
            int _retries = 3;

            // Waits only 1 ms: if the previous pass or Shutdown holds the event, this tick does
            // nothing.
            if (_busy.WaitOne(1))
            {
                // Do Work
                lock (_containers)
                {
                    foreach (IDataProviderContainer c in _containers)
                    {
                        for (int i = 0; i < _retries; i++)
                        {
                            try
                            {
                                c.Ping();
                            }
                            catch (Exception ex)
                            {
                                _main.WriteEntry(string.Format("SED Conatiner failed to respond to attempt {0}, {1}", i, ex));

                                // After the last failed attempt the host form is told, on its own
                                // thread, to close, which ends this process; the pass ends here.
                                if (i == _retries - 1)
                                {
                                    _main.BeginInvoke(new Action(() =>
                                    {
                                        _main.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                                        _main.Close();
                                    }));
                                    _busy.Set();
                                    return;
                                }
                                else
                                {
                                    Thread.Sleep(1000);
                                }
                            }
                        }
                    }

                }

                // Frees the event for the next tick once every container has answered.
                _busy.Set();
            }
        }

        #endregion

    }
}
