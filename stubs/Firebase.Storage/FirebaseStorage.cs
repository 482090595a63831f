// Stand-in for Firebase Storage (Google's file server, not rebuilt here): a bucket and its paths;
// the bucket holds no file, so every download answers "not found".
namespace Firebase.Storage
{
    public class FirebaseStorage
    {
        private readonly string bucket;

        private FirebaseStorage(string bucket)
        {
            this.bucket = bucket;
        }

        public static FirebaseStorage GetInstance(string url)
        {
            return new FirebaseStorage(url);
        }

        public StorageReference GetReference(string path)
        {
            return new StorageReference(bucket, path);
        }
    }
}
