using System.ServiceModel;

namespace PublisherCL
{
    /// <summary>
    /// What a data-extension host (SEHost32) offers the console that started it.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IDataProviderContainer))]
    public interface IDataProvider
    {
        /// <summary>
        /// 0 when the user saved the plug-in's settings, 1 when cancelled, 3 on a failure.
        /// </summary>
        [OperationContract]
        int Configure();

        [OperationContract]
        int Initialize();

        [OperationContract]
        int StartPublishing();

        int ProcessId { [OperationContract] get; }

        /// <summary>
        /// Makes the caller a container that the host pings.
        /// </summary>
        [OperationContract]
        void RegisterContainer();

        [OperationContract]
        int Shutdown();
    }

    /// <summary>
    /// The console's side: the host pings it to learn that the console is still there.
    /// </summary>
    public interface IDataProviderContainer
    {
        [OperationContract]
        void Ping();
    }
}
