/*
 * Two session states; Stored is the first member, value 0, and so the default.
 */
namespace ProxyElbetix.Entities.Helpers
{
    public enum SessionStatus
    {
        Stored, Expired
    }
}
