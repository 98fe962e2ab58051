// Replacement for the v1 AWS SDK calls, handing on to AWSSDK.S3.
extern alias aws;

namespace Amazon.S3.Model
{
    public class GetObjectRequest
    {
        internal readonly aws::Amazon.S3.Model.GetObjectRequest Request = new aws::Amazon.S3.Model.GetObjectRequest();

        public GetObjectRequest WithBucketName(string bucketName)
        {
            Request.BucketName = bucketName;
            return this;
        }

        public GetObjectRequest WithKey(string key)
        {
            Request.Key = key;
            return this;
        }
    }
}
