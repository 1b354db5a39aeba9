/*
 * Request data holding just a client id, plus the inherited tipoNegocio.
 */
namespace ProxyElbetix.Entities
{
    public class GetGeneralCustomerInfoRequest : Entity
    {
        public string idCliente { get; set; }
    }
}
