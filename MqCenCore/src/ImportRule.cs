/*
 * Loads the import rule of a given name from the session's tables and runs source records through
 * a converter into the UserAccount table. Import works in two passes. It first builds an import
 * row for each source. It then lets the converter rework each mapped field and copies the result
 * into the matching account row or a new one. Changes stay in the session's DataSet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MqUtilsNET;

namespace MqCenCore
{
    /// <summary>
    /// A Census import rule (ImportRule table) with its group mappings (MappedGroup table); Import
    /// runs a plug-in's converter over source records and writes them as user accounts.
    /// </summary>
    public class ImportRule
    {
        private MqCensusSessionCore _session;

        public int ID { get; private set; }
        public string TenantID { get; private set; }
        public Organization Organization { get; private set; }
        public MappedGroups MappedGroups { get; private set; }

        public static ImportRule Load(MqCensusSessionCore session, string name)
        {
            // First throws when no row has this exact, case-sensitive name.
            var row = session.GetTable("ImportRule").Rows.Cast<DataRow>().First(r => MqCenUtils.IfNull(r["Name"]) == name);
            var rule = new ImportRule
            {
                _session = session,
                ID = Convert.ToInt32(row["ID"]),
                TenantID = MqCenUtils.IfNull(row["TenantID"]),
                MappedGroups = new MappedGroups()
            };
            string locationName = MqCenUtils.IfNull(row["LocationName"]);
            // An empty LocationName leaves Organization null.
            if (locationName != "")
            {
                rule.Organization = new Organization { LocationName = locationName };
            }
            foreach (DataRow group in session.GetTable("MappedGroup").Rows)
            {
                // Compared as text, so rule 7 takes RuleID "7" but not "07".
                if (MqCenUtils.IfNull(group["RuleID"]) == rule.ID.ToString())
                {
                    rule.MappedGroups.Add(MqCenUtils.IfNull(group["ExternalGroup"]), MqCenUtils.IfNull(group["GroupName"]));
                }
            }
            return rule;
        }

        /// <summary>
        /// Builds one import row per accepted source, lets the converter finish each mapped field,
        /// and writes the rows into the UserAccount table (matched on ExternalID, else added); a
        /// column the source left empty keeps the account's value. Returns the rows written.
        /// </summary>
        public int Import<T>(IList<T> sources, IImportRecordConverter converter)
        {
            var fields = converter.RequiredMappedFields;
            var table = new DataTable("Import");
            // One column for each distinct external name, so two Census fields mapped from the
            // same source field share a column.
            foreach (var name in fields.Select(f => f.ExternalFieldName).Distinct())
            {
                table.Columns.Add(name, typeof(string));
            }

            foreach (var source in sources)
            {
                var row = table.NewRow();
                foreach (var property in typeof(T).GetProperties())
                {
                    // The converter has the first say on each public property. Only when it
                    // returns false is the value copied, as text with null giving "", into a
                    // column named after the property.
                    if (!converter.ConvertSourceValueToDataRowColumn(row, property, source) && table.Columns.Contains(property.Name))
                    {
                        row[property.Name] = MqCenUtils.IfNull(property.GetValue(source));
                    }
                }
                // Validation comes after conversion, so a rejected source still has its row built,
                // but that row is never added.
                if (converter.ValidateAddDataRow(source))
                {
                    table.Rows.Add(row);
                }
            }

            var accounts = _session.GetTable("UserAccount");
            foreach (var field in fields)
            {
                string column = UserAccount.DtsFields.ByID(field.FieldID).Name;
                if (!accounts.Columns.Contains(column))
                {
                    accounts.Columns.Add(column, typeof(string));
                }
            }

            // First throws when no mapped field targets ExternalID, since accounts are matched on
            // it.
            string externalIdColumn = fields.First(f => f.FieldID == UserAccount.DtsFields.ExternalID.ID).ExternalFieldName;
            foreach (DataRow row in table.Rows)
            {
                var mappedRow = new MappedDataRow(row, fields);
                foreach (var field in fields)
                {
                    // Called for each mapped field in the list's order, so the converter can read
                    // and rewrite the row by Census field through mappedRow.
                    converter.ConvertMappedDataRowColumn(table.Columns[field.ExternalFieldName], mappedRow, field, this);
                }

                string externalID = MqCenUtils.IfNull(row[externalIdColumn]);
                var account = accounts.Rows.Cast<DataRow>().FirstOrDefault(r => MqCenUtils.IfNull(r[UserAccount.DtsFields.ExternalID.Name]) == externalID);
                if (account == null)
                {
                    account = accounts.NewRow();
                    accounts.Rows.Add(account);
                }
                // Only DBNull columns are skipped, so a column the source never filled keeps the
                // account's value, while "" from a null property overwrites it. Two rows with the
                // same ExternalID update the one account in turn.
                foreach (var field in fields.Where(f => row[f.ExternalFieldName] != DBNull.Value))
                {
                    account[UserAccount.DtsFields.ByID(field.FieldID).Name] = row[field.ExternalFieldName];
                }
            }

            MqEventLog.LogInformation("Imported " + table.Rows.Count + " user accounts.");
            // The count is the accepted rows, whether they updated accounts or added them.
            return table.Rows.Count;
        }
    }
}
