/*
 * Reply wrapper for the first authentication step; its result object carries client and prospect
 * ids with the result code and message, all as strings.
 */
namespace ProxyElbetix.Entities
{
    public class AuthPhaseOne
    {
        public RespuestaWsCCAutenticacionFaseUno RespuestaWsCCAutenticacionFaseUno { get; set; }
    }

    public class RespuestaWsCCAutenticacionFaseUno
    {
        public string IdCliente { get; set; }
        public string IdProspecto { get; set; }
        public string MensajeResultado { get; set; }
        public string Resultado { get; set; }

    }
}
