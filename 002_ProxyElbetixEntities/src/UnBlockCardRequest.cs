/*
 * Request data with a client id, a card number and a block/unblock reason id, plus tipoNegocio.
 */
namespace ProxyElbetix.Entities
{
    public class UnBlockCardRequest : Entity
    {
        public string idCliente { get; set; }
        public string numeroDeTarjeta { get; set; }
        public string idMotivoBloqueoDesbloqueoTarjeta { get; set; }
    }
}
