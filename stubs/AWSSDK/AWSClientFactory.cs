// Replacement for the v1 AWS SDK calls, handing on to AWSSDK.S3.
namespace Amazon
{
    using Amazon.S3;

    /// <summary>
    /// Makes the S3 client for a pair of keys.
    /// </summary>
    public static class AWSClientFactory
    {
        public static AmazonS3 CreateAmazonS3Client(string awsAccessKey, string awsSecretAccessKey)
        {
            return new AmazonS3Client(awsAccessKey, awsSecretAccessKey);
        }
    }
}
