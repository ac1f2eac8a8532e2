using System;
using System.Runtime.Serialization;

namespace PublisherCL.PublisherService
{
    // The data contracts of the publisher web service.

    [DataContract]
    public class PublisherAuthenticationModel
    {
        [DataMember] public string Token { get; set; }
        [DataMember] public string Identifier { get; set; }
        [DataMember] public string Key { get; set; }
    }

    [DataContract]
    public class DataProviderModel
    {
        [DataMember] public string Identifier { get; set; }
    }

    /// <summary>
    /// One published message; it also crosses into a plug-in's AppDomain.
    /// </summary>
    [DataContract, Serializable]
    public class MessageModel
    {
        [DataMember] public string Content { get; set; }
    }

    /// <summary>
    /// The outcome of a call: StatusCode 200 is OK, and Message tells why it is not.
    /// </summary>
    [DataContract]
    public class ResponseModel
    {
        [DataMember] public int StatusCode { get; set; }
        [DataMember] public string Message { get; set; }
    }

    /// <summary>
    /// The part every request shares: who asks, for which data provider.
    /// </summary>
    [DataContract]
    public class PublisherRequestModel
    {
        [DataMember] public PublisherAuthenticationModel Authentication { get; set; }
        [DataMember] public DataProviderModel DataProvider { get; set; }
    }

    [DataContract]
    public class PublisherResponseModel
    {
        [DataMember] public ResponseModel Response { get; set; }
    }

    [DataContract] public class PublisherRegisterRequestModel : PublisherRequestModel { }
    [DataContract] public class PublisherRegisterResponseModel : PublisherResponseModel { }
    [DataContract] public class PublisherRemoveDataProviderRequestModel : PublisherRequestModel { }
    [DataContract] public class PublisherRemoveDataProviderResponseModel : PublisherResponseModel { }
    [DataContract] public class PublisherGetSubscriptionsRequestModel : PublisherRequestModel { }
    [DataContract] public class PublisherGetContentRequestModel : PublisherRequestModel { }
    [DataContract] public class PublisherPublishMessageResponseModel : PublisherResponseModel { }
    [DataContract] public class PublisherUpdateContentResponseModel : PublisherResponseModel { }

    /// <summary>
    /// The messages queued for the data provider, which this call takes off the queue.
    /// </summary>
    [DataContract]
    public class PublisherGetSubscriptionsResponseModel : PublisherResponseModel
    {
        [DataMember] public MessageModel[] Messages { get; set; }
    }

    /// <summary>
    /// The messages routed to the data provider, left on the queue.
    /// </summary>
    [DataContract]
    public class PublisherGetContentResponseModel : PublisherResponseModel
    {
        [DataMember] public MessageModel[] Messages { get; set; }
    }

    [DataContract]
    public class PublisherPublishMessageRequestModel : PublisherRequestModel
    {
        [DataMember] public MessageModel Message { get; set; }
    }

    /// <summary>
    /// Replaces the messages routed to the data provider.
    /// </summary>
    [DataContract]
    public class PublisherUpdateContentRequestModel : PublisherRequestModel
    {
        [DataMember] public MessageModel[] Messages { get; set; }
    }
}
