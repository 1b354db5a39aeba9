/*
 * Reply wrapper for ordering a NIP; its result object holds a result code and message.
 */
namespace ProxyElbetix.Entities
{
    public class OrderNIPResponse
    {
        public RespuestaWsCCOrdenarNIP RespuestaWsCCOrdenarNIP { get; set; }
    }

    public class RespuestaWsCCOrdenarNIP
    {
        public string MensajeResultado { get; set; }
        public string Resultado { get; set; }
    }
}
