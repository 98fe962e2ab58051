/*
 * Outcome of a bucket creation, carrying its log messages and errors.
 */
namespace CDNSync.Providers.Model
{
    public class CreateBucketResult : OperationResult
    {
    }
}
