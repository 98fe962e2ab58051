/*
 * Maps a CDNProvider value to its client implementation. Amazon yields an AmazonProviderClient,
 * and any other value yields null.
 */
namespace CDNSync.Providers
{
    using CDNSync.Providers.Impl;

    public class ProviderClientFactory : IProviderClientFactory
    {
        public IProviderClient Create(CDNProvider provider)
        {
            IProviderClient providerClient = null;

            switch (provider)
            {
                case CDNProvider.Amazon:
                    providerClient = new AmazonProviderClient();
                    break;
            }

            return providerClient;
        }
    }
}
