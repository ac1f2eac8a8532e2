using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;

namespace SEHost32.PublisherService {
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(ConfigurationName="PublisherService.IPublisherService")]
    public interface IPublisherService {
        
        [OperationContractAttribute(Action="http://tempuri.org/IPublisherService/GetSubscriptions", ReplyAction="http://tempuri.org/IPublisherService/GetSubscriptionsResponse")]
        PublisherCL.PublisherService.PublisherGetSubscriptionsResponseModel GetSubscriptions(PublisherCL.PublisherService.PublisherGetSubscriptionsRequestModel GetSubscriptionsRequest);
        
        [OperationContractAttribute(Action="http://tempuri.org/IPublisherService/PublishMessage", ReplyAction="http://tempuri.org/IPublisherService/PublishMessageResponse")]
        PublisherCL.PublisherService.PublisherPublishMessageResponseModel PublishMessage(PublisherCL.PublisherService.PublisherPublishMessageRequestModel PublishMessageRequest);
        
        [OperationContractAttribute(Action="http://tempuri.org/IPublisherService/Register", ReplyAction="http://tempuri.org/IPublisherService/RegisterResponse")]
        PublisherCL.PublisherService.PublisherRegisterResponseModel Register(PublisherCL.PublisherService.PublisherRegisterRequestModel RegisterRequest);
        
        [OperationContractAttribute(Action="http://tempuri.org/IPublisherService/GetContent", ReplyAction="http://tempuri.org/IPublisherService/GetContentResponse")]
        PublisherCL.PublisherService.PublisherGetContentResponseModel GetContent(PublisherCL.PublisherService.PublisherGetContentRequestModel GetContentRequest);
        
        [OperationContractAttribute(Action="http://tempuri.org/IPublisherService/UpdateContent", ReplyAction="http://tempuri.org/IPublisherService/UpdateContentResponse")]
        PublisherCL.PublisherService.PublisherUpdateContentResponseModel UpdateContent(PublisherCL.PublisherService.PublisherUpdateContentRequestModel UpdateContentRequest);
        
        [OperationContractAttribute(Action="http://tempuri.org/IPublisherService/RemoveDataProvider", ReplyAction="http://tempuri.org/IPublisherService/RemoveDataProviderResponse")]
        PublisherCL.PublisherService.PublisherRemoveDataProviderResponseModel RemoveDataProvider(PublisherCL.PublisherService.PublisherRemoveDataProviderRequestModel RemoveDataProviderRequest);
    }
}
