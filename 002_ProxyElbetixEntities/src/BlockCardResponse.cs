/*
 * Reply wrapper for blocking a card; its result object holds just the result code and message.
 */
namespace ProxyElbetix.Entities
{
    public class BlockCardResponse
    {
        public RespuestaWsCCBloqueoTarjeta RespuestaWsCCBloqueoTarjeta { get; set; }
    }

    public class RespuestaWsCCBloqueoTarjeta
    {
        public string MensajeResultado { get; set; }
        public string Resultado { get; set; }
    }
}
