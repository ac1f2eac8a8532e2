using PublisherCL.PublisherService;

namespace PublisherCL
{
    /// <summary>
    /// A data-extension plug-in: the class its DLL offers to the host, which creates it with its
    /// parameterless constructor.
    /// </summary>
    public interface IDataExtension
    {
        /// <summary>
        /// Lets the user edit configuration.Settings: 0 saved, 1 cancelled.
        /// </summary>
        int Configure(PluginFactoryConfiguration configuration);

        /// <summary>
        /// Starts with the saved settings; 0 when ready.
        /// </summary>
        int Initialize(string settings);

        /// <summary>
        /// Handles one message of the publisher service.
        /// </summary>
        int ProcessMessage(MessageModel message);

        int Shutdown();
    }
}
