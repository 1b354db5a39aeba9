/*
 * Builds a cancellation request by copying card number, reason id and tipoNegocio from either of
 * two source request types. The caller then checks it with ValidateRequest, which looks at each
 * required field separately.
 */
using ProxyElbetix.Entities;

namespace ProxyElbetix.Entities
{
    public class CancellationCardRequest : Entity
    {
        /// <summary>
        /// Copies the values as they are without checking them; data must not be null, or a
        /// NullReferenceException is thrown.
        /// </summary>
        public CancellationCardRequest(CancellRepositionCardRequest data) 
        {
            numeroDeTarjeta = data.numeroDeTarjeta;
            idMotivoCancelacionTarjeta = data.idMotivoCancelacionTarjeta;
            tipoNegocio = data.tipoNegocio;

        }

        public CancellationCardRequest(ReportLostCardRequest data)
        {
            numeroDeTarjeta = data.numeroDeTarjeta;
            idMotivoCancelacionTarjeta = data.idMotivoCancelacionTarjeta;
            tipoNegocio = data.tipoNegocio;
        }
        public string numeroDeTarjeta { get; set; }

        public string idMotivoCancelacionTarjeta { get; set; }


        /// <summary>
        /// Both checks always run, so a request with neither card number nor reason gets two
        /// WithErrors calls; null and "" are treated alike, and tipoNegocio is not checked.
        /// </summary>
        public ValidationResult ValidateRequest()
        {
            var result = new ValidationResult();
            if ( string.IsNullOrEmpty(numeroDeTarjeta ))
            {
                result.WithErrors("El número de tarjeta no puede ser vacío");
            }

            if ( string.IsNullOrEmpty(idMotivoCancelacionTarjeta))
            {
                result.WithErrors("El motivo no puede ser vacío");
            }

            return result;
        }
    }
}
