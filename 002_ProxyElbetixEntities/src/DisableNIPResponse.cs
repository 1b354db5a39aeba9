/*
 * Reply wrapper whose result object holds a result code and message, declared directly rather than
 * through CommonResponse.
 */
namespace ProxyElbetix.Entities
{
    public class DisableNIPResponse
    {
        public RespuestaWsCCDeshabilitarNIP RespuestaWsCCDeshabilitarNIP { get; set; }
    }

    public class RespuestaWsCCDeshabilitarNIP
    {
        public string MensajeResultado { get; set; }
        public string Resultado { get; set; }
    }
}
