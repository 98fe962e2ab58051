/*
 * Creates the provider client that matches a CDNProvider value.
 */
namespace CDNSync.Providers
{
    public interface IProviderClientFactory
    {
        IProviderClient Create(CDNProvider provider);
    }
}
