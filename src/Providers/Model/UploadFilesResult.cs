/*
 * Outcome of an upload batch; the Amazon client adds one log message or one error per file.
 */
namespace CDNSync.Providers.Model
{
    public class UploadFilesResult : OperationResult
    {
    }
}
