/*
 * Implements the provider client against Amazon S3. Authenticate creates the S3 client that every
 * other method uses, so it must be called first; before that, BucketExists, CreateBucket and
 * Upload would dereference a null client. CreateBucket maps the project's region enum to an S3
 * region. Upload sends each file as a publicly readable object and gzips it in memory when
 * requested. S3 errors from bucket creation and from each upload are recorded in the returned
 * result instead of being thrown, so one failed file does not stop the others.
 */
namespace CDNSync.Providers.Impl
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using Amazon;
    using Amazon.S3;
    using Amazon.S3.Model;
    using CDNSync.Providers.Model;

    public class AmazonProviderClient : IProviderClient
    {
        private string AwsAccessKey;
        private string AwsSecretAccessKey;
        /// <summary>
        /// Created by Authenticate and null until then, which Dispose tolerates.
        /// </summary>
        private AmazonS3 amazonClient;

        /// <summary>
        /// Credentials are probed by fetching key "test" from a bucket named "test". Only
        /// InvalidAccessKeyId or SignatureDoesNotMatch error codes return false. Any other S3
        /// error, such as a missing bucket or access denied, still counts as authenticated, because
        /// the request got past the signature check.
        /// </summary>
        public bool Authenticate(string userName, string password)
        {
            AwsAccessKey = userName;
            AwsSecretAccessKey = password;
            amazonClient = AWSClientFactory.CreateAmazonS3Client(userName, password);
            try
            {
                amazonClient.GetObject(new GetObjectRequest().WithBucketName("test").WithKey("test"));
            }
            catch (AmazonS3Exception ex)
            {
                //credentials supplied incorrectly 
                if (ex.ErrorCode.Contains("InvalidAccessKeyId") || ex.ErrorCode.Contains("SignatureDoesNotMatch"))
                {
                    return false;
                }
            }
            return true;
        }

        public void Dispose()
        {
            if (amazonClient != null)
            {
                amazonClient.Dispose();
            }
        }

        public bool BucketExists(string bucketName)
        {
            // Lists every bucket in the account and compares names ignoring case, so "Assets"
            // matches an existing "assets".
            return amazonClient.ListBuckets().Buckets.Any(b => b.BucketName.ToLowerInvariant() == bucketName.ToLowerInvariant());
        }

        public CreateBucketResult CreateBucket(string bucketName, BucketRegion region)
        {
            // US is the starting value, so any region outside the four cases below is created in
            // US.
            var awsRegion = S3Region.US;

            switch (region)
            {
                case BucketRegion.Singapore:
                    awsRegion = S3Region.APS;
                    break;
                case BucketRegion.USEastCoast:
                    awsRegion = S3Region.US;
                    break;
                case BucketRegion.USWestCoast:
                    awsRegion = S3Region.SFO;
                    break;
                case BucketRegion.Europe:
                    awsRegion = S3Region.EU;
                    break;
            }

            // S3 errors from PutBucket become result errors; other exception types propagate to
            // the caller.
            var newBucketRequest = new PutBucketRequest().WithBucketName(bucketName).WithBucketRegion(awsRegion);
            var result = new CreateBucketResult();
            try
            {
                amazonClient.PutBucket(newBucketRequest);
                // The region is printed by its enum name, for example "assets created in Europe".
                result.AddLogMessage(bucketName + " created in " + region);
            }
            catch (AmazonS3Exception ex)
            {
                result.AddError(ex.ToString());
            }
            return result;
        }

        public UploadFilesResult Upload(IEnumerable<FileUploadRequest> filesToUpload, string bucketName)
        {
            var uploadFilesResult = new UploadFilesResult();
            // With nothing to send, the result is empty and therefore counts as successful.
            if (filesToUpload == null || filesToUpload.Count() == 0)
            {
                return uploadFilesResult;
            }
            foreach (var file in filesToUpload)
            {
                // Every object is uploaded public-read, using the request's content type and its
                // precomputed key.
                var putObjectRequest = new PutObjectRequest()
                                            .WithBucketName(bucketName)
                                            .WithCannedACL(S3CannedACL.PublicRead)
                                            .WithContentType(file.ContentType)
                                            .WithKey(file.TargetKey);

                // The whole file is read into memory and gzipped into a MemoryStream. Passing
                // leaveOpen true keeps that stream usable after the GZipStream closes and flushes.
                // Rewinding to position 0 lets the upload read it from the start.
                if (file.Compress)
                {
                    MemoryStream memoryStream;
                    using (FileStream source = new FileStream(file.SourceFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        var bytes = new byte[source.Length];
                        source.Read(bytes, 0, bytes.Length);
                        memoryStream = new MemoryStream();
                        using (GZipStream zipStream = new GZipStream(memoryStream, CompressionMode.Compress, true))
                        {
                            zipStream.Write(bytes, 0, bytes.Length);
                            zipStream.Close();
                        }
                        source.Close();
                    }
                    memoryStream.Position = 0;
                    putObjectRequest.InputStream = memoryStream;
                    // The Content-Encoding header tells clients that the body is gzip data, while
                    // the key keeps the original file name and extension.
                    putObjectRequest.AddHeaders(new NameValueCollection { { "Content-Encoding", "gzip" } });
                }
                else
                {
                    // Uncompressed files are sent straight from disk by path.
                    putObjectRequest.FilePath = file.SourceFilePath;
                }

                try
                {
                    amazonClient.PutObject(putObjectRequest);
                    // For example: "C:\site\a.css has been uploaded to assets with Key:
                    // site/a.css".
                    uploadFilesResult.AddLogMessage(string.Format("{0} has been uploaded to {1} with Key: {2}", file.SourceFilePath, bucketName, file.TargetKey));
                }
                catch (AmazonS3Exception ex)
                {
                    uploadFilesResult.AddError(ex.ToString());
                }
            }
            return uploadFilesResult;
        }
    }
}
