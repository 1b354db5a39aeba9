/*
 * Request data holding an account number, plus the inherited tipoNegocio.
 */
namespace ProxyElbetix.Entities
{
    public class RepositioningCardRequest : Entity
    {
        public string numeroDeCuenta { get; set; }
    }
}
