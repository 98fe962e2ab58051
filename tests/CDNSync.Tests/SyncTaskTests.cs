/*
 * Each test checks its outcome through moto's own HTTP interface and through what the recording
 * engine holds. xUnit makes a new instance for every test, so each test gets its own engine and
 * temp folder, and distinct bucket names keep the tests apart on the one shared server.
 */
namespace CDNSync.Tests
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Threading.Tasks;
    using CDNSync.MSBuild;
    using Microsoft.Build.Framework;
    using TaskItem = Microsoft.Build.Utilities.TaskItem;
    using Xunit;

    /// <summary>
    /// Runs SyncTask as MSBuild does: string properties, task items and a build engine.
    /// </summary>
    [Collection("moto")]
    public class SyncTaskTests
    {
        private readonly MotoServer moto;
        private readonly BuildEngine engine = new BuildEngine();
        private readonly string root = Directory.CreateTempSubdirectory("cdnsync").FullName;

        public SyncTaskTests(MotoServer moto)
        {
            this.moto = moto;
        }

        [Fact]
        public async Task FilesAreUploadedPublicReadUnderTheirKeys()
        {
            // The expected key is folder "web" from UseFolderNameInKey, then prefix, name and
            // suffix before the extension, so site.css becomes web/pre-site-v2.css.
            var task = NewTask("files", Write("web/site.css", "body{}"), Write("web/app.js", "var a;"));
            task.FileNamePrefix = "pre-";
            task.FileNameSuffix = "-v2";
            task.UseFolderNameInKey = "true";

            Assert.True(task.Execute());

            var css = moto.Get("files/web/pre-site-v2.css");
            Assert.Equal("body{}", await css.Content.ReadAsStringAsync());
            Assert.Equal("text/css", css.Content.Headers.ContentType.MediaType);
            var js = moto.Get("files/web/pre-app-v2.js");
            Assert.Equal("var a;", await js.Content.ReadAsStringAsync());
            Assert.Contains("javascript", js.Content.Headers.ContentType.MediaType);
            // The ?acl subresource returns the object's ACL, and an AllUsers grantee shows that
            // the public-read canned ACL was applied.
            Assert.Contains("AllUsers", await moto.Get("files/web/pre-app-v2.js?acl").Content.ReadAsStringAsync());
        }

        [Fact]
        public void MissingFileIsAnErrorAndFailsTheTask()
        {
            var task = NewTask("missing-file", Path.Combine(root, "nothere.txt"));

            Assert.False(task.Execute());

            // The expected error text names the exception type.
            Assert.Contains(engine.Errors, e => e.Message.Contains("FileNotFoundException"));
        }

        [Fact]
        public void FoldersAreUploadedUnderTheirPaths()
        {
            Write("site/index.html", "<p/>");
            Write("site/my page.html", "<p/>");
            Write("site/css/img/dot.png", "png");
            var site = Path.Combine(root, "site");
            var task = NewTask("folders");
            // A folder that does not exist is listed to show that it does not fail the task.
            task.Folders = Items(site, Path.Combine(root, "missing"));
            task.UseFolderNameInKey = "true";
            task.Recursive = "true";

            Assert.True(task.Execute());
            // The space in "my page.html" is expected to be gone from the key, and because S3
            // lists keys in sorted order, this order is fixed.
            Assert.Equal(new[] { "site/css/img/dot.png", "site/index.html", "site/mypage.html" }, moto.Keys("folders"));

            // Without Recursive and UseFolderNameInKey, only the top-level files are expected,
            // each keyed by its bare name.
            var topOnly = NewTask("folders-top");
            topOnly.Folders = Items(site);
            Assert.True(topOnly.Execute());
            Assert.Equal(new[] { "index.html", "mypage.html" }, moto.Keys("folders-top"));
        }

        [Fact]
        public async Task MissingBucketIsCreatedInItsRegionOnce()
        {
            var task = NewTask("regional", Write("a.txt", "a"));
            // "Singapore" is expected to become ap-southeast-1, which the ?location query returns.
            task.BucketRegion = "Singapore";

            Assert.True(task.Execute());
            Assert.Contains(engine.Messages, m => m.Message == "regional created in Singapore");
            Assert.Contains(">ap-southeast-1<", await moto.Get("regional?location").Content.ReadAsStringAsync());

            // Clearing the messages leaves only the second run's, which must show an upload but no
            // create for the bucket that now exists.
            engine.Messages.Clear();
            Assert.True(NewTask("regional", Write("a.txt", "a")).Execute());
            Assert.DoesNotContain(engine.Messages, m => m.Message.Contains("created"));
            Assert.Contains(engine.Messages, m => m.Message.Contains("has been uploaded"));
        }

        [Fact]
        public void RefusedBucketUploadsNothingAndFailsTheTask()
        {
            // S3 bucket names need at least three characters, so "ab" is refused.
            Assert.False(NewTask("ab", Write("a.txt", "a")).Execute());

            Assert.NotEmpty(engine.Errors);
            Assert.DoesNotContain(engine.Messages, m => m.Message.Contains("has been uploaded"));
        }

        [Fact]
        public async Task ListedExtensionsAreUploadedGzipped()
        {
            var task = NewTask("gzip", Write("app.js", "var a = 1;"), Write("index.html", "<p/>"));
            task.GZipExtensions = Items(".js");

            Assert.True(task.Execute());

            var js = moto.Get("gzip/app.js");
            // HttpClient's default handler does not decompress, so the Content-Encoding header
            // survives and the body is gunzipped by hand. Only ".js" is listed, so index.html must
            // arrive plain.
            Assert.Equal(new[] { "gzip" }, js.Content.Headers.ContentEncoding);
            using (var gunzip = new GZipStream(await js.Content.ReadAsStreamAsync(), CompressionMode.Decompress))
            {
                Assert.Equal("var a = 1;", new StreamReader(gunzip).ReadToEnd());
            }
            var html = moto.Get("gzip/index.html");
            Assert.Empty(html.Content.Headers.ContentEncoding);
            Assert.Equal("<p/>", await html.Content.ReadAsStringAsync());
        }

        [Fact]
        public void RejectedKeysAreBuildErrors()
        {
            // The strict server has its own port, and its internal constructor leaves
            // AWS_ENDPOINT_URL alone. So the test points the variable at it and restores it in
            // finally for the tests that follow.
            using (var strict = new MotoServer(true))
            {
                Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL", strict.Url);
                try
                {
                    Assert.False(NewTask("rejected", Write("a.txt", "a")).Execute());
                }
                finally
                {
                    Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL", moto.Url);
                }
            }

            Assert.Contains(engine.Errors, e => e.Message.Contains("Access Key Id you provided does not exist"));
        }

        [Fact]
        public void MessagesAndErrorsReachTheBuildLogAndConsole()
        {
            var console = new StringWriter();
            var stdout = Console.Out;
            // Console output is captured to check that log lines are written there too, and
            // restoring it in finally keeps a failed run from leaving the writer in place.
            Console.SetOut(console);
            try
            {
                NewTask("logged", Write("a.txt", "a")).Execute();
                NewTask("ab", Write("a.txt", "a")).Execute();
            }
            finally
            {
                Console.SetOut(stdout);
            }

            // Exactly one upload message comes from the "logged" run, and the single error comes
            // from the refused "ab" bucket.
            var uploaded = Assert.Single(engine.Messages, m => m.Message.Contains("has been uploaded"));
            Assert.Equal(MessageImportance.Normal, uploaded.Importance);
            Assert.Contains(uploaded.Message, console.ToString());
            Assert.Contains(Assert.Single(engine.Errors).Message, console.ToString());
        }

        private string Write(string path, string text)
        {
            var fullPath = Path.Combine(root, path);
            // Parent folders are created first so that nested paths work, and the full path is
            // returned for use as an item spec.
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            File.WriteAllText(fullPath, text);
            return fullPath;
        }

        private SyncTask NewTask(string bucketName, params string[] files)
        {
            // The default moto server accepts any credentials, and the region given here is a
            // default that tests may override.
            return new SyncTask
            {
                BuildEngine = engine,
                Provider = "Amazon",
                ProviderUserName = "AKIDEXAMPLE",
                ProviderPassword = "secret",
                BucketName = bucketName,
                BucketRegion = "USEastCoast",
                Files = Items(files)
            };
        }

        private static ITaskItem[] Items(params string[] itemSpecs)
        {
            return itemSpecs.Select(i => (ITaskItem)new TaskItem(i)).ToArray();
        }
    }
}
