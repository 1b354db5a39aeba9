/*
 * Holds a client's profile as plain strings: identity, birth data, phones, address parts and
 * status, plus Resultado and MensajeResultado. It builds two display strings from those parts on
 * demand. DomicilioCompleto and GetFullName read the current field values on each call, so a
 * change to any part shows up at once.
 */
using ProxyElbetix.Entities;

namespace ProxyElbetix.Entities {
    public class RespuestaWsCCInformacionCliente {
        private StateOrProvidence _stateOrProvidence;

        public RespuestaWsCCInformacionCliente() {
            _stateOrProvidence = new StateOrProvidence();
        }

        public string MensajeResultado { get; set; }
        public string MunicipioDomicilio { get; set; }
        public string CURP { get; set; }
        public string TelefonoTrabajo { get; set; }
        public string NumeroExteriorDomicilio { get; set; }
        public string RFC { get; set; }
        public string ApellidoMaterno { get; set; }
        public string TelefonoCelular { get; set; }
        public string EstadoNacimiento { get; set; }
        public string ApellidoPaterno { get; set; }
        public string NumeroInteriorDomicilio { get; set; }
        public string CalleDomicilio { get; set; }
        public string TelefonoCasa { get; set; }
        public string EstadoDomicilio { get; set; }
        public string FechaNacimiento { get; set; }
        public string Nombre { get; set; }
        public string Resultado { get; set; }
        public string ColoniaDomicilio { get; set; }
        public string CorreoEletronico { get; set; }
        public string EstatusCliente { get; set; }


        /// <summary>
        /// Values assigned here are discarded; each read rebuilds the text from the address fields
        /// through GetFullAddress.
        /// </summary>
        public string DomicilioCompleto {
            get {
                return this.GetFullAddress();
            }
            set {
            }
        }

        /// <summary>
        /// Joins street, exterior number, interior number, ColoniaDomicilio and EstadoDomicilio
        /// with fixed labels; MunicipioDomicilio is left out. Appending null adds nothing, so
        /// missing parts leave empty slots, e.g. street "X", exterior "10" and the rest null give
        /// "X, No. Ext: 10, No. Int: , , ".
        /// </summary>
        private string GetFullAddress() {
            var sb = new System.Text.StringBuilder();
            sb.Append(CalleDomicilio);
            sb.Append(", No. Ext: ");
            sb.Append(NumeroExteriorDomicilio);
            sb.Append(", No. Int: ");
            sb.Append(NumeroInteriorDomicilio);
            sb.Append(", ");
            sb.Append(ColoniaDomicilio);
            sb.Append(", ");
            sb.Append(EstadoDomicilio);
            return sb.ToString();
        }

        /// <summary>
        /// Joins Nombre, ApellidoPaterno and ApellidoMaterno with single spaces; a null part
        /// vanishes but its space stays, e.g. "A", "B", null gives "A B " with a trailing space.
        /// </summary>
        public string GetFullName() {
            var sb = new System.Text.StringBuilder();
            sb.Append(Nombre);
            sb.Append(" ");
            sb.Append(ApellidoPaterno);
            sb.Append(" ");
            sb.Append(ApellidoMaterno);
            return sb.ToString();
        }
    }
}
