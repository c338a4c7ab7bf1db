// Stand-in for the Microsoft.Graph 4.x client library (see Models.cs): GraphServiceClient and the
// request builders the app calls, sending the same Graph v1.0 HTTP requests over HttpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Microsoft.Graph
{
    public interface IAuthenticationProvider
    {
        Task AuthenticateRequestAsync(HttpRequestMessage request);
    }

    public delegate Task AuthenticateRequestAsyncDelegate(HttpRequestMessage request);

    public class DelegateAuthenticationProvider : IAuthenticationProvider
    {
        readonly AuthenticateRequestAsyncDelegate authenticate;

        public DelegateAuthenticationProvider(AuthenticateRequestAsyncDelegate authenticateRequestAsyncDelegate)
        {
            authenticate = authenticateRequestAsyncDelegate;
        }

        public Task AuthenticateRequestAsync(HttpRequestMessage request) => authenticate(request);
    }

    public class GraphServiceClient
    {
        internal static readonly JsonSerializerSettings Json = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore
        };

        internal readonly HttpClient Http = new HttpClient();
        internal readonly IAuthenticationProvider AuthenticationProvider;

        public GraphServiceClient(string baseUrl, IAuthenticationProvider authenticationProvider)
        {
            BaseUrl = baseUrl.TrimEnd('/');
            AuthenticationProvider = authenticationProvider;
        }

        public string BaseUrl { get; }

        public UserRequestBuilder Me => new UserRequestBuilder(BaseUrl + "/me", this);

        /// <summary>
        /// Drives and Users only take an id in this stub, and the collections themselves cannot be
        /// requested, unlike the library's collection request builders.
        /// </summary>
        public Indexed<DriveRequestBuilder> Drives => new Indexed<DriveRequestBuilder>(id => new DriveRequestBuilder(BaseUrl + "/drives/" + Uri.EscapeDataString(id), this));

        public Indexed<UserRequestBuilder> Users => new Indexed<UserRequestBuilder>(id => new UserRequestBuilder(BaseUrl + "/users/" + Uri.EscapeDataString(id), this));

        /// <summary>Sends one request; a failure status becomes a ServiceException with Graph's error.</summary>
        internal async Task<HttpResponseMessage> SendAsync(HttpMethod method, string url, HttpContent content = null)
        {
            var request = new HttpRequestMessage(method, url) { Content = content };
            await AuthenticationProvider.AuthenticateRequestAsync(request);
            // There is no retry here on throttling (429) or unavailable (503) responses, unlike
            // the library's default retry handler, so the first failure throws.
            var response = await Http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
            if (!response.IsSuccessStatusCode)
            {
                var body = await response.Content.ReadAsStringAsync();
                Error error = null;
                try { error = JsonConvert.DeserializeObject<ErrorResponse>(body, Json)?.Error; } catch (JsonException) { }
                throw new ServiceException(error ?? new Error { Code = "generalException", Message = body }, response.StatusCode);
            }
            return response;
        }

        internal async Task<T> SendAsync<T>(HttpMethod method, string url, object body = null)
        {
            var content = body == null ? null : new StringContent(JsonConvert.SerializeObject(body, Json), Encoding.UTF8, "application/json");
            var response = await SendAsync(method, url, content);
            return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync(), Json);
        }
    }

    public class Indexed<T>
    {
        readonly Func<string, T> make;
        internal Indexed(Func<string, T> make) { this.make = make; }
        public T this[string id] => make(id);
    }

    public abstract class RequestBuilder
    {
        protected RequestBuilder(string url, GraphServiceClient client)
        {
            RequestUrl = url;
            Client = client;
        }

        public string RequestUrl { get; }
        public GraphServiceClient Client { get; }
    }

    public class UserRequestBuilder : RequestBuilder
    {
        internal UserRequestBuilder(string url, GraphServiceClient client) : base(url, client) { }

        public DriveRequestBuilder Drive => new DriveRequestBuilder(RequestUrl + "/drive", Client);

        /// <summary>
        /// Request takes no header or query options here, unlike the library's Request overloads.
        /// </summary>
        public EntityRequest<User> Request() => new EntityRequest<User>(RequestUrl, Client);
    }

    public class DriveRequestBuilder : RequestBuilder
    {
        internal DriveRequestBuilder(string url, GraphServiceClient client) : base(url, client) { }

        public DriveItemRequestBuilder Root => new DriveItemRequestBuilder(RequestUrl + "/root", Client);

        public Indexed<DriveItemRequestBuilder> Items => new Indexed<DriveItemRequestBuilder>(id => new DriveItemRequestBuilder(RequestUrl + "/items/" + Uri.EscapeDataString(id), Client));

        public CollectionRequestBuilder<IDriveSharedWithMeCollectionPage> SharedWithMe() =>
            new CollectionRequestBuilder<IDriveSharedWithMeCollectionPage>(RequestUrl + "/sharedWithMe", Client);

        public EntityRequest<Drive> Request() => new EntityRequest<Drive>(RequestUrl, Client);
    }

    public class DriveItemRequestBuilder : RequestBuilder
    {
        internal DriveItemRequestBuilder(string url, GraphServiceClient client) : base(url, client) { }

        /// <summary>Addresses an item by its path below this one: ".../root:/a/b:".</summary>
        public DriveItemRequestBuilder ItemWithPath(string path) =>
            new DriveItemRequestBuilder(RequestUrl + ":/" + string.Join("/", path.TrimStart('/').Split('/').Select(Uri.EscapeDataString)) + ":", Client);

        public CollectionRequestBuilder<IDriveItemChildrenCollectionPage> Children =>
            new CollectionRequestBuilder<IDriveItemChildrenCollectionPage>(RequestUrl + "/children", Client);

        public ContentRequestBuilder Content => new ContentRequestBuilder(RequestUrl + "/content", Client);

        public CreateUploadSessionRequestBuilder CreateUploadSession(DriveItemUploadableProperties item) =>
            new CreateUploadSessionRequestBuilder(RequestUrl + "/createUploadSession", Client, item);

        public EntityRequest<DriveItem> Request() => new EntityRequest<DriveItem>(RequestUrl, Client);
    }

    public class EntityRequest<T>
    {
        readonly GraphServiceClient client;
        string url;

        internal EntityRequest(string url, GraphServiceClient client)
        {
            this.url = url;
            this.client = client;
        }

        public EntityRequest<T> Select(string value)
        {
            url += "?$select=" + Uri.EscapeDataString(value);
            return this;
        }

        public Task<T> GetAsync() => client.SendAsync<T>(HttpMethod.Get, url);

        public async Task DeleteAsync() => (await client.SendAsync(HttpMethod.Delete, url)).Dispose();
    }

    public class CollectionRequestBuilder<TPage> : RequestBuilder where TPage : class, IList<DriveItem>
    {
        internal CollectionRequestBuilder(string url, GraphServiceClient client) : base(url, client) { }

        public CollectionRequest<TPage> Request() => new CollectionRequest<TPage>(RequestUrl, Client);
    }

    public class CollectionRequest<TPage> where TPage : class, IList<DriveItem>
    {
        readonly string url;
        readonly GraphServiceClient client;

        internal CollectionRequest(string url, GraphServiceClient client)
        {
            this.url = url;
            this.client = client;
        }

        public async Task<TPage> GetAsync()
        {
            var response = await client.SendAsync<CollectionResponse>(HttpMethod.Get, url);
            return new DriveItemPage(response, client) as TPage;
        }

        /// <summary>Creates a child item (a folder) in this collection.</summary>
        public Task<DriveItem> AddAsync(DriveItem item) => client.SendAsync<DriveItem>(HttpMethod.Post, url, item);
    }

    public class ContentRequestBuilder : RequestBuilder
    {
        internal ContentRequestBuilder(string url, GraphServiceClient client) : base(url, client) { }

        public ContentRequest Request() => new ContentRequest(RequestUrl, Client);
    }

    public class ContentRequest
    {
        readonly string url;
        readonly GraphServiceClient client;

        internal ContentRequest(string url, GraphServiceClient client)
        {
            this.url = url;
            this.client = client;
        }

        public async Task<Stream> GetAsync()
        {
            var response = await client.SendAsync(HttpMethod.Get, url);
            return await response.Content.ReadAsStreamAsync();
        }

        public async Task<T> PutAsync<T>(Stream content)
        {
            var body = new StreamContent(content);
            body.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
            var response = await client.SendAsync(HttpMethod.Put, url, body);
            return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync(), GraphServiceClient.Json);
        }
    }

    public class CreateUploadSessionRequestBuilder : RequestBuilder
    {
        readonly DriveItemUploadableProperties item;

        internal CreateUploadSessionRequestBuilder(string url, GraphServiceClient client, DriveItemUploadableProperties item) : base(url, client)
        {
            this.item = item;
        }

        public CreateUploadSessionRequest Request() => new CreateUploadSessionRequest(RequestUrl, Client, item);
    }

    public class CreateUploadSessionRequest
    {
        readonly string url;
        readonly GraphServiceClient client;
        readonly DriveItemUploadableProperties item;

        internal CreateUploadSessionRequest(string url, GraphServiceClient client, DriveItemUploadableProperties item)
        {
            this.url = url;
            this.client = client;
            this.item = item;
        }

        public Task<UploadSession> PostAsync() => client.SendAsync<UploadSession>(HttpMethod.Post, url, new Dictionary<string, object> { { "item", item } });
    }
}
