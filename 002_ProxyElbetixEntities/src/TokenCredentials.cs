/*
 * User name and password pair, as SessionResources builds from app settings.
 */
namespace ProxyElbetix.Entities
{
    public class TokenCredentials
    {
        public string user { get; set; }
        public string password { get; set; }
    }
}
