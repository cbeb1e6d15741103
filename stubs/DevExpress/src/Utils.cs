// Stand-in for DevExpress (not served by any registry here): the DevExpress.Utils enums that the programmer's designers set.
namespace DevExpress.Utils
{
    public enum DefaultBoolean { Default, True, False }
    public enum FormatType { None, Numeric }
    public enum HorzAlignment { Default, Near, Center, Far }
    public enum Locations { Default, Left, Top, Right, Bottom }
    public enum GroupElementLocation { Default, BeforeText, AfterText }
}
