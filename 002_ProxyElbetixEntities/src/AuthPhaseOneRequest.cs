/*
 * Carries the card, name, birth date and cURP data for the first authentication step. Only the
 * birth date is checked, and only for its format.
 */
using System;
using System.Text.RegularExpressions;

namespace ProxyElbetix.Entities
{
    public class AuthPhaseOneRequest : Entity
    {
        public string numeroDeTarjeta { get; set; }
        public string nombre { get; set; }
        public string apellidoPaterno { get; set; }
        public string apellidoMaterno { get; set; }
        public string fechaNacimiento { get; set; }
        public string cURP { get; set; }


        public ValidationResult ValidateRequest()
        {
            var validationResult = new ValidationResult();

            // Day 1–31 and month 1–12, each with an optional leading zero, separated by '-',
            // space, '/' or '.', then a year from 1900 to 2099; a null or empty birth date skips
            // the check.
            const string regex = @"^(0?[1-9]|[12][0-9]|3[01])[- /.](0?[1-9]|1[012])[- /.](19|20)\d\d$";

            Regex _validaFecha = new Regex(regex);
            if (!String.IsNullOrEmpty(fechaNacimiento) && !_validaFecha.IsMatch(fechaNacimiento))
            {
                validationResult.WithErrors("El formato de fecha no es valido.El formato correcto es DD/MM/YYYY");
            }

            return validationResult;

        }



    }
}
