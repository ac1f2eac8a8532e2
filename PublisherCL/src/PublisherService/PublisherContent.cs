using System;
using System.ServiceModel;
using System.Threading;

namespace PublisherCL.PublisherService
{
    /// <summary>
    /// The two operations of the publisher web service that this library calls; the endpoint is
    /// the program's client endpoint for contract PublisherService.IPublisherService.
    /// </summary>
    [ServiceContract(ConfigurationName = "PublisherService.IPublisherService")]
    interface IPublisherContent
    {
        [OperationContract(Action = "http://tempuri.org/IPublisherService/GetContent", ReplyAction = "http://tempuri.org/IPublisherService/GetContentResponse")]
        PublisherGetContentResponseModel GetContent(PublisherGetContentRequestModel GetContentRequest);

        [OperationContract(Action = "http://tempuri.org/IPublisherService/RemoveDataProvider", ReplyAction = "http://tempuri.org/IPublisherService/RemoveDataProviderResponse")]
        PublisherRemoveDataProviderResponseModel RemoveDataProvider(PublisherRemoveDataProviderRequestModel RemoveDataProviderRequest);
    }

    static class PublisherContent
    {
        public const string AUTHENTICATION_KEY = "PUBLISHER_AUTHENTICATION_KEY";

        /// <summary>
        /// Makes one call and throws when the service answers with a status other than 200. The
        /// call waits for its answer on this thread, so it must not hand the answer to the UI
        /// thread's context, which the wait blocks: Mono's channels would.
        /// </summary>
        public static T Call<T>(Func<IPublisherContent, T> call) where T : PublisherResponseModel
        {
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                using (var factory = new ChannelFactory<IPublisherContent>("*"))
                {
                    T response = call(factory.CreateChannel());
                    if (response.Response.StatusCode != 200)
                    {
                        throw new Exception(response.Response.Message);
                    }
                    return response;
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        public static PublisherAuthenticationModel Authentication(string token, string moduleId)
        {
            return new PublisherAuthenticationModel { Token = token, Identifier = moduleId, Key = AUTHENTICATION_KEY };
        }
    }
}
