namespace MqCenCore
{
    /// <summary>
    /// Maps one external field of an import rule's source onto the Census field FieldID.
    /// </summary>
    public class MappedField
    {
        private readonly MqCensusSessionCore _session;
        private readonly int _ruleID;

        public MappedField(MqCensusSessionCore session, int ruleID)
        {
            _session = session;
            _ruleID = ruleID;
        }

        public string ExternalFieldName { get; set; }
        public int FieldID { get; set; }
        public bool CreateChoiceValIfMissing { get; set; }
    }
}
