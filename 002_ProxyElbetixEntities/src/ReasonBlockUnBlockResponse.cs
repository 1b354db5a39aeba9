/*
 * Models the reply listing card block and unblock reasons: the result nests a holder whose list
 * pairs each reason text with its id. Like TransactionsResponse, the wrapper derives from Entity,
 * so it also has tipoNegocio and a JSON ToString.
 */
using System.Collections.Generic;

namespace ProxyElbetix.Entities
{
    public class ReasonBlockUnBlockResponse : Entity
    {
        public RespuestaWsCCMotivoBloqueoDesbloqueoTarjeta RespuestaWsCCMotivoBloqueoDesbloqueoTarjeta { get; set; }
    }

    public class MotivoCollection
    {
        /// <summary>
        /// Typed as object, so the id can hold a number or a string alike.
        /// </summary>
        public object IdMotivoBloqueoDesbloqueoTarjeta { get; set; }
        public string MotivoBloqueoDesbloqueoTarjeta { get; set; }
    }

    public class MotivosBloqueoDesbloqueoTarjeta
    {
        public List<MotivoCollection> MotivoCollection { get; set; }
    }

    public class RespuestaWsCCMotivoBloqueoDesbloqueoTarjeta
    {
        public string MensajeResultado { get; set; }
        public MotivosBloqueoDesbloqueoTarjeta MotivosBloqueoDesbloqueoTarjeta { get; set; }
        public string Resultado { get; set; }
    }
}
