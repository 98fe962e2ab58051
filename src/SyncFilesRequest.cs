/*
 * Carries everything one sync needs: provider credentials, the target bucket and region, the files
 * and folders to upload, and options for key naming, folder recursion and gzip compression by file
 * ending.
 */
namespace CDNSync
{
    using CDNSync.Providers.Model;

    public class SyncFilesRequest
    {
        public CDNProvider Provider { get; set; }

        public string BucketName { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public BucketRegion Region { get; set; }

        public string[] Files { get; set; }

        public bool UseFolderNameInKey { get; set; }

        public string[] Folders { get; set; }

        public bool Recursive { get; set; }

        public string FileNamePrefix { get; set; }

        public string FileNameSuffix { get; set; }

        /// <summary>
        /// Each entry is compared case-sensitively with EndsWith against file paths, so ".css"
        /// selects "site/a.css".
        /// </summary>
        public string[] GZipExtensions { get; set; }


    }
}
