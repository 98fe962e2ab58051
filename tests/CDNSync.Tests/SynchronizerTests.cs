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
            var file = Path.Combine(Directory.CreateTempSubdirectory("cdnsync").FullName, "a.txt");
            File.WriteAllText(file, "a");

            var result = new Synchronizer().SyncFiles(new SyncFilesRequest
            {
                Provider = CDNProvider.Amazon,
                UserName = "AKIDEXAMPLE",
                Password = "secret",
                BucketName = "direct",
                Region = BucketRegion.USEastCoast,
                Files = new[] { file }
            });

            Assert.Empty(result.Errors);
            Assert.Contains(file + " has been uploaded to direct with Key: a.txt", result.LogMessages);
            Assert.Equal(HttpStatusCode.OK, moto.Get("direct/a.txt").StatusCode);
        }
    }
}
