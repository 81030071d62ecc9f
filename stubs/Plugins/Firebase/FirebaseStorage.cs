// Stand-in for the Firebase Storage SDK: serves a local folder as the cloud bucket, the folder
// Firebase/bucket/ next to the running assembly or the one named by FIREBASE_STORAGE_BUCKET.
// A download URL is the object's file:// URL; a missing object fails the task.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Firebase.Storage
{
    public class FirebaseStorage
    {
        public static readonly FirebaseStorage DefaultInstance = new FirebaseStorage();

        public StorageReference RootReference
        {
            get { return new StorageReference(string.Empty); }
        }
    }

    public class StorageReference
    {
        public string Path { get; private set; }

        internal StorageReference(string path)
        {
            Path = path;
        }

        public StorageReference Child(string pathString)
        {
            return new StorageReference(Path + "/" + pathString);
        }

        public Task<Uri> GetDownloadUrlAsync()
        {
            string bucket = Environment.GetEnvironmentVariable("FIREBASE_STORAGE_BUCKET")
                ?? System.IO.Path.Combine(AppContext.BaseDirectory, "Firebase", "bucket");
            string fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(bucket, Path.TrimStart('/')));
            if (!File.Exists(fullPath))
            {
                return Task.FromException<Uri>(new FileNotFoundException("No object at " + Path + " in the bucket", fullPath));
            }
            return Task.FromResult(new Uri(fullPath));
        }
    }
}
