/*
 * Request data holding a client id and an account number, plus the inherited tipoNegocio.
 */
namespace ProxyElbetix.Entities
{
    public class AccountInfoRequest: Entity
    {
        public string idCliente { get; set; }
        public string numeroCuenta { get; set; }
    }
}
