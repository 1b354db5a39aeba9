/*
 * Request Entity carrying only the account number string for a balance query.
 */
using ProxyElbetix.Entities;

namespace ProxyElbetix.Entities
{
    public class BalanceProductiveAccountRequest : Entity
    {
        public string numeroCuenta { get; set; }
    }

  
}
