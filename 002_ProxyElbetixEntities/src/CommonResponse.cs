/*
 * Abstract base giving a reply its result code and result message.
 */
namespace ProxyElbetix.Entities
{
    public abstract class CommonResponse
    {
        public string MensajeResultado { get; set; }
        public string Resultado { get; set; }
    }
}
