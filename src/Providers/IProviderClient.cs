/*
 * Abstraction over a storage provider used by Synchronizer, which calls Authenticate first and
 * then checks or creates the bucket and uploads files; disposing releases the underlying client.
 */
namespace CDNSync.Providers
{
    using System;
    using System.Collections.Generic;
    using CDNSync.Providers.Model;

    public interface IProviderClient : IDisposable 
    {
        bool Authenticate(string userName, string password);

        bool BucketExists(string bucketName);

        UploadFilesResult Upload(IEnumerable<FileUploadRequest> filesToUpload, string bucketName);

        CreateBucketResult CreateBucket(string bucketName, BucketRegion region);
    }
}
