// Replacement for the v1 AWS SDK calls, handing on to AWSSDK.S3.
namespace Amazon.S3.Model
{
    /// <summary>
    /// The regions a bucket can be created in, by their AWS names.
    /// </summary>
    public sealed class S3Region
    {
        public static readonly S3Region US = new S3Region("us-east-1");

        public static readonly S3Region EU = new S3Region("eu-west-1");

        public static readonly S3Region SFO = new S3Region("us-west-1");

        public static readonly S3Region APS = new S3Region("ap-southeast-1");

        internal readonly string Name;

        private S3Region(string name)
        {
            Name = name;
        }
    }
}
