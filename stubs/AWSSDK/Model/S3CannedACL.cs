// Replacement for the v1 AWS SDK calls, handing on to AWSSDK.S3.
extern alias aws;

namespace Amazon.S3.Model
{
    public sealed class S3CannedACL
    {
        public static readonly S3CannedACL PublicRead = new S3CannedACL(aws::Amazon.S3.S3CannedACL.PublicRead);

        internal readonly aws::Amazon.S3.S3CannedACL Value;

        private S3CannedACL(aws::Amazon.S3.S3CannedACL value)
        {
            Value = value;
        }
    }
}
