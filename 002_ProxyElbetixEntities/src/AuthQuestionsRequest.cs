/*
 * Request data holding one authentication phase value as a string, plus tipoNegocio.
 */
namespace ProxyElbetix.Entities
{
    public class AuthQuestionsRequest: Entity
    {
        public string faseAutenticacion { get; set; }
    }
}
