/*
 * Calls Synchronizer directly, without MSBuild, against the shared moto server. It checks that
 * both the listed file and the folder's file reach moto, and that the result holds no errors and
 * includes the upload message.
 */
namespace CDNSync.Tests
{
    using System.IO;
    using System.Net;
    using CDNSync.Providers.Model;
    using Xunit;

    [Collection("moto")]
    public class SynchronizerTests
    {
        private readonly MotoServer moto;

        public SynchronizerTests(MotoServer moto)
        {
            this.moto = moto;
        }

        [Fact]
        public void SyncFilesUploadsAndReturnsItsMessages()
        {
            // A fresh temp folder keeps this test's files apart from those of other tests.
            var dir = Directory.CreateTempSubdirectory("cdnsync").FullName;
            var file = Path.Combine(dir, "a.txt");
            File.WriteAllText(file, "a");
            var folder = Directory.CreateDirectory(Path.Combine(dir, "f")).FullName;
            File.WriteAllText(Path.Combine(folder, "b.txt"), "b");

            var result = new Synchronizer().SyncFiles(new SyncFilesRequest
            {
                Provider = CDNProvider.Amazon,
                UserName = "AKIDEXAMPLE",
                Password = "secret",
                BucketName = "direct",
                Region = BucketRegion.USEastCoast,
                Files = new[] { file },
                // GZipExtensions stays null for the folder's files too.
                Folders = new[] { folder }
            });

            Assert.Empty(result.Errors);
            // The message holds the full source path, the bucket name and the key, which for a
            // listed file is its bare name.
            Assert.Contains(file + " has been uploaded to direct with Key: a.txt", result.LogMessages);
            Assert.Equal(HttpStatusCode.OK, moto.Get("direct/a.txt").StatusCode);
            // The folder's file is expected at the bucket root, with no folder name in its key.
            Assert.Equal(HttpStatusCode.OK, moto.Get("direct/b.txt").StatusCode);
        }
    }
}
