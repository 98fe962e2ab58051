/*
 * Lists the regions a bucket can be created in; each provider client maps these to its own region
 * values.
 */
namespace CDNSync.Providers.Model
{
    public enum BucketRegion
    {
        Singapore,

        USEastCoast,

        USWestCoast,

        Europe
    }
}
