// Replacement for the v1 AWS SDK calls, handing on to AWSSDK.S3.
extern alias aws;

namespace Amazon.S3.Model
{
    using System.Collections.Generic;
    using System.Linq;

    public class ListBucketsResponse
    {
        internal ListBucketsResponse(aws::Amazon.S3.Model.ListBucketsResponse response)
        {
            Buckets = response.Buckets.Select(b => new S3Bucket { BucketName = b.BucketName }).ToList();
        }

        public List<S3Bucket> Buckets { get; private set; }
    }
}
