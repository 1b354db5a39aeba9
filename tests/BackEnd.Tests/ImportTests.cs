/*
 * Tests importing directory users into the UserAccount table, the group-mapping rules and the
 * saving of the session file. Census gives each test its own temporary copy of the shipped
 * Census.xml and opens a session on it. ImportDirectoryUsers opens such a copy and lets a test
 * edit its tables. It then loads the GSuite import rule and imports the user list of a
 * DirectoryService. MapGroups replaces the MappedGroup rows so that a test can choose which
 * external groups map to which names.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Google.Apis.Admin.Directory.directory_v1;
using Google.Apis.Services;
using MqCenCore;
using RecordImporter;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Opens a session on a copy of the shipped Census file in a temporary folder.
    /// </summary>
    internal static class Census
    {
        /// <summary>
        /// Resolved to an absolute path five folders above the test output directory, where the
        /// App_Data path below is looked up.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));

        public static string CopySessionFile()
        {
            // A GUID file name gives every call a fresh copy, so tests can change and save their
            // session without touching the shipped file or each other.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.Copy(Path.Combine(Root, "004_ServiceCensusCoreControllers/App_Data/Census.xml"), file);
            return file;
        }

        public static MqCensusSessionCore Open(string file)
        {
            var session = new MqCensusSessionCore();
            // Failing here reports a session that would not open, rather than a later error on a
            // missing table.
            Assert.True(session.OpenTrustedSession("test", file, "key"));
            return session;
        }

        public static DataRow Account(MqCensusSessionCore session, string externalID)
        {
            // Single throws unless exactly one row has this ExternalID, so a duplicate or a
            // missing import fails the test.
            return session.GetTable("UserAccount").Rows.Cast<DataRow>().Single(r => (string)r["ExternalID"] == externalID);
        }
    }

    [Collection("Stub")]
    public class ImportTests
    {
        /// <summary>
        /// Each call starts from a fresh copy, so one test's prepare edits never reach another
        /// call.
        /// </summary>
        private static MqCensusSessionCore ImportDirectoryUsers(Action<MqCensusSessionCore> prepare = null)
        {
            var session = Census.Open(Census.CopySessionFile());
            // Runs before ImportRule.Load so that edits to ImportRule or MappedGroup rows are what
            // the rule reads.
            prepare?.Invoke(session);
            var rule = ImportRule.Load(session, "GSuite");
            var directory = new DirectoryService(new BaseClientService.Initializer());
            // The import must report 4, which matches the four accounts later tests read by
            // ExternalID.
            Assert.Equal(4, rule.Import(directory.Users.List().Execute().UsersValue, new GoogleUserDataConverter(session, rule, directory)));
            return session;
        }

        /// <summary>
        /// Each mapped name is the external group with its slashes trimmed, plus "!": "/Sales"
        /// gives "Sales!", "/Eng/" gives "Eng!", and "/" gives "!".
        /// </summary>
        private static void MapGroups(MqCensusSessionCore session, params string[] externalGroups)
        {
            var groups = session.GetTable("MappedGroup");
            groups.Rows.Clear();
            foreach (var group in externalGroups)
            {
                // Values go in column order, first "1", then the external group, then the mapped
                // name.
                groups.Rows.Add("1", group, group.Trim('/') + "!");
            }
        }

        [Fact]
        public void DirectoryUsersBecomeUserAccounts()
        {
            var session = ImportDirectoryUsers();
            var ana = Census.Account(session, "1001");
            Assert.Equal(new[] { "Ana", "Lopez", "Mexico", "Nuevo Leon", "64000", "Monterrey", "Calle Morelos 5", "E-1001", "Sales", "Account Manager" },
                new[] { "First_Name", "Last_Name", "Country", "StateProv", "PostalCode", "City", "StreetAddress_1", "EmployeeID", "Department", "JobTitle" }.Select(c => ana[c]));
            Assert.Equal(new object[] { "+52 81 1000 0001", "+52 81 1000 0002", "+52 81 1000 0003" }, new[] { ana["Phone_1"], ana["Phone_2"], ana["Phone_3"] });
            Assert.Equal("ana@example.com", ana["Email_1"]);
            Assert.Equal("ana@example.com", ana["UserName"]);
            Assert.Equal("Mexico/HQ/B1/2/East/D-12", ana["Location"]);
            Assert.Equal("/Sales/North", ana["Organizational_Unit"]);
            Assert.Equal("Sales Team;Sales;", ana["Groups"]);

            var luis = Census.Account(session, "1002");
            Assert.Equal("Puebla", luis["City"]);
            Assert.Equal("Sales Rep", luis["JobTitle"]);
            // A phone the directory user lacks stays DBNull rather than becoming an empty string.
            Assert.Equal(DBNull.Value, luis["Phone_2"]);
            Assert.Equal("Mexico/Lab/B2", Census.Account(session, "1003")["Location"]);
            Assert.Equal("Engineering;", Census.Account(session, "1003")["Groups"]);
        }

        [Fact]
        public void LocationWithoutOrganizationStartsWithUsa()
        {
            // Blanking LocationName on the first ImportRule row changes the location prefix from
            // "Mexico" to "USA".
            var session = ImportDirectoryUsers(s => s.GetTable("ImportRule").Rows[0]["LocationName"] = "");
            Assert.Equal("USA/HQ/B1/2/East/D-12", Census.Account(session, "1001")["Location"]);
        }

        [Fact]
        public void GroupsComeFromTheOuAndTheMembershipsOfTheMainDomain()
        {
            // User 1001 sits in "/Sales/North", so both "/Sales" and "/" match, giving "Sales!;"
            // and then "!;".
            var onlyOUs = ImportDirectoryUsers(s => MapGroups(s, "/Sales", "/"));
            Assert.Equal("Sales!;!;", Census.Account(onlyOUs, "1001")["Groups"]);
            // Seeds a row for ExternalID 1004 with Groups "Old;" before the import, to check that
            // the import keeps existing Groups.
            var kept = ImportDirectoryUsers(s =>
            {
                var pedro = s.GetTable("UserAccount");
                pedro.Columns.Add("ExternalID");
                pedro.Columns.Add("Groups");
                pedro.Rows.Add("1004", "Old;");
            });
            Assert.Equal("Old;", Census.Account(kept, "1004")["Groups"]);

            // The domain object is changed in place, and the finally block puts the flag back so
            // that later imports see the primary domain again.
            var primary = new DirectoryService(null).Domains.List("my_customer").Execute().Domains[1];
            primary.IsPrimary = null;
            try
            {
                // With no primary flag on that domain, its memberships also count, so "Partner
                // Program" is added.
                Assert.Equal("Partner Program;Sales;", Census.Account(ImportDirectoryUsers(), "1001")["Groups"]);
            }
            finally
            {
                primary.IsPrimary = true;
            }
        }

        [Fact]
        public void MappedGroupsRules()
        {
            var session = Census.Open(Census.CopySessionFile());
            MapGroups(session, "/Sales", "/Eng/", "Partners");
            var groups = ImportRule.Load(session, "GSuite").MappedGroups;
            Assert.False(groups.AllExternalGroupsAreOUs());
            Assert.Equal("Sales!;", groups.GetGroupsListFromOU("/Sales"));
            // The "/Eng/" mapping still matches the deeper path "/Eng/Lab".
            Assert.Equal("Eng!;", groups.GetGroupsListFromOU("/Eng/Lab"));
            // "/Salesforce" gets nothing, so "/Sales" matches whole path segments only, not any
            // string prefix.
            Assert.Equal("", groups.GetGroupsListFromOU("/Salesforce"));
            // Only "Partners" is mapped from the list, even though "/Sales" is also given.
            Assert.Equal("Partners!;", groups.GetGroupsListFromExtGroups(new[] { "Partners", "/Sales" }.ToList()));
            Assert.Equal("", groups.GetGroupsListFromExtGroups(null));
            MapGroups(session, "/Sales");
            Assert.True(ImportRule.Load(session, "GSuite").MappedGroups.AllExternalGroupsAreOUs());
        }

        [Fact]
        public void SessionFileIsReadAndWrittenBack()
        {
            string file = Census.CopySessionFile();
            var session = Census.Open(file);
            session.GetTable("OrganizationalUnit").Columns.Add("OrgUnitPath");
            session.GetTable("OrganizationalUnit").Rows.Add("/Sales");
            // Closing writes the added row to the file, and the reopen below reads it back from
            // disk.
            session.CloseSession();
            Assert.Equal("/Sales", Census.Open(file).GetTable("OrganizationalUnit").Rows[0]["OrgUnitPath"]);
            // A missing file makes OpenTrustedSession return false instead of throwing.
            Assert.False(new MqCensusSessionCore().OpenTrustedSession("test", file + ".missing", "key"));
        }
    }
}
