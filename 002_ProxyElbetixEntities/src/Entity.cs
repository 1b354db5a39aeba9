/*
 * Base for request types: adds the shared tipoNegocio field and a ToString returning the
 * instance's JSON.
 */
using Newtonsoft.Json;

namespace ProxyElbetix.Entities
{
    public abstract class Entity
    {
        public string tipoNegocio { get; set; }
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
