using System.CodeDom.Compiler;
using System.ServiceModel;

namespace SEHost32.PublisherService {
    /// <summary>
    /// Client of the publisher web service; its endpoint is the client endpoint for contract
    /// PublisherService.IPublisherService in the program's configuration.
    /// </summary>
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class PublisherServiceClient : ClientBase<IPublisherService>, IPublisherService {
        
        public PublisherServiceClient() {
        }
        
        public PublisherCL.PublisherService.PublisherGetSubscriptionsResponseModel GetSubscriptions(PublisherCL.PublisherService.PublisherGetSubscriptionsRequestModel GetSubscriptionsRequest) {
            return base.Channel.GetSubscriptions(GetSubscriptionsRequest);
        }
        
        public PublisherCL.PublisherService.PublisherPublishMessageResponseModel PublishMessage(PublisherCL.PublisherService.PublisherPublishMessageRequestModel PublishMessageRequest) {
            return base.Channel.PublishMessage(PublishMessageRequest);
        }
        
        public PublisherCL.PublisherService.PublisherRegisterResponseModel Register(PublisherCL.PublisherService.PublisherRegisterRequestModel RegisterRequest) {
            return base.Channel.Register(RegisterRequest);
        }
        
        public PublisherCL.PublisherService.PublisherGetContentResponseModel GetContent(PublisherCL.PublisherService.PublisherGetContentRequestModel GetContentRequest) {
            return base.Channel.GetContent(GetContentRequest);
        }
        
        public PublisherCL.PublisherService.PublisherUpdateContentResponseModel UpdateContent(PublisherCL.PublisherService.PublisherUpdateContentRequestModel UpdateContentRequest) {
            return base.Channel.UpdateContent(UpdateContentRequest);
        }
        
        public PublisherCL.PublisherService.PublisherRemoveDataProviderResponseModel RemoveDataProvider(PublisherCL.PublisherService.PublisherRemoveDataProviderRequestModel RemoveDataProviderRequest) {
            return base.Channel.RemoveDataProvider(RemoveDataProviderRequest);
        }
    }
}
