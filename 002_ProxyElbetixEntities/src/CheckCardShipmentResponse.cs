/*
 * Models the reply of card-shipment tracking: a wrapper holds one result object with the result
 * code and message, card number and status, who received it, the last shipment date and the
 * delivery address in parts. All fields are strings and none are converted here.
 */
namespace ProxyElbetix.Entities
{
    public class CheckCardShipmentResponse
    {
        public RespuestaWsCCConsultaTrackingEnvioTarjeta RespuestaWsCCConsultaTrackingEnvioTarjeta { get; set; }
    }

    public class RespuestaWsCCConsultaTrackingEnvioTarjeta
    {
        public string MensajeResultado { get; set; }

        public string RecibidoPor { get; set; }

        public string NumeroInteriorDomicilio { get; set; }

        public string CalleDomicilio { get; set; }

        public string EstatusTarjeta { get; set; }

        public string EstadoDomicilio { get; set; }

        public string MunicipioDomicilio { get; set; }

        public string NumeroExteriorDomicilio { get; set; }

        public string Resultado { get; set; }

        public string ColoniaDomicilio { get; set; }

        public string NumeroDeTarjeta { get; set; }

        public string FechaUltimoEnvio { get; set; }
    }
}
