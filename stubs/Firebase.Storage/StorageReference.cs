// Stand-in for Firebase Storage's StorageReference: a path in the bucket; a download of it fails
// with "not found", as the bucket holds no file.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Firebase.Storage
{
    public class StorageReference
    {
        private readonly string bucket;

        private readonly string path;

        internal StorageReference(string bucket, string path)
        {
            this.bucket = bucket;
            this.path = path;
        }

        public StorageReference Child(string path)
        {
            return new StorageReference(bucket, this.path.TrimEnd('/') + "/" + path);
        }

        public Task<byte[]> GetBytesAsync(long maxDownloadSizeBytes)
        {
            return Task.FromException<byte[]>(new FileNotFoundException("Not found: " + bucket + "/" + path));
        }
    }
}
