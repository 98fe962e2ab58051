namespace CDNSync.Tests
{
    using System.IO;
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
            Assert.Contains("AllUsers", await moto.Get("files/web/pre-app-v2.js?acl").Content.ReadAsStringAsync());
        }

        [Fact]
        public void MissingFileIsAnErrorAndFailsTheTask()
        {
            var task = NewTask("missing-file", Path.Combine(root, "nothere.txt"));

            Assert.False(task.Execute());

            Assert.Contains(engine.Errors, e => e.Message.Contains("FileNotFoundException"));
        }

        private string Write(string path, string text)
        {
            var fullPath = Path.Combine(root, path);
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            File.WriteAllText(fullPath, text);
            return fullPath;
        }

        private SyncTask NewTask(string bucketName, params string[] files)
        {
            return new SyncTask
            {
                BuildEngine = engine,
                Provider = "Amazon",
                ProviderUserName = "AKIDEXAMPLE",
                ProviderPassword = "secret",
                BucketName = bucketName,
                BucketRegion = "USEastCoast",
                Files = files.Select(f => (ITaskItem)new TaskItem(f)).ToArray()
            };
        }
    }
}
