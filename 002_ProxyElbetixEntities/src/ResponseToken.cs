/*
 * Token reply: an integer status, the token string and an error text.
 */
namespace ProxyElbetix.Entities
{
    public class ResponseToken
    {
        public int status { get; set; }
        public string token { get; set; }
        public string error { get; set; }
    }
}
