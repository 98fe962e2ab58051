/*
 * Contract for running one sync request and returning its collected messages and errors.
 */
namespace CDNSync
{
    public interface ISynchronizer
    {
        SyncFilesResult SyncFiles(SyncFilesRequest syncFilesRequest);
    }
}
