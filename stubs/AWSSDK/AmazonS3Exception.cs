// Replacement for the v1 AWS SDK calls, handing on to AWSSDK.S3.
namespace Amazon.S3
{
    using System;

    /// <summary>
    /// An error answered by the S3 server, with the server's error code.
    /// </summary>
    public class AmazonS3Exception : Exception
    {
        public AmazonS3Exception(string message, string errorCode, Exception innerException)
            : base(message, innerException)
        {
            ErrorCode = errorCode;
        }

        public string ErrorCode { get; private set; }
    }
}
