/*
 * Lists the Census user account fields, each with a number and the name of its UserAccount column,
 * and looks a field up by number for the import code.
 */
using System.Linq;
using System.Reflection;

namespace MqCenCore
{
    /// <summary>
    /// A field of a Census user account: its ID and the name of its UserAccount column.
    /// </summary>
    public class DtsField
    {
        public DtsField(int id, string name)
        {
            ID = id;
            Name = name;
        }

        public int ID { get; private set; }
        public string Name { get; private set; }
    }

    public class UserAccount
    {
        /// <summary>
        /// Holds 23 fields with IDs 1 to 23. Each Name comes from nameof, so it always equals the
        /// member name; for example, First_Name names the column "First_Name".
        /// </summary>
        public static class DtsFields
        {
            /// <summary>
            /// ExternalID (1) is the field that ImportRule.Import matches accounts on.
            /// </summary>
            public static readonly DtsField ExternalID = new DtsField(1, nameof(ExternalID));
            public static readonly DtsField First_Name = new DtsField(2, nameof(First_Name));
            public static readonly DtsField Last_Name = new DtsField(3, nameof(Last_Name));
            public static readonly DtsField Country = new DtsField(4, nameof(Country));
            public static readonly DtsField StateProv = new DtsField(5, nameof(StateProv));
            public static readonly DtsField PostalCode = new DtsField(6, nameof(PostalCode));
            public static readonly DtsField City = new DtsField(7, nameof(City));
            public static readonly DtsField StreetAddress_1 = new DtsField(8, nameof(StreetAddress_1));
            public static readonly DtsField EmployeeID = new DtsField(9, nameof(EmployeeID));
            public static readonly DtsField Phone_1 = new DtsField(10, nameof(Phone_1));
            public static readonly DtsField Phone_2 = new DtsField(11, nameof(Phone_2));
            public static readonly DtsField Phone_3 = new DtsField(12, nameof(Phone_3));
            public static readonly DtsField Location = new DtsField(13, nameof(Location));
            public static readonly DtsField Category = new DtsField(14, nameof(Category));
            public static readonly DtsField Department = new DtsField(15, nameof(Department));
            public static readonly DtsField JobTitle = new DtsField(16, nameof(JobTitle));
            public static readonly DtsField Groups = new DtsField(17, nameof(Groups));
            public static readonly DtsField Email_1 = new DtsField(18, nameof(Email_1));
            public static readonly DtsField UserName = new DtsField(19, nameof(UserName));
            public static readonly DtsField LastLogonTime = new DtsField(20, nameof(LastLogonTime));
            public static readonly DtsField Organizational_Unit = new DtsField(21, nameof(Organizational_Unit));
            public static readonly DtsField Comments = new DtsField(22, nameof(Comments));
            public static readonly DtsField DisplayPic = new DtsField(23, nameof(DisplayPic));

            /// <summary>
            /// Reflects over the public static fields on each call and casts every one to DtsField,
            /// so any field added here must be a DtsField. An unknown ID such as 24 makes First
            /// throw.
            /// </summary>
            internal static DtsField ByID(int id)
            {
                return typeof(DtsFields).GetFields(BindingFlags.Public | BindingFlags.Static)
                    .Select(f => (DtsField)f.GetValue(null)).First(f => f.ID == id);
            }
        }
    }
}
