// Stand-in for the publisher web service, which can't be had here: the contract of SEHost32's service
// reference over BasicHttpBinding, kept in memory.
//   PublisherService <port>    serves http://127.0.0.1:<port>/PublisherService
// Any non-empty token is taken; a data provider's queue opens at its first use. Register opens it
// too; PublishMessage queues a message; GetSubscriptions returns and clears the queue; GetContent
// returns it as it is; UpdateContent replaces it; RemoveDataProvider drops it. An empty or missing
// token gets status 401.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using PublisherCL.PublisherService;
using SEHost32.PublisherService;

namespace PublisherServiceStandIn
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class PublisherService : IPublisherService
    {
        readonly Dictionary<string, List<MessageModel>> _queues = new Dictionary<string, List<MessageModel>>();

        static void Main(string[] args)
        {
            var address = new Uri("http://127.0.0.1:" + int.Parse(args[0]) + "/PublisherService");
            var host = new ServiceHost(new PublisherService(), address);
            host.AddServiceEndpoint(typeof(IPublisherService), new BasicHttpBinding(), "");
            host.Open();
            Console.WriteLine("PublisherService listening on " + address);
            Thread.Sleep(Timeout.Infinite);
        }

        static ResponseModel Status(int statusCode, string message)
        {
            return new ResponseModel { StatusCode = statusCode, Message = message };
        }

        /// <summary>
        /// Null when the request may go on, its data provider's queue open, else the refusal.
        /// </summary>
        ResponseModel Refusal(PublisherRequestModel request)
        {
            if (request.Authentication == null || string.IsNullOrEmpty(request.Authentication.Token))
                return Status(401, "No token");
            if (!_queues.ContainsKey(request.DataProvider.Identifier))
                _queues[request.DataProvider.Identifier] = new List<MessageModel>();
            return null;
        }

        public PublisherRegisterResponseModel Register(PublisherRegisterRequestModel request)
        {
            return new PublisherRegisterResponseModel { Response = Refusal(request) ?? Status(200, "Registered") };
        }

        public PublisherPublishMessageResponseModel PublishMessage(PublisherPublishMessageRequestModel request)
        {
            ResponseModel refusal = Refusal(request);
            if (refusal == null)
                _queues[request.DataProvider.Identifier].Add(request.Message);
            return new PublisherPublishMessageResponseModel { Response = refusal ?? Status(200, "Published") };
        }

        public PublisherGetSubscriptionsResponseModel GetSubscriptions(PublisherGetSubscriptionsRequestModel request)
        {
            ResponseModel refusal = Refusal(request);
            if (refusal != null)
                return new PublisherGetSubscriptionsResponseModel { Response = refusal };
            List<MessageModel> queue = _queues[request.DataProvider.Identifier];
            MessageModel[] messages = queue.ToArray();
            queue.Clear();
            return new PublisherGetSubscriptionsResponseModel { Response = Status(200, "OK"), Messages = messages };
        }

        public PublisherGetContentResponseModel GetContent(PublisherGetContentRequestModel request)
        {
            ResponseModel refusal = Refusal(request);
            return new PublisherGetContentResponseModel
            {
                Response = refusal ?? Status(200, "OK"),
                Messages = refusal == null ? _queues[request.DataProvider.Identifier].ToArray() : null
            };
        }

        public PublisherUpdateContentResponseModel UpdateContent(PublisherUpdateContentRequestModel request)
        {
            ResponseModel refusal = Refusal(request);
            if (refusal == null)
                _queues[request.DataProvider.Identifier] = (request.Messages ?? new MessageModel[0]).ToList();
            return new PublisherUpdateContentResponseModel { Response = refusal ?? Status(200, "Updated") };
        }

        public PublisherRemoveDataProviderResponseModel RemoveDataProvider(PublisherRemoveDataProviderRequestModel request)
        {
            ResponseModel refusal = Refusal(request);
            if (refusal == null)
                _queues.Remove(request.DataProvider.Identifier);
            return new PublisherRemoveDataProviderResponseModel { Response = refusal ?? Status(200, "Removed") };
        }
    }
}
