/*
 * Request data with a client id and a card number, plus the inherited tipoNegocio.
 */
namespace ProxyElbetix.Entities
{
    public class OrderNIPRequest : Entity
    {
        public string idCliente { get; set; }
        public string numeroDeTarjeta { get; set; }
    }
}
