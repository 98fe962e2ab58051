/*
 * Runs file synchronization as an MSBuild task. String and item properties set in the project are
 * converted into a SyncFilesRequest, which is passed to a Synchronizer. The returned messages and
 * errors go both to the MSBuild log and to the console. The task fails when the result has any
 * error or when the sync throws.
 */
namespace CDNSync.MSBuild
{
    using System;
    using System.Linq;
    using CDNSync.Providers.Model;
    using Microsoft.Build.Utilities;
    using Microsoft.Build.Framework;

    public class SyncTask : Task
    {
        /// <summary>
        /// Parsed forms of the string properties, filled by BuildSyncFilesRequest just before the
        /// request is assembled.
        /// </summary>
        private BucketRegion bucketRegion;
        private CDNProvider cdnProvider;
        private bool recursive;
        private bool useFolderNameInKey;

        /// <summary>
        /// The item arrays start empty rather than null, so the Select calls in
        /// BuildSyncFilesRequest still work when the project omits them.
        /// </summary>
        public SyncTask()
        {
            Files = new ITaskItem[0];
            Folders = new ITaskItem[0];
            GZipExtensions = new ITaskItem[0];
        }

        public string Provider { get; set; }

        public string ProviderUserName { get; set; }

        public string ProviderPassword { get; set; }

        public string BucketName { get; set; }

        public string BucketRegion { get; set; }

        public ITaskItem[] Files { get; set; }

        public ITaskItem[] Folders { get; set; }

        public ITaskItem[] GZipExtensions { get; set; }

        /// <summary>
        /// Treated as true only when the text equals "true" ignoring case; empty, absent or any
        /// other text means false.
        /// </summary>
        public string UseFolderNameInKey { get; set; }

        public string Recursive { get; set; }

        public string FileNamePrefix { get; set; }

        public string FileNameSuffix { get; set; }

        public override bool Execute()
        {
            // The request is built before the try block, so an exception from parsing Provider or
            // BucketRegion is not caught and logged here.
            SyncFilesRequest syncFilesRequest = BuildSyncFilesRequest();
            var synchronizer = new Synchronizer();
            // An exception thrown by SyncFiles is logged and fails the task.
            SyncFilesResult result = new SyncFilesResult();
            try
            {
                result = synchronizer.SyncFiles(syncFilesRequest);

                foreach (var message in result.LogMessages)
                {
                    LogMessage(message);
                }

                foreach (var error in result.Errors)
                {
                    LogError(error);
                }
            }
            catch (Exception ex)
            {
                LogError(ex.ToString());
                return false;
            }
            // Errors logged above also make this false, because WasSuccessful is true only when
            // the Errors list is empty.
            return result.WasSuccessful;
        }

        private SyncFilesRequest BuildSyncFilesRequest()
        {
            // Enum.Parse matches member names case-sensitively, so "Europe" works but "europe"
            // throws; numeric text such as "3" is also accepted.
            bucketRegion = (BucketRegion)Enum.Parse(typeof(BucketRegion), BucketRegion);
            cdnProvider = (CDNProvider)Enum.Parse(typeof(CDNProvider), Provider);

            // For example, "TRUE" becomes "true" and gives true, while "yes" or null gives false.
            useFolderNameInKey = !string.IsNullOrEmpty(UseFolderNameInKey) ? UseFolderNameInKey.ToLowerInvariant() == "true" : false;
            recursive = !string.IsNullOrEmpty(Recursive) ? Recursive.ToLowerInvariant() == "true" : false;

            var syncFilesRequest = new SyncFilesRequest
                                 { BucketName = BucketName,
                                   Files = Files.Select(f => f.ItemSpec).ToArray(),
                                   Password = ProviderPassword,
                                   UserName = ProviderUserName,
                                   Region = bucketRegion,
                                   Provider = cdnProvider,
                                   UseFolderNameInKey = useFolderNameInKey, 
                                   Recursive = recursive,
                                   Folders = Folders.Select(f => f.ItemSpec).ToArray(),
                                   FileNamePrefix = FileNamePrefix,
                                   FileNameSuffix = FileNameSuffix,
                                   GZipExtensions = GZipExtensions.Select(g => g.ItemSpec).ToArray()
                                 };
            return syncFilesRequest;
        }

        /// <summary>
        /// Each message is written at normal importance to the MSBuild logger and also to standard
        /// output.
        /// </summary>
        private void LogMessage(string message)
        {
            Log.LogMessage(MessageImportance.Normal, message);
            Console.WriteLine(message);
        }

        /// <summary>
        /// Errors go to the MSBuild error log, which marks the build as failed, and are also echoed
        /// to standard output.
        /// </summary>
        private void LogError(string error)
        {
            Log.LogError(error);
            Console.WriteLine(error);
        }

    }
}
