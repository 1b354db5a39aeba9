/*
 * Models the reply listing authentication questions: a wrapper holds the result object, which
 * carries the result code and message and a Preguntas holder whose list pairs each question text
 * with its integer id.
 */
using System.Collections.Generic;

namespace ProxyElbetix.Entities
{
    public class AuthQuestionsResponse
    {
        public RespuestaWsCCObtenerPreguntasAutenticacion RespuestaWsCCObtenerPreguntasAutenticacion { get; set; }

    }

    public class PreguntasCollection
    {
        public string Pregunta { get; set; }
        public int IdPregunta { get; set; }
    }

    public class Preguntas
    {
        public List<PreguntasCollection> PreguntasCollection { get; set; }
    }

    public class RespuestaWsCCObtenerPreguntasAutenticacion
    {
        public Preguntas Preguntas { get; set; }
        public string MensajeResultado { get; set; }
        public string Resultado { get; set; }
    }
}
