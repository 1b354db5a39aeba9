/*
 * RepositionCardResponse wraps a single nested result object that holds only Resultado and
 * MensajeResultado strings.
 */
using ProxyElbetix.Entities;


namespace ProxyElbetix.Entities
{
    public class RepositionCardResponse
    {
        public RespuestaWsCCReposicionTarjeta RespuestaWsCCReposicionTarjeta { get; set; }
    }

    public class RespuestaWsCCReposicionTarjeta
    {
        public string MensajeResultado { get; set; }
        public string Resultado { get; set; }
    }
}
