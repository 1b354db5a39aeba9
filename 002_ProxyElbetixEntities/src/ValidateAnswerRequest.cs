/*
 * Request data holding a prospect id, client id, question id and answer text, all strings, plus
 * tipoNegocio.
 */
namespace ProxyElbetix.Entities
{
    public class ValidateAnswerRequest : Entity
    {
        public string idProspecto { get; set; }
        public string idCliente { get; set; }
        public string idPregunta { get; set; }
        public string respuesta { get; set; }
    }
}
