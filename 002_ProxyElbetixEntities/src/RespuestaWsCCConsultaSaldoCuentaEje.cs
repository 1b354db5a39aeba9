/*
 * Balance result whose amounts are all kept as strings, so callers must parse any figure
 * themselves; Resultado and MensajeResultado sit alongside them.
 */
namespace ProxyElbetix.Entities
{
    public class RespuestaWsCCConsultaSaldoCuentaEje
    {
        public string  SaldoBloqueado { get; set; }
        public string  SaldoDisponible { get; set; }
        public string  DepositosDelMes { get; set; }
        public string  DisponibleParaDepositos { get; set; }
        public string  Resultado { get; set; }
        public string MensajeResultado { get; set; }
    }
}
