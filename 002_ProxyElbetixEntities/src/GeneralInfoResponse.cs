/*
 * Reply wrapper holding a RespuestaWsCCInformacionCliente result object.
 */
namespace ProxyElbetix.Entities
{
    public class GeneralInfoResponse
    {
        public RespuestaWsCCInformacionCliente RespuestaWsCCInformacionCliente { get; set; }
    }
}
