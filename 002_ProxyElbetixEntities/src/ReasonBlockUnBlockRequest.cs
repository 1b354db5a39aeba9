/*
 * Request data holding one reason-type value, tipoMotivo, plus tipoNegocio.
 */
namespace ProxyElbetix.Entities
{
    public class ReasonBlockUnBlockRequest : Entity
    {
        public string tipoMotivo { get; set; }
    }
}
