// Replacement for the v1 AWS SDK calls, handing on to AWSSDK.S3.
extern alias aws;

namespace Amazon.S3.Model
{
    using System.Collections.Specialized;
    using System.IO;

    public class PutObjectRequest
    {
        // Sent unchunked, so that the object's Content-Encoding is only what the caller set.
        internal readonly aws::Amazon.S3.Model.PutObjectRequest Request = new aws::Amazon.S3.Model.PutObjectRequest { UseChunkEncoding = false };

        public Stream InputStream
        {
            get { return Request.InputStream; }
            set { Request.InputStream = value; }
        }

        public string FilePath
        {
            get { return Request.FilePath; }
            set { Request.FilePath = value; }
        }

        public PutObjectRequest WithBucketName(string bucketName)
        {
            Request.BucketName = bucketName;
            return this;
        }

        public PutObjectRequest WithCannedACL(S3CannedACL acl)
        {
            Request.CannedACL = acl.Value;
            return this;
        }

        public PutObjectRequest WithContentType(string contentType)
        {
            Request.ContentType = contentType;
            return this;
        }

        public PutObjectRequest WithKey(string key)
        {
            Request.Key = key;
            return this;
        }

        public void AddHeaders(NameValueCollection headers)
        {
            foreach (string name in headers)
            {
                Request.Headers[name] = headers[name];
            }
        }
    }
}
