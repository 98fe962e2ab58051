/*
 * Enumerates the CDN providers a sync can target; Amazon is the only member.
 */
namespace CDNSync
{
    public enum CDNProvider
    {
        Amazon = 0
    }
}
