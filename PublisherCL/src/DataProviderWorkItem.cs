using System;
using System.Threading;
using CommonCL;
using PublisherCL.PublisherService;

namespace PublisherCL
{
    /// <summary>
    /// One message of the publisher service on its way to the plug-in.
    /// </summary>
    public class DataProviderWorkItem
    {
        public ManualResetEvent Complete { get; set; }
        public MessageModel Message { get; set; }
        public string Identifier { get; set; }
        public string AccessToken { get; set; }
        public DataExtensionFactoryProxy ExtensionFactory { get; set; }
        public IEventLog EventLog { get; set; }

        /// <summary>
        /// Hands the message to the plug-in and sets Complete, also when the plug-in fails.
        /// </summary>
        public static void DoWork(object state)
        {
            DataProviderWorkItem item = (DataProviderWorkItem)state;
            try
            {
                item.EventLog.WriteEntry(string.Format("{0}:Data extension processed message, {1}", item.Identifier, item.ExtensionFactory.ProcessMessage(item.Message)));
            }
            catch (Exception ex)
            {
                item.EventLog.WriteEntry(string.Format("{0}:Data extension failed processing message, {1}", item.Identifier, ex.Message));
            }
            finally
            {
                item.Complete.Set();
            }
        }
    }
}
