/*
 * Request for reporting a lost card, with reason id, account number and card number, plus a check
 * of the first two.
 */
namespace ProxyElbetix.Entities
{
    public class ReportLostCardRequest : Entity
    {
        public string idMotivoCancelacionTarjeta { get; set; }
        public string numeroDeCuenta { get; set; }
        public string numeroDeTarjeta { get; set; }

        /// <summary>
        /// Each null or empty field adds its own message; the card number is not checked here, so
        /// an empty card number still passes.
        /// </summary>
        public ValidationResult ValidateRequest()
        {
            var validationResult = new ValidationResult();

            if (string.IsNullOrEmpty(idMotivoCancelacionTarjeta))
            {
                validationResult.WithErrors("Por favor, seleccione un Motivo de Cancelación de la lista.");
            }

            if (string.IsNullOrEmpty(numeroDeCuenta))
            {
                validationResult.WithErrors("El número de cuenta debe ser válido.");
            }

            return validationResult;
        }
    }
}
