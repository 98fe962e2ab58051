/*
 * Describes one file to upload. The constructor resolves the file's full path and computes its
 * target key from the file name, an optional prefix and suffix and, when requested, its folder
 * path.
 */
namespace CDNSync.Providers.Model
{
    using System;
    using System.IO;
    using System.IO.Compression;

    public class FileUploadRequest
    {
        private bool compress;
        private string fileNamePrefix;
        private string fileNameSuffix;
        private string parentKey;
        private string sourceFilePath;
        private bool useFolderNameInKey;

        /// <summary>
        /// Throws FileNotFoundException when the path does not resolve to an existing file, which
        /// aborts the batch that is building these requests.
        /// </summary>
        public FileUploadRequest(string sourceFilePath, bool useFolderNameInKey, string parentKey, string fileNameSuffix, string fileNamePrefix, bool compress)
        {
            this.sourceFilePath = sourceFilePath;
            this.useFolderNameInKey = useFolderNameInKey;
            this.parentKey = parentKey;
            this.fileNameSuffix = fileNameSuffix;
            this.fileNamePrefix = fileNamePrefix;
            this.compress = compress;
            var filename = Path.GetFullPath(sourceFilePath);
            if (!File.Exists(filename))
            {
                throw new FileNotFoundException();
            }
            var file = new FileInfo(filename);
            var targetKey = file.Name;
            if (!string.IsNullOrEmpty(fileNamePrefix))
            {
                targetKey = fileNamePrefix + targetKey;
            }
            if (!string.IsNullOrEmpty(fileNameSuffix))
            {
                // The suffix goes before the extension. With prefix "v2-" and suffix ".min",
                // "app.js" first becomes "v2-app.js"; its length 9 minus 3 for ".js" keeps
                // "v2-app", giving "v2-app.min.js".
                targetKey = targetKey.Substring(0, targetKey.Length - file.Extension.Length) + fileNameSuffix + file.Extension;
            }

            // The file's own directory name is appended to parentKey. An empty parentKey gives
            // just that name, so "site" plus "img" gives "site\img", and "" plus "img" gives
            // "img".
            var folder = parentKey != null ? Path.Combine(parentKey, file.Directory.Name) : file.Directory.Name;

            if (string.IsNullOrEmpty(TargetKey))
            {
                TargetKey = !useFolderNameInKey ? targetKey : Path.Combine(folder, targetKey);
            }
            // Backslashes from Path.Combine become forward slashes, and all spaces are removed, so
            // "My Docs\a b.txt" becomes "MyDocs/ab.txt".
            TargetKey = TargetKey.Replace("\\", "/").Replace(" ", string.Empty);
            SourceFilePath = filename;
        }

        public string SourceFilePath { get; set; }

        public string TargetKey { get; set; }

        public string ContentType { get; set; }

        /// <summary>
        /// Set by the caller according to whether the path ends with one of the gzip extensions.
        /// </summary>
        public bool Compress
        {
            get { return compress; }
        }

    }
}
