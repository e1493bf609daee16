/*
 * Carries a sort setting string and a boolean flag as one message; both can be set through the
 * two-argument constructor.
 */
namespace CaltaFen.ROL.UI.Common.SortFieldSetting
{
    public class MSGSortSetted
    {
        public string SortSettingString { get; set; }

        public bool Flag { get; set; }

        public MSGSortSetted()
        {
        }

        public MSGSortSetted(string str, bool flag)
        {
            this.SortSettingString = str;
            this.Flag = flag;
        }
    }
}
