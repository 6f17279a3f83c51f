// Stand-in for Firebase Cloud Storage (namespace Firebase.Storage): FirebaseStorage.DefaultInstance,
// GetReferenceFromUrl and the two downloads (to a file, as a stream). A reference reads the object at
// its URL: http(s) URLs (e.g. on the game server stand-in) over HTTP, file URLs and absolute paths from
// disk. Any other URL (a bucket address, an empty one) is an object that does not exist: the task
// faults with a FirebaseException. Downloads run on a worker thread, as the SDK's do.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Firebase.Storage
{
    public sealed class DownloadState
    {
        internal DownloadState(long bytesTransferred, long totalByteCount)
        {
            BytesTransferred = bytesTransferred;
            TotalByteCount = totalByteCount;
        }

        public long BytesTransferred { get; private set; }

        public long TotalByteCount { get; private set; }
    }

    public class StorageProgress<T> : IProgress<T>
    {
        private readonly Action<T> m_handler;

        public StorageProgress(Action<T> handler)
        {
            m_handler = handler;
        }

        public void Report(T value)
        {
            m_handler(value);
        }
    }

    public sealed class FirebaseStorage
    {
        private static readonly FirebaseStorage s_defaultInstance = new FirebaseStorage();

        public static FirebaseStorage DefaultInstance
        {
            get { return s_defaultInstance; }
        }

        public StorageReference GetReferenceFromUrl(string url)
        {
            return new StorageReference(url);
        }
    }

    public sealed class StorageReference
    {
        private static readonly HttpClient s_http = new HttpClient();

        private readonly string m_url;

        internal StorageReference(string url)
        {
            m_url = url;
        }

        public Task GetFileAsync(string destinationFilePath, IProgress<DownloadState> progressHandler = null,
            CancellationToken cancelToken = default(CancellationToken))
        {
            return Task.Run(async () =>
            {
                byte[] bytes = await ReadAsync(cancelToken);
                File.WriteAllBytes(destinationFilePath, bytes);
                if (progressHandler != null)
                {
                    progressHandler.Report(new DownloadState(bytes.Length, bytes.Length));
                }
            }, cancelToken);
        }

        public Task GetStreamAsync(Action<Stream> streamProcessor)
        {
            return Task.Run(async () =>
            {
                byte[] bytes = await ReadAsync(CancellationToken.None);
                using (var stream = new MemoryStream(bytes))
                {
                    streamProcessor(stream);
                }
            });
        }

        private async Task<byte[]> ReadAsync(CancellationToken cancelToken)
        {
            Uri uri;
            if (m_url != null && Uri.TryCreate(m_url, UriKind.Absolute, out uri))
            {
                if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                {
                    using (HttpResponseMessage response = await s_http.GetAsync(uri, cancelToken))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            return await response.Content.ReadAsByteArrayAsync();
                        }
                    }
                }
                else if (uri.IsFile && File.Exists(uri.LocalPath))
                {
                    return File.ReadAllBytes(uri.LocalPath);
                }
            }
            throw new FirebaseException(-13010, "Object does not exist at location: " + m_url);
        }
    }
}
