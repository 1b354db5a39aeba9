/*
 * Turns Google Directory user objects into user-account import rows and computes each user's group
 * list during row conversion. ConvertSourceValueToDataRowColumn flattens nested User properties
 * into columns named after UserAccount fields. RequiredMappedFields then maps those columns, plus
 * direct User properties such as PrimaryEmail and OrgUnitPath, onto account fields. When the
 * Organizational_Unit field is converted, the Groups field is rebuilt from the OU path and, when
 * the rule needs it, from a Directory API membership query. That query is scoped to the tenant's
 * main domain, which is looked up once and cached on the instance.
 */
using Google.Apis.Admin.Directory.directory_v1;
using MqCenCore;
using MqUtilsNET;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace RecordImporter
{
    /// <summary>
    /// Works for one import rule: the session and rule are fixed at construction, and every
    /// MappedField it builds carries that rule's ID.
    /// </summary>
    public class GoogleUserDataConverter : IImportRecordConverter
    {
        private MqCensusSessionCore _session;
        private ImportRule _importRule;
        /// <summary>
        /// Filled on the first read of RequiredMappedFields and reused for the life of the
        /// converter.
        /// </summary>
        private List<MappedField> _requiredMappedFields;
        /// <summary>
        /// Directory API client used by both the group-membership query and the domain lookup; it
        /// is only called when a record needs external groups resolved.
        /// </summary>
        private DirectoryService _directorySvc;
        /// <summary>
        /// Main domain of the tenant, set by GetMainDomain and reused for every later group query;
        /// it stays null until a lookup finds a domain, so a failed lookup is retried on the next
        /// call.
        /// </summary>
        private string _mainDomain;

        /// <summary>
        /// These strings are compared with the PropertyInfo name passed to
        /// ConvertSourceValueToDataRowColumn, so each must match the Google User property name
        /// exactly, case included.
        /// </summary>
        private const string PROP_NAME = "Name";
        private const string PROP_ADDRESSES = "Addresses";
        private const string PROP_EXT_IDS = "ExternalIds";
        private const string PROP_PHONES = "Phones";
        private const string PROP_LOCATIONS = "Locations";
        private const string PROP_ORGANIZATIONS = "Organizations";


        public GoogleUserDataConverter(MqCensusSessionCore session, ImportRule rule, DirectoryService directorySvc)
        {
            this._session = session;
            this._importRule = rule;
            this._directorySvc = directorySvc;
        }

        /// <summary>
        /// Only the Organizational_Unit field is converted here; every other field passes through
        /// unchanged apart from the two log lines. Any exception is logged and swallowed, so the
        /// caller never sees it from this method.
        /// </summary>
        public void ConvertMappedDataRowColumn(DataColumn col, MappedDataRow mappedRow, MappedField mappedField, ImportRule rule)
        {
            try
            {
                if (col != null && mappedRow != null && mappedField != null)
                {
                    // Logging before and after puts the raw and converted value of the same
                    // external column side by side in the log.
                    MqEventLog.LogInformation($"Before convert,[{mappedField.ExternalFieldName}] value:{MqCenUtils.IfNull(mappedRow.VNDataRow.DataRow[mappedField.ExternalFieldName])}");

                    //Groups are defined as list in Organizational Unit field.
                    if (mappedField.FieldID == UserAccount.DtsFields.Organizational_Unit.ID)
                    {
                        this.ConvertRecordField_Groups(col, mappedRow, mappedField, rule);
                    }

                    MqEventLog.LogInformation($"After convert,[{mappedField.ExternalFieldName}] value:{MqCenUtils.IfNull(mappedRow.VNDataRow.DataRow[mappedField.ExternalFieldName])}");
                }
            }
            catch (Exception excp)
            {
                MqEventLog.LogError(excp);
            }
        }

        /// <summary>
        /// Builds the Groups field from the OU value already on the record. col is only checked for
        /// null and mappedField is not read.
        /// </summary>
        private void ConvertRecordField_Groups(DataColumn col, MappedDataRow record, MappedField mappedField, ImportRule rule)
        {
            try
            {
                if (col != null && record != null)
                {
                    string ou = record.Get(UserAccount.DtsFields.Organizational_Unit);
                    // An empty OU skips the whole step, leaving Groups as it was.
                    if (ou != "")
                    {
                        string groups = "";
                        // The Directory API is queried only when the rule maps some external group
                        // that is not an OU; if all mapped groups are OUs, the OU path alone gives
                        // the result and no network call is made.
                        if (!rule.MappedGroups.AllExternalGroupsAreOUs())
                        {
                            // The ExternalID value is sent as the userKey of the groups query; it
                            // comes from the Google "Id" column mapped in
                            // LoadRequiredMappedFields.
                            string extId = record.Get(UserAccount.DtsFields.ExternalID);
                            // GetUserGroups returns null when the response has no groups, and
                            // MappedGroups receives that null as it is. When the lookup throws,
                            // Groups keeps the value it already had.
                            groups = rule.MappedGroups.GetGroupsListFromExtGroups(GetUserGroups(extId));
                        }

                        // The OU-derived groups are joined by plain string concatenation, so any
                        // separator between the two parts must come from the strings MappedGroups
                        // returns.
                        groups += rule.MappedGroups.GetGroupsListFromOU(ou);

                        MqEventLog.LogInformation("Will add this user to the groups [" + groups + "] ");
                        record.Set(UserAccount.DtsFields.Groups, groups);
                    }
                }
            }
            catch (Exception excp)
            {
                MqEventLog.LogError(excp);
            }
        }

        /// <summary>
        /// Builds the mapping list on first access; later reads return the same list instance, so
        /// changes a caller makes to it persist.
        /// </summary>
        public List<MappedField> RequiredMappedFields
        {
            get
            {
                if (this._requiredMappedFields == null)
                {
                    this._requiredMappedFields = LoadRequiredMappedFields();
                }

                return this._requiredMappedFields;
            }
        }

        /// <summary>
        /// Always false for this converter.
        /// </summary>
        public bool ConvertPropertiesInLowerLevels
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the fixed mapping from source columns to UserAccount fields. Columns written by
        /// ConvertSourceValueToDataRowColumn are named with the UserAccount field's own Name, so
        /// those mappings use that Name as the external name; the rest name Google User properties
        /// directly, such as Id, PrimaryEmail and OrgUnitPath.
        /// </summary>
        private List<MappedField> LoadRequiredMappedFields()
        {
            List<MappedField> requiredCols = new List<MappedField>();

            MappedField field = new MappedField(_session, _importRule.ID);
            field.ExternalFieldName = "Id";
            field.FieldID = UserAccount.DtsFields.ExternalID.ID;
            requiredCols.Add(field);

            field = new MappedField(_session, _importRule.ID);
            field.ExternalFieldName = UserAccount.DtsFields.First_Name.Name;
            field.FieldID = UserAccount.DtsFields.First_Name.ID;
            requiredCols.Add(field);

            field = new MappedField(_session, _importRule.ID);
            field.ExternalFieldName = UserAccount.DtsFields.Last_Name.Name;
            field.FieldID = UserAccount.DtsFields.Last_Name.ID;
            requiredCols.Add(field);

            field = new MappedField(_session, _importRule.ID);
            field.ExternalFieldName = UserAccount.DtsFields.Country.Name;
            field.FieldID = UserAccount.DtsFields.Country.ID;
            // CreateChoiceValIfMissing is set only on Country, StateProv, Department, JobTitle and
            // Organizational_Unit; the other mappings keep the MappedField default.
            field.CreateChoiceValIfMissing = true;
            requiredCols.Add(field);

            field = new MappedField(_session, _importRule.ID);
            field.ExternalFieldName = UserAccount.DtsFields.StateProv.Name;
            field.FieldID = UserAccount.DtsFields.StateProv.ID;
            field.CreateChoiceValIfMissing = true;
            requiredCols.Add(field);

            field = new MappedField(_session, _importRule.ID);
            field.ExternalFieldName = UserAccount.DtsFields.PostalCode.Name;
            field.FieldID = UserAccount.DtsFields.PostalCode.ID;
            requiredCols.Add(field);

            field = new MappedField(_session, _importRule.ID);
            field.ExternalFieldName = UserAccount.DtsFields.City.Name;
            field.FieldID = UserAccount.DtsFields.City.ID;
            requiredCols.Add(field);

            field = new MappedField(_session, _importRule.ID);
            field.ExternalFieldName = UserAccount.DtsFields.StreetAddress_1.Name;
            field.FieldID = UserAccount.DtsFields.StreetAddress_1.ID;
            requiredCols.Add(field);

            field = new MappedField(_session, _importRule.ID);
            field.ExternalFieldName = UserAccount.DtsFields.EmployeeID.Name;
            field.FieldID = UserAccount.DtsFields.EmployeeID.ID;
            requiredCols.Add(field);

            field = new MappedField(_session, _importRule.ID);
            field.ExternalFieldName = UserAccount.DtsFields.Phone_1.Name;
            field.FieldID = UserAccount.DtsFields.Phone_1.ID;
            requiredCols.Add(field);

            field = new MappedField(_session, _importRule.ID);
            field.ExternalFieldName = UserAccount.DtsFields.Phone_2.Name;
            field.FieldID = UserAccount.DtsFields.Phone_2.ID;
            requiredCols.Add(field);

            field = new MappedField(_session, _importRule.ID);
            field.ExternalFieldName = UserAccount.DtsFields.Phone_3.Name;
            field.FieldID = UserAccount.DtsFields.Phone_3.ID;
            requiredCols.Add(field);

            field = new MappedField(_session, _importRule.ID);
            field.ExternalFieldName = UserAccount.DtsFields.Location.Name;
            field.FieldID = UserAccount.DtsFields.Location.ID;
            requiredCols.Add(field);

            field = new MappedField(_session, _importRule.ID);
            field.ExternalFieldName = UserAccount.DtsFields.Category.Name;
            field.FieldID = UserAccount.DtsFields.Category.ID;
            requiredCols.Add(field);

            field = new MappedField(_session, _importRule.ID);
            field.ExternalFieldName = UserAccount.DtsFields.Department.Name;
            field.FieldID = UserAccount.DtsFields.Department.ID;
            field.CreateChoiceValIfMissing = true;
            requiredCols.Add(field);

            field = new MappedField(_session, _importRule.ID);
            field.ExternalFieldName = UserAccount.DtsFields.JobTitle.Name;
            field.FieldID = UserAccount.DtsFields.JobTitle.ID;
            field.CreateChoiceValIfMissing = true;
            requiredCols.Add(field);

            field = new MappedField(_session, _importRule.ID);
            field.ExternalFieldName = UserAccount.DtsFields.Groups.Name;
            field.FieldID = UserAccount.DtsFields.Groups.ID;
            requiredCols.Add(field);

            field = new MappedField(_session, _importRule.ID);
            // PrimaryEmail feeds two fields: this mapping fills Email_1 and the next one fills
            // UserName from the same column.
            field.ExternalFieldName = "PrimaryEmail";
            field.FieldID = UserAccount.DtsFields.Email_1.ID;
            requiredCols.Add(field);

            field = new MappedField(_session, _importRule.ID);
            field.ExternalFieldName = "PrimaryEmail";
            field.FieldID = UserAccount.DtsFields.UserName.ID;
            requiredCols.Add(field);

            field = new MappedField(_session, _importRule.ID);
            field.ExternalFieldName = "LastLoginTime";
            field.FieldID = UserAccount.DtsFields.LastLogonTime.ID;
            requiredCols.Add(field);

            field = new MappedField(_session, _importRule.ID);
            // OrgUnitPath lands in Organizational_Unit, and converting that field in
            // ConvertMappedDataRowColumn is what fills Groups.
            field.ExternalFieldName = "OrgUnitPath";
            field.FieldID = UserAccount.DtsFields.Organizational_Unit.ID;
            field.CreateChoiceValIfMissing = true;
            requiredCols.Add(field);

            field = new MappedField(_session, _importRule.ID);
            field.ExternalFieldName = "Notes";
            field.FieldID = UserAccount.DtsFields.Comments.ID;
            requiredCols.Add(field);

            field = new MappedField(_session, _importRule.ID);
            field.ExternalFieldName = "ThumbnailPhotoUrl";
            field.FieldID = UserAccount.DtsFields.DisplayPic.ID;
            requiredCols.Add(field);


            return requiredCols;
        }

        /// <summary>
        /// Flattens one nested property of a Google User into columns of convertedRow. It returns
        /// true for the six handled property names even when their collection is null or empty, in
        /// which case the row is left untouched; any other property returns false.
        /// </summary>
        public bool ConvertSourceValueToDataRowColumn<T>(DataRow convertedRow, PropertyInfo property, T sourceObject)
        {
            bool res = false;

            Google.Apis.Admin.Directory.directory_v1.Data.User underlyingUser = sourceObject as Google.Apis.Admin.Directory.directory_v1.Data.User;

            switch (property.Name)
            {
                case PROP_NAME:
                    convertedRow[UserAccount.DtsFields.Last_Name.Name] = underlyingUser.Name.FamilyName;
                    convertedRow[UserAccount.DtsFields.First_Name.Name] = underlyingUser.Name.GivenName;
                    res = true;
                    break;
                case PROP_ADDRESSES:
                    if (underlyingUser.Addresses != null && underlyingUser.Addresses.Count > 0)
                    {
                        // A primary entry wins, and without one the first entry is used. Example:
                        // [work with Primary unset, home with Primary true] gives home; with
                        // neither flagged it gives work.
                        var mainAddress = underlyingUser.Addresses.FirstOrDefault(a => a.Primary == true);
                        if (mainAddress == null)
                        {
                            mainAddress = underlyingUser.Addresses[0];
                        }

                        convertedRow[UserAccount.DtsFields.Country.Name] = mainAddress.Country;
                        convertedRow[UserAccount.DtsFields.StateProv.Name] = mainAddress.Region;
                        convertedRow[UserAccount.DtsFields.PostalCode.Name] = mainAddress.PostalCode;
                        convertedRow[UserAccount.DtsFields.City.Name] = mainAddress.Locality;
                        convertedRow[UserAccount.DtsFields.StreetAddress_1.Name] = mainAddress.StreetAddress;
                    }
                    res = true;
                    break;
                case PROP_ORGANIZATIONS:
                    if (underlyingUser.Organizations != null && underlyingUser.Organizations.Count > 0)
                    {
                        // Same choice as for addresses: the primary organization, else the first.
                        var mainOrg = underlyingUser.Organizations.FirstOrDefault(a => a.Primary == true);
                        if (mainOrg == null)
                        {
                            mainOrg = underlyingUser.Organizations[0];
                        }

                        convertedRow[UserAccount.DtsFields.Department.Name] = mainOrg.Department;
                        convertedRow[UserAccount.DtsFields.JobTitle.Name] = mainOrg.Title;
                    }
                    res = true;
                    break;
                case PROP_EXT_IDS:
                    if (underlyingUser.ExternalIds != null && underlyingUser.ExternalIds.Count > 0)
                    {
                        // Only the first external ID is used, whatever its type.
                        convertedRow[UserAccount.DtsFields.EmployeeID.Name] = underlyingUser.ExternalIds[0].Value;
                    }
                    res = true;
                    break;
                case PROP_PHONES:
                    if (underlyingUser.Phones != null && underlyingUser.Phones.Count > 0)
                    {
                        // Phones fill Phone_1 to Phone_3 in list order. With two phones Phone_3 is
                        // left unset, and a fourth or later phone is dropped.
                        convertedRow[UserAccount.DtsFields.Phone_1.Name] = underlyingUser.Phones[0].Value;
                        if (underlyingUser.Phones.Count > 1)
                        {
                            convertedRow[UserAccount.DtsFields.Phone_2.Name] = underlyingUser.Phones[1].Value;
                        }
                        if (underlyingUser.Phones.Count > 2)
                        {
                            convertedRow[UserAccount.DtsFields.Phone_3.Name] = underlyingUser.Phones[2].Value;
                        }
                    }
                    res = true;
                    break;
                case PROP_LOCATIONS:
                    if (underlyingUser.Locations != null)
                    {
                        // Locations is cast to a list of UserLocation; if the value is not such a
                        // list, the cast yields null and no location is written.
                        var locationList = underlyingUser.Locations as IList<Google.Apis.Admin.Directory.directory_v1.Data.UserLocation>;
                        if (locationList != null && locationList.Count > 0)
                        {
                            var firstLoc = locationList[0];
                            // "USA" is used only when the rule has no organization; otherwise the
                            // organization's location name is reduced to its country-level short
                            // name.
                            string country = "USA";
                            if (_importRule.Organization != null)
                            {
                                country = _importRule.Organization.LocationName;
                                country = VNLocation.ParseShortName(country, VNLocation.LevelEnum.Country);
                            }
                            // Only the first location is used. VNLocation.Combine receives the
                            // country, then area, building, floor, floor section and desk.
                            convertedRow[UserAccount.DtsFields.Location.Name] = VNLocation.Combine(country, firstLoc.Area, firstLoc.BuildingId, firstLoc.FloorName, firstLoc.FloorSection, firstLoc.DeskCode);
                        }
                    }
                    res = true;
                    break;
                default:
                    break;
            }

            return res;
        }

        /// <summary>
        /// Accepts every source object, so no record is filtered out at this stage.
        /// </summary>
        public bool ValidateAddDataRow<T>(T sourceObject)
        {
            return true;
        }

        /// <summary>
        /// Returns the names of the directory groups the user belongs to, or null when the lookup
        /// finds none; a failed lookup is logged and rethrown.
        /// </summary>
        private List<string> GetUserGroups(string userID)
        {
            List<string> groups = null;

            // The log text is built up and written only after a successful query; on failure the
            // error is logged and rethrown instead.
            string result = $"Groups of user: {userID}";

            try
            {
                var groupsReq = _directorySvc.Groups.List();
                string domain = GetMainDomain();

                //https://developers.google.com/admin-sdk/directory/v1/reference/groups/list
                /*  You can retrieve a full list of groups or only the groups that a particular user is a member of. 
                *   To retrieve all groups, set userKey to the domain's primary or alias email.     */
                groupsReq.Domain = domain;

                //To retrieve only the groups that a particular user is a member of, set userKey to one of the following: 
                // * The user's primary email. * An alias. * A unique user ID.
                groupsReq.UserKey = userID;


                // Only the single response returned by Execute is read; no page token is followed,
                // so only groups in that response are collected.
                var response = groupsReq.Execute();
                // A null GroupsValue leaves groups null, and that null is what the caller
                // receives.
                if (response.GroupsValue != null)
                {
                    groups = new List<string>();
                    foreach (var item in response.GroupsValue)
                    {
                        // Group display names are collected, not group emails or IDs.
                        groups.Add(item.Name);
                        result += "\n" + item.Name;
                    }
                }

            }
            catch (Exception ee)
            {
                MqEventLog.LogError(ee);
                throw;
            }

            MqEventLog.LogInformation(result);

            return groups;
        }
        /// <summary>
        /// Finds the tenant's main domain and caches it in _mainDomain. Errors are logged and
        /// swallowed, so the caller can get null, which then becomes the Domain of the groups
        /// query.
        /// </summary>
        private string GetMainDomain()
        {
            string result = "Domains of Google account: " + _importRule.TenantID;
            try
            {
                // Once a domain is cached, the list call is skipped on every later call.
                if (String.IsNullOrEmpty(_mainDomain))
                {
                    var domains = _directorySvc.Domains.List(_importRule.TenantID).Execute();
                    if (domains.Domains != null)
                    {
                        foreach (var d in domains.Domains)
                        {
                            // The first domain listed is taken provisionally, and any later domain
                            // flagged primary replaces it. Example: [A not primary, B primary]
                            // gives B; [A not primary, B unflagged] gives A.
                            if (_mainDomain == null)
                            {
                                _mainDomain = d.DomainName;
                            }
                            else if (d.IsPrimary.HasValue)
                            {
                                if (d.IsPrimary.Value)
                                {
                                    _mainDomain = d.DomainName;
                                }
                            }

                            result += "\n" + d.DomainName;
                        }
                    }
                }

            }
            catch (Exception ee)
            {
                MqEventLog.LogError(ee);
            }

            // Written on every call; when the domain is already cached, the message holds only the
            // header line.
            MqEventLog.LogInformation(result);

            return _mainDomain;
        }
    }
}
