/*
 * Models the reply of the account-information query: a wrapper holds one result object whose
 * fields are all strings, covering account, card and beneficiary data plus the result code and
 * message. PrepareResponse rewrites the two date fields in place into current-culture short dates.
 */
using System;
using MqUtilsNET;

namespace ProxyElbetix.Entities
{
    public class AccountInfoResponse
    {
        public RespuestaWsCCConsultaInformacionCuentaEje RespuestaWsCCConsultaInformacionCuentaEje { get; set; }

    }

    public class RespuestaWsCCConsultaInformacionCuentaEje
    {
        public string NombreBeneficiario { get; set; }
        public string EstatusCuenta { get; set; }
        public string FechaPagoIntereses { get; set; }
        public string FechaNacimientoBeneficiario { get; set; }
        public string MensajeResultado { get; set; }
        public string GAT { get; set; }
        public string TasaIntereses { get; set; }
        public string EstatusTarjeta { get; set; }
        public string NumeroCuenta { get; set; }
        public string CLABE { get; set; }
        public string Resultado { get; set; }

        public void PrepareResponse()
        {
            
            if (!String.IsNullOrEmpty(FechaPagoIntereses))
            {
                // A null or empty date is skipped. Any other text is parsed with the current
                // culture and throws FormatException if unreadable; for example, a year-month-day
                // string becomes month/day/year under en-US.
                FechaPagoIntereses = Convert.ToDateTime(FechaPagoIntereses).ToShortDateString();
            }
            if (!String.IsNullOrEmpty(FechaNacimientoBeneficiario))
            {
                FechaNacimientoBeneficiario = Convert.ToDateTime(FechaNacimientoBeneficiario).ToShortDateString();
            }
        }
    }

}
