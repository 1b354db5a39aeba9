/*
 * UnBlockCardResponse wraps one nested result object, which holds only a Resultado string and a
 * MensajeResultado string.
 */
using ProxyElbetix.Entities;


namespace ProxyElbetix.Entities
{
    public class UnBlockCardResponse
    {
        public RespuestaWsCCDesbloqueoTarjeta RespuestaWsCCDesbloqueoTarjeta { get; set; }
    }

    public class RespuestaWsCCDesbloqueoTarjeta
    {
        public string MensajeResultado { get; set; }
        public string Resultado { get; set; }
    }
}
