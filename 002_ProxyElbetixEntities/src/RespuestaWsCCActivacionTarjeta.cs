/*
 * Adds no members of its own; everything comes from CommonResponse.
 */
namespace ProxyElbetix.Entities
{
    public class RespuestaWsCCActivacionTarjeta : CommonResponse
    {
    }
}
