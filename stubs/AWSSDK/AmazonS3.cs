// Replacement for the v1 AWS SDK calls, handing on to AWSSDK.S3.
namespace Amazon.S3
{
    using System;
    using Amazon.S3.Model;

    /// <summary>
    /// The synchronous S3 calls; each throws AmazonS3Exception when the server answers with an error.
    /// </summary>
    public interface AmazonS3 : IDisposable
    {
        void GetObject(GetObjectRequest request);

        ListBucketsResponse ListBuckets();

        void PutBucket(PutBucketRequest request);

        void PutObject(PutObjectRequest request);
    }
}
