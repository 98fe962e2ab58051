// Replacement for the v1 AWS SDK calls, handing on to AWSSDK.S3.
extern alias aws;

namespace Amazon.S3
{
    using System.Threading.Tasks;
    using Amazon.S3.Model;

    /// <summary>
    /// Waits on AWSSDK.S3's client in us-east-1; its endpoint comes from the setting AWS_ENDPOINT_URL
    /// when that is set.
    /// </summary>
    internal class AmazonS3Client : AmazonS3
    {
        private readonly aws::Amazon.S3.AmazonS3Client client;

        public AmazonS3Client(string awsAccessKey, string awsSecretAccessKey)
        {
            client = new aws::Amazon.S3.AmazonS3Client(awsAccessKey, awsSecretAccessKey, Amazon.RegionEndpoint.USEast1);
        }

        public void GetObject(GetObjectRequest request)
        {
            Wait(client.GetObjectAsync(request.Request)).Dispose();
        }

        public ListBucketsResponse ListBuckets()
        {
            return new ListBucketsResponse(Wait(client.ListBucketsAsync()));
        }

        public void PutBucket(PutBucketRequest request)
        {
            Wait(client.PutBucketAsync(request.Request));
        }

        public void PutObject(PutObjectRequest request)
        {
            Wait(client.PutObjectAsync(request.Request));
        }

        public void Dispose()
        {
            client.Dispose();
        }

        private static T Wait<T>(Task<T> call)
        {
            try
            {
                return call.GetAwaiter().GetResult();
            }
            catch (aws::Amazon.S3.AmazonS3Exception ex)
            {
                throw new AmazonS3Exception(ex.Message, ex.ErrorCode, ex);
            }
        }
    }
}
