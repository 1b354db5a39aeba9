/*
 * Request for querying an account's transactions, carrying client, account, debit card, three
 * filter codes, an amount range and a date range as strings. Callers validate first and prepare
 * second: ValidateRequest checks presence, numeric amounts and their bounds, collecting messages
 * in a ValidationResult, and PrepareRequest then rewrites the fields, mapping the three codes to
 * letters, reformatting both dates and blanking the account number when a debit card is given.
 * Validating after preparation would report a missing account for card queries, since preparation
 * empties numeroCuenta.
 */
using System;
using MqUtilsNET;

namespace ProxyElbetix.Entities
{
    public class TransacctionsRequest : Entity
    {
        /// <summary>
        /// Result of the last ValidateRequest call; being private, it is left out of the JSON that
        /// ToString produces under Newtonsoft.Json defaults.
        /// </summary>
        ValidationResult _validationResult;
        public string idCliente { get; set; }
        public string numeroCuenta { get; set; }
        public string numeroTarjetaDebito { get; set; }
        public string tipoMovimiento { get; set; }
        public string estatusTransaccion { get; set; }
        public string transaccion { get; set; }
        public string montoMinimo { get; set; }
        public string montoMaximo { get; set; }
        public string fechaMinima { get; set; }
        public string fechaMaxima { get; set; }

        /// <summary>
        /// The mappings touch just the values "1", "2" and "3", so letters already mapped are left
        /// as they are.
        /// </summary>
        public void PrepareRequest()
        {
            MapEstatusTransaccion();
            MapTipoMovimiento();
            MapTransaccion();
            // Convert.ToDateTime parses with the current culture, returns DateTime.MinValue for
            // null and throws FormatException for empty or unreadable text; a day-first DD/MM/YYYY
            // input becomes YYYY/MM/DD, each slash being the culture's date separator.
            var fechaMax = Convert.ToDateTime(fechaMaxima);
            var fechaMin = Convert.ToDateTime(fechaMinima);
            fechaMaxima = fechaMax.ToString("yyyy/MM/dd");
            fechaMinima = fechaMin.ToString("yyyy/MM/dd");

            // With a debit card number present, the account number is blanked, leaving the card as
            // the identifier; with no card, the account number is kept.
            if (!string.IsNullOrEmpty(numeroTarjetaDebito))
            {
                numeroCuenta = string.Empty;
            }

            MqEventLog.LogInformation("Max: " + fechaMaxima + "  Min" + fechaMinima);

        }

        /// <summary>
        /// Checks each field on its own and adds one message per failure, so one call can report
        /// several problems; bad amounts add messages instead of throwing.
        /// </summary>
        public ValidationResult ValidateRequest()
        {
            _validationResult = new ValidationResult();
            // A missing, empty or non-numeric amount gives an error message instead of throwing; a
            // missing minimum counts as zero, as Convert.ToDouble reads it.
            double minimo = 0, maximo;
            // The non-short-circuit & parses montoMaximo even when the minimum fails, and a failed
            // TryParse leaves zero. Example: "abc" and "500" give montosNumericos false, minimo 0
            // and maximo 500, so just the numeric message is added.
            bool montosNumericos = (montoMinimo == null || double.TryParse(montoMinimo, out minimo)) & double.TryParse(montoMaximo, out maximo);
            MqEventLog.LogInformation("Validate Monto Maximo: " + (maximo > 9999999999999.99).ToString());
            if (string.IsNullOrEmpty(idCliente))
            {
                _validationResult.WithErrors("No se recibió el número de cliente");
            }
            if (string.IsNullOrEmpty(numeroCuenta))
            {
                _validationResult.WithErrors("No se recibió el número de cuenta");
            }
            if (!montosNumericos)
            {
                _validationResult.WithErrors("Favor de revisar los montos, estos deben ser numéricos");
            }
            // Each end over 9999999999999.99 adds the same message, so two oversized amounts give
            // that message twice.
            if (minimo > 9999999999999.99)
            {
                _validationResult.WithErrors("Favor de revisar los montos, estos no pueden ser mayores a 9999999999999.99");
            }
            if (maximo > 9999999999999.99)
            {
                _validationResult.WithErrors("Favor de revisar los montos, estos no pueden ser mayores a 9999999999999.99");
            }
            if (minimo < 0)
            {
                _validationResult.WithErrors("Favor de revisar los montos, estos no pueden ser menores a cero");
            }
            if (maximo < 0)
            {
                _validationResult.WithErrors("Favor de revisar los montos, estos no pueden ser menores a cero");
            }
            if (string.IsNullOrEmpty(tipoMovimiento))
            {
                _validationResult.WithErrors("Por favor selecciona el tipo de Movimiento");
            }
            if (string.IsNullOrEmpty(estatusTransaccion))
            {
                _validationResult.WithErrors("Por favor selecciona el Estatus de la transacción");
            }
            if (string.IsNullOrEmpty(transaccion))
            {
                _validationResult.WithErrors("Por favor selecciona el tipo de transacción");
            }
            // Dates are checked for presence only; their format is first parsed in PrepareRequest.
            if (string.IsNullOrEmpty(fechaMinima))
            {
                _validationResult.WithErrors("Por favor selecciona un rango de fechas Válido");
            }
            if (string.IsNullOrEmpty(fechaMaxima))
            {
                _validationResult.WithErrors("Por favor selecciona un rango de fechas Válido");
            }
            return _validationResult;
        }

        /// <summary>
        /// Movement type: "1" becomes "T", "2" becomes "C", "3" becomes "A"; any other value, null
        /// included, is unchanged.
        /// </summary>
        private void MapTipoMovimiento()
        {
            switch (this.tipoMovimiento)
            {
                case "1":
                    this.tipoMovimiento = "T";
                    break;
                case "2":
                    this.tipoMovimiento = "C";
                    break;
                case "3":
                    this.tipoMovimiento = "A";
                    break;

            }
        }

        /// <summary>
        /// Same scheme for transaction status, except that "3" becomes "P".
        /// </summary>
        private void MapEstatusTransaccion()
        {
            switch (this.estatusTransaccion)
            {
                case "1":
                    this.estatusTransaccion = "T";
                    break;
                case "2":
                    this.estatusTransaccion = "C";
                    break;
                case "3":
                    this.estatusTransaccion = "P";
                    break;

            }
        }

        /// <summary>
        /// Transaction kind: "2" becomes "N" and "3" becomes "I".
        /// </summary>
        private void MapTransaccion()
        {
            switch (this.transaccion)
            {
                case "1":
                    this.transaccion = "T";
                    break;
                case "2":
                    this.transaccion = "N";
                    break;
                case "3":
                    this.transaccion = "I";
                    break;

            }
        }
    }
}
