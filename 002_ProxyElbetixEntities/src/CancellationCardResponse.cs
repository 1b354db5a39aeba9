/*
 * Reply wrapper for card cancellation; its result type takes both fields from CommonResponse.
 */
namespace ProxyElbetix.Entities
{
    public class CancellationCardResponse
    {
        public RespuestaWsCCCancelacionTarjeta RespuestaWsCCCancelacionTarjeta { get; set; }
    }

    public class RespuestaWsCCCancelacionTarjeta : CommonResponse
    {
    }
}
