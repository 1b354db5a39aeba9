/*
 * Request with no fields of its own; it carries just the inherited tipoNegocio.
 */
namespace ProxyElbetix.Entities
{
    public class ReasonCancellationRequest : Entity
    {
    }
}
