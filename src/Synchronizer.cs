/*
 * Runs a sync from start to finish. It gets a provider client from the factory, authenticates,
 * makes sure the bucket exists, builds upload requests from the listed files and the contents of
 * the listed folders, and uploads them in one batch. The client is kept in a field so
 * CreateBucketIfNotExists can use it after SyncFiles sets it. Errors from each stage are copied
 * into one SyncFilesResult, and a bucket failure returns before any upload.
 */
namespace CDNSync
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using CDNSync.Providers;
    using CDNSync.Providers.Model;

    public class Synchronizer : ISynchronizer
    {
        private readonly IProviderClientFactory providerClientFactory;
        /// <summary>
        /// Assigned on each SyncFiles call and then read by CreateBucketIfNotExists.
        /// </summary>
        private IProviderClient providerClient;
        
        public Synchronizer(IProviderClientFactory providerClientFactory)
        {
            this.providerClientFactory = providerClientFactory;
        }

        /// <summary>
        /// Default wiring used by the MSBuild task.
        /// </summary>
        public Synchronizer()
            : this(new ProviderClientFactory())
        {
        }

        public SyncFilesResult SyncFiles(SyncFilesRequest syncFilesRequest)
        {
            var result = new SyncFilesResult();
            providerClient = providerClientFactory.Create(syncFilesRequest.Provider);
            // A failed authentication only records an error. Execution continues to the bucket
            // check, so the result is unsuccessful even if every later step succeeds.
            var accountAuthenticated = providerClient.Authenticate(syncFilesRequest.UserName, syncFilesRequest.Password);

            if (!accountAuthenticated)
            {
                result.AddError("Invalid credentials supplied");
            }

            var createBucketResult = CreateBucketIfNotExists(syncFilesRequest.BucketName, syncFilesRequest.Region);
            if (!createBucketResult.WasSuccessful)
            {
                result.AddErrors(createBucketResult.Errors);
                return result;
            }

            result.AddLogMessages(createBucketResult.LogMessages);

            // Select and Union are deferred, so FileUploadRequest constructors and their
            // missing-file check run only when Upload enumerates the sequence. Union compares
            // requests by reference, because FileUploadRequest defines no equality, so a file
            // listed twice is uploaded twice.
            IEnumerable<FileUploadRequest> filesToUpload = new List<FileUploadRequest>();
            if (syncFilesRequest.Files != null && syncFilesRequest.Files.Count() > 0)
            {
                // Each file is compressed when its path ends with any GZipExtensions entry.
                // Explicit files get an empty parent key, so with UseFolderNameInKey their key is
                // just directory/name.
                filesToUpload = filesToUpload.Union(syncFilesRequest.Files.Select(f =>
                    new FileUploadRequest(f, syncFilesRequest.UseFolderNameInKey, string.Empty, syncFilesRequest.FileNameSuffix,
                    syncFilesRequest.FileNamePrefix, syncFilesRequest.GZipExtensions != null ? syncFilesRequest.GZipExtensions.Any(f.EndsWith) : false)
                    ));
            }

            if (syncFilesRequest.Folders != null && syncFilesRequest.Folders.Count() > 0)
            {
                // Folders that do not exist are skipped without an error.
                var directories =
                    syncFilesRequest.Folders.Select(directory => new DirectoryInfo(Path.GetFullPath(directory))).
                        Where(dirInfo => dirInfo.Exists);

                foreach (var directoryInfo in directories)
                {
                    var filesToUploadFromDir = GetFilesFromDirectory(directoryInfo, syncFilesRequest.UseFolderNameInKey,
                                              syncFilesRequest.Recursive, string.Empty, syncFilesRequest.FileNameSuffix, syncFilesRequest.FileNamePrefix, syncFilesRequest.GZipExtensions);
                    filesToUpload = filesToUpload.Union(filesToUploadFromDir);
                }
            }

            var uploadFilesResult = providerClient.Upload(filesToUpload, syncFilesRequest.BucketName);

            result.AddLogMessages(uploadFilesResult.LogMessages);
            if (!uploadFilesResult.WasSuccessful)
            {
                result.AddErrors(uploadFilesResult.Errors);
            }
            return result;
        }

        /// <summary>
        /// Files directly in dirInfo come first. When recursive, each subdirectory is descended
        /// with parentFolder extended by dirInfo's own name. For root "site" containing "css/a.css"
        /// and "x.html", with folder names in keys on, the keys are "site/x.html" and
        /// "site/css/a.css".
        /// </summary>
        private IEnumerable<FileUploadRequest> GetFilesFromDirectory(DirectoryInfo dirInfo, bool useFolderNameInKey, bool recursive, string parentFolder, string fileNameSuffix, string fileNamePrefix, IEnumerable<string> gZipExtensions)
        {
            var filesInDir = dirInfo.GetFiles().Select(f => new FileUploadRequest(f.FullName, useFolderNameInKey, parentFolder, fileNameSuffix, fileNamePrefix, gZipExtensions != null ? gZipExtensions.Any(f.FullName.EndsWith) : false));
            if (!recursive)
            {
                return filesInDir;
            }
            foreach (var currentDir in dirInfo.GetDirectories())
            {
                if (currentDir.Parent != null)
                {
                    var filesToUpload = GetFilesFromDirectory(currentDir, useFolderNameInKey, true, Path.Combine(parentFolder, currentDir.Parent.Name), fileNameSuffix, fileNamePrefix, gZipExtensions);
                    filesInDir = filesInDir.Union (filesToUpload);
                }
            }
            return filesInDir;
        }

        private CreateBucketResult CreateBucketIfNotExists(string bucketName, BucketRegion region)
        {
            // Creates the bucket only when no bucket of that name exists. An existing bucket
            // yields an empty, successful result that carries no log message.
            var bucketExists = providerClient.BucketExists(bucketName);

            if (!bucketExists)
            {
                return providerClient.CreateBucket(bucketName, region);
            }
            return new CreateBucketResult();
        }
    }
}
