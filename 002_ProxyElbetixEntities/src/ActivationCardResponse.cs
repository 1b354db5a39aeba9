/*
 * Card-activation response: an Entity whose sole property holds the nested activation result
 * object.
 */
using ProxyElbetix.Entities;

namespace ProxyElbetix.Entities
{
    public class ActivationCardResponse : Entity
    {
        public RespuestaWsCCActivacionTarjeta RespuestaWsCCActivacionTarjeta { get; set; }
    }
}
