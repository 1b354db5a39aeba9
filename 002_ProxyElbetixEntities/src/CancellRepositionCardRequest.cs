/*
 * Request for canceling or replacing a card, with card number, cancellation reason id and account
 * number, plus a check that reports each missing field at once.
 */
namespace ProxyElbetix.Entities
{
    public class CancellRepositionCardRequest : Entity
    {
        public string numeroDeTarjeta { get; set; }
        public string idMotivoCancelacionTarjeta { get; set; }
        public string numeroDeCuenta { get; set; }

        /// <summary>
        /// Each null or empty field adds its own message, so a request missing all three gives IsOk
        /// false with three messages; whitespace-only values pass.
        /// </summary>
        public ValidationResult ValidateRequest()
        {
            var validationResult = new ValidationResult();

            if (string.IsNullOrEmpty(numeroDeTarjeta))
            {
                validationResult.WithErrors("El número de tarjeta no puede estar vacío");
            }

            if (string.IsNullOrEmpty(idMotivoCancelacionTarjeta))
            {
                validationResult.WithErrors("El Motivo no puede estar vacío");
            }

            if (string.IsNullOrEmpty(numeroDeCuenta))
            {
                validationResult.WithErrors("El número de cuenta no puede estar vacío");
            }

            return validationResult;
        }
    }
}
