// Replacement for the v1 AWS SDK calls, handing on to AWSSDK.S3.
namespace Amazon.S3.Model
{
    public class S3Bucket
    {
        public string BucketName { get; set; }
    }
}
