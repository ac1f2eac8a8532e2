using System;
using CommonCL;
using PublisherCL.PublisherService;

namespace PublisherCL
{
    /// <summary>
    /// What a plug-in's Configure gets. It stays in the caller's AppDomain and is reached by
    /// reference, so the Settings a plug-in edits are the caller's.
    /// </summary>
    public class PluginFactoryConfiguration : MarshalByRefObject
    {
        IEventLog _log;

        public string Settings { get; set; }
        public string AccessToken { get; set; }
        public string DataProviderIdentifier { get; set; }
        public string Identifier { get; set; }
        public string Path { get; set; }

        /// <summary>
        /// The messages routed to this data provider, after GetMessages.
        /// </summary>
        public MessageModel[] Messages { get; set; }

        /// <summary>
        /// The caller's log; a plug-in in another domain writes to it through this object.
        /// </summary>
        public IEventLog Log
        {
            get { return _log; }
            set { _log = value == null ? null : new LogForwarder(value); }
        }

        class LogForwarder : MarshalByRefObject, IEventLog
        {
            readonly IEventLog _log;

            public LogForwarder(IEventLog log)
            {
                _log = log;
            }

            public void WriteEntry(string message)
            {
                _log.WriteEntry(message);
            }

            public override object InitializeLifetimeService()
            {
                return null;
            }
        }

        /// <summary>
        /// A plug-in's Configure dialog may stay open for long: the lease never expires.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Fetches from the publisher service the messages routed to this data provider.
        /// </summary>
        public void GetMessages()
        {
            Messages = PublisherContent.Call(service => service.GetContent(new PublisherGetContentRequestModel
            {
                Authentication = PublisherContent.Authentication(AccessToken, Identifier),
                DataProvider = new DataProviderModel { Identifier = DataProviderIdentifier }
            })).Messages;
        }

        public bool HasRoutes()
        {
            return Messages != null && Messages.Length > 0;
        }
    }
}
