/*
 * Request data holding just a client id, plus the inherited tipoNegocio.
 */
namespace ProxyElbetix.Entities
{
    public class CustomerInfoProductsRequest : Entity
    {
        public string idCliente { get; set; }
    }
}
