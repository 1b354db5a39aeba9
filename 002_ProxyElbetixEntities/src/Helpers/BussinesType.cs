/*
 * Exposes one fixed business-type code as a read-only static property.
 */
using ProxyElbetix.Entities;

namespace ProxyElbetix.Entities.Helpers
{
    public static class BussinesType
    {
        public static string L1BRE
        {
            get { return "CCL1BRE"; }
        }
    }
}
