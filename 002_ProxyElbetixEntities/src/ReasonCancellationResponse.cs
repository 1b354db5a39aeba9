/*
 * Models the reply listing card cancellation reasons: a wrapper holds the result code, message and
 * a holder whose list pairs each reason text with its id.
 */
using System.Collections.Generic;

namespace ProxyElbetix.Entities
{
    public class ReasonCancellationResponse
    {
        public RespuestaWsCCMotivoCancelacionTarjeta RespuestaWsCCMotivoCancelacionTarjeta { get; set; }
    }

    public class MotivoCanCollection
    {
        public string MotivoCancelacionTarjeta { get; set; }
        /// <summary>
        /// Typed as object, so the id can hold a number or a string alike.
        /// </summary>
        public object IdMotivoCancelacionTarjeta { get; set; }
    }

    public class MotivosCancelacionTarjeta
    {
        public List<MotivoCanCollection> MotivoCanCollection { get; set; }
    }

    public class RespuestaWsCCMotivoCancelacionTarjeta
    {
        public string MensajeResultado { get; set; }
        public MotivosCancelacionTarjeta MotivosCancelacionTarjeta { get; set; }
        public string Resultado { get; set; }
    }
}
