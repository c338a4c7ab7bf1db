// Stand-in for the Microsoft.Graph 4.x client library: the real 4.54.0 package restores, but its
// Microsoft.Graph.Core 2.x dependency is not served here (only 3.x/4.x, with another API), so it
// cannot be built against. These are the Graph v1.0 resources the app reads, as plain JSON objects.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Microsoft.Graph
{
    public class Entity
    {
        public string Id { get; set; }

        [JsonProperty("@odata.type")]
        public string ODataType { get; set; }

        [JsonExtensionData]
        public IDictionary<string, object> AdditionalData { get; set; }
    }

    public class Identity
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }
    }

    public class IdentitySet
    {
        /// <summary>
        /// Only the user is read here, unlike the library's IdentitySet, which also has application
        /// and device identities.
        /// </summary>
        public Identity User { get; set; }
    }

    public class ItemReference
    {
        public string Id { get; set; }
        public string DriveId { get; set; }
    }

    /// <summary>
    /// Empty in this stub, unlike the library's Folder with ChildCount, so a folder shows only as a
    /// non-null property.
    /// </summary>
    public class Folder
    {
    }

    public class RemoteItem : Entity
    {
        public string Name { get; set; }
        public Folder Folder { get; set; }
        public IdentitySet CreatedBy { get; set; }
        public IdentitySet LastModifiedBy { get; set; }
        public ItemReference ParentReference { get; set; }
    }

    public class DriveItem : Entity
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTimeOffset? CreatedDateTime { get; set; }
        public Folder Folder { get; set; }
        public IdentitySet CreatedBy { get; set; }
        public IdentitySet LastModifiedBy { get; set; }
        public ItemReference ParentReference { get; set; }
        public RemoteItem RemoteItem { get; set; }
    }

    public class Drive : Entity
    {
    }

    public class User : Entity
    {
        public string DisplayName { get; set; }
        public string UserPrincipalName { get; set; }
    }

    public class DriveItemUploadableProperties
    {
        [JsonProperty("@odata.type", NullValueHandling = NullValueHandling.Ignore)]
        public string ODataType { get; set; }

        [JsonExtensionData]
        public IDictionary<string, object> AdditionalData { get; set; }
    }

    public class UploadSession
    {
        public string UploadUrl { get; set; }
    }

    public class Error
    {
        /// <summary>
        /// Only code and message are kept here, unlike the library's Error, which also carries an
        /// inner error and details.
        /// </summary>
        public string Code { get; set; }
        public string Message { get; set; }
    }

    public class ServiceException : Exception
    {
        public ServiceException(Error error, System.Net.HttpStatusCode statusCode)
            : base($"Code: {error?.Code}{Environment.NewLine}Message: {error?.Message}")
        {
            Error = error;
            StatusCode = statusCode;
        }

        public Error Error { get; }
        public System.Net.HttpStatusCode StatusCode { get; }
    }

    /// <summary>One page of a collection; NextPageRequest is null on the last page.</summary>
    public interface IDriveItemChildrenCollectionPage : IList<DriveItem>
    {
        CollectionRequest<IDriveItemChildrenCollectionPage> NextPageRequest { get; }
    }

    public interface IDriveSharedWithMeCollectionPage : IList<DriveItem>
    {
        CollectionRequest<IDriveSharedWithMeCollectionPage> NextPageRequest { get; }
    }

    class DriveItemPage : List<DriveItem>, IDriveItemChildrenCollectionPage, IDriveSharedWithMeCollectionPage
    {
        readonly string nextLink;
        readonly GraphServiceClient client;

        public DriveItemPage(CollectionResponse response, GraphServiceClient client) : base(response?.Value ?? new List<DriveItem>())
        {
            nextLink = response?.NextLink;
            this.client = client;
        }

        CollectionRequest<IDriveItemChildrenCollectionPage> IDriveItemChildrenCollectionPage.NextPageRequest => Next<IDriveItemChildrenCollectionPage>();

        CollectionRequest<IDriveSharedWithMeCollectionPage> IDriveSharedWithMeCollectionPage.NextPageRequest => Next<IDriveSharedWithMeCollectionPage>();

        CollectionRequest<TPage> Next<TPage>() where TPage : class, IList<DriveItem> =>
            nextLink == null ? null : new CollectionRequest<TPage>(nextLink, client);
    }

    class CollectionResponse
    {
        public List<DriveItem> Value { get; set; }

        [JsonProperty("@odata.nextLink")]
        public string NextLink { get; set; }
    }

    class ErrorResponse
    {
        public Error Error { get; set; }
    }
}
