/*
 * Wraps a single nested balance-query result object as this response's only property.
 */
namespace ProxyElbetix.Entities
{
    public class AccountBalanceResponse
    {
        public RespuestaWsCCConsultaSaldoCuentaEje RespuestaWsCCConsultaSaldoCuentaEje { get; set; }
    }
}
