/*
 * Answer-validation response: the wrapper holds one nested result whose Valida, Resultado and
 * MensajeResultado are all strings, left for callers to interpret.
 */
namespace ProxyElbetix.Entities
{
    public class ValidateAnswerResponse
    {
        public RespuestaWsCCValidaRespuestaPreguntaSecreta RespuestaWsCCValidaRespuestaPreguntaSecreta { get; set; }
    }

    public class RespuestaWsCCValidaRespuestaPreguntaSecreta
    {
        public string MensajeResultado { get; set; }
        public string Valida { get; set; }
        public string Resultado { get; set; }
    }
}
