/*
 * Combined outcome of a sync, gathering bucket and upload messages and errors.
 */
namespace CDNSync
{
    public class SyncFilesResult : OperationResult
    {
    }
}
