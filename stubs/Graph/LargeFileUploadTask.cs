// Stand-in for the Microsoft.Graph 4.x client library (see Models.cs): uploads a stream to an
// upload session in slices, as ranged PUTs to the session's upload URL (no bearer token, as Graph
// upload URLs carry their own authorisation).
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Microsoft.Graph
{
    public class UploadResult<T>
    {
        public T ItemResponse { get; set; }
        public Uri Location { get; set; }
        public bool UploadSucceeded => ItemResponse != null || Location != null;
    }

    public class LargeFileUploadTask<T>
    {
        static readonly HttpClient http = new HttpClient();
        readonly UploadSession session;
        readonly Stream stream;
        readonly int maxSliceSize;

        public LargeFileUploadTask(UploadSession uploadSession, Stream uploadStream, int maxSliceSize = 5 * 1024 * 1024)
        {
            // The stream is not checked here for reading and seeking, unlike the library, which
            // throws ArgumentException for such a stream; here Length or Seek fails later, during
            // the upload.
            if (maxSliceSize % (320 * 1024) != 0)
            {
                throw new ArgumentException("Max slice size must be a multiple of 320 KiB", nameof(maxSliceSize));
            }
            session = uploadSession;
            stream = uploadStream;
            this.maxSliceSize = maxSliceSize;
        }

        /// <summary>Sends every slice in order, retrying a failed slice up to maxTries times.</summary>
        public async Task<UploadResult<T>> UploadAsync(IProgress<long> progress = null, int maxTries = 3)
        {
            long total = stream.Length;
            long start = 0;
            var buffer = new byte[maxSliceSize];
            while (start < total)
            {
                // Slices always follow one another from the start here, unlike the library, which
                // resumes from the next expected ranges the server returns.
                int length = (int)Math.Min(maxSliceSize, total - start);
                stream.Seek(start, SeekOrigin.Begin);
                int read = 0;
                while (read < length)
                {
                    read += await stream.ReadAsync(buffer, read, length - read);
                }

                HttpResponseMessage response = null;
                for (int attempt = 1; ; attempt++)
                {
                    var request = new HttpRequestMessage(HttpMethod.Put, session.UploadUrl)
                    {
                        Content = new ByteArrayContent(buffer, 0, length)
                    };
                    request.Content.Headers.ContentRange = new System.Net.Http.Headers.ContentRangeHeaderValue(start, start + length - 1, total);
                    try
                    {
                        response = await http.SendAsync(request);
                        if (response.IsSuccessStatusCode) break;
                    }
                    catch (HttpRequestException) when (attempt < maxTries) { continue; }
                    if (attempt >= maxTries)
                    {
                        throw new ServiceException(new Error { Code = "generalException", Message = "Upload of a slice failed." }, response?.StatusCode ?? 0);
                    }
                }

                start += length;
                progress?.Report(start);
                if (response.StatusCode == System.Net.HttpStatusCode.Created || response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var item = JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync(), GraphServiceClient.Json);
                    return new UploadResult<T> { ItemResponse = item, Location = response.Headers.Location };
                }
            }
            return new UploadResult<T>();
        }
    }
}
