// Replacement for the v1 AWS SDK calls, handing on to AWSSDK.S3.
extern alias aws;

namespace Amazon.S3.Model
{
    public class PutBucketRequest
    {
        internal readonly aws::Amazon.S3.Model.PutBucketRequest Request = new aws::Amazon.S3.Model.PutBucketRequest();

        public PutBucketRequest WithBucketName(string bucketName)
        {
            Request.BucketName = bucketName;
            return this;
        }

        public PutBucketRequest WithBucketRegion(S3Region region)
        {
            Request.BucketRegionName = region.Name;
            return this;
        }
    }
}
