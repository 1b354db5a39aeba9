using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace MqCenCore
{
    /// <summary>
    /// A plug-in's part of the Census import: which fields it maps and how a source record's
    /// values become the import row's columns. ImportRule.Import runs it.
    /// </summary>
    public interface IImportRecordConverter
    {
        List<MappedField> RequiredMappedFields { get; }

        bool ConvertPropertiesInLowerLevels { get; }

        bool ConvertSourceValueToDataRowColumn<T>(DataRow convertedRow, PropertyInfo property, T sourceObject);

        bool ValidateAddDataRow<T>(T sourceObject);

        void ConvertMappedDataRowColumn(DataColumn col, MappedDataRow mappedRow, MappedField mappedField, ImportRule rule);
    }
}
