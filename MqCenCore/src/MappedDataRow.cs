using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MqCenCore
{
    public class VNDataRow
    {
        public VNDataRow(DataRow dataRow)
        {
            DataRow = dataRow;
        }

        public DataRow DataRow { get; private set; }
    }

    /// <summary>
    /// An import row read and written by Census field, through the column of the mapped field that
    /// has the field's ID.
    /// </summary>
    public class MappedDataRow
    {
        private readonly List<MappedField> _mappedFields;

        public MappedDataRow(DataRow dataRow, List<MappedField> mappedFields)
        {
            VNDataRow = new VNDataRow(dataRow);
            _mappedFields = mappedFields;
        }

        public VNDataRow VNDataRow { get; private set; }

        /// <summary>
        /// "" when the field is not mapped or its column is empty.
        /// </summary>
        public string Get(DtsField field)
        {
            var mapped = _mappedFields.FirstOrDefault(f => f.FieldID == field.ID);
            return mapped == null ? "" : MqCenUtils.IfNull(VNDataRow.DataRow[mapped.ExternalFieldName]);
        }

        public void Set(DtsField field, string value)
        {
            var mapped = _mappedFields.FirstOrDefault(f => f.FieldID == field.ID);
            if (mapped != null)
            {
                VNDataRow.DataRow[mapped.ExternalFieldName] = value;
            }
        }
    }
}
