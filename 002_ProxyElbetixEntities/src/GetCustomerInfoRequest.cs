/*
 * Request data with a prospect id and a client id, plus the inherited tipoNegocio.
 */
namespace ProxyElbetix.Entities
{
    public class GetCustomerInfoRequest : Entity
    {
        public string idProspecto { get; set; }
        public string idCliente { get; set; }
    }
}
