/*
 * Identifies one form by task, scheme and form ids. FormKey joins them with underscores, so task
 * 3, scheme 7 and form 12 give "3_7_12".
 */
namespace CaltaFen.ROL.Definitions
{
    public class DetailItem
    {
        private int taskID;
        private int sechemeID;
        private int formID;

        public int TaskID
        {
            get { return taskID; }
            set { taskID = value; }
        }

        public int SechemeID
        {
            get { return sechemeID; }
            set { sechemeID = value; }
        }

        public int FormID
        {
            get { return formID; }
            set { formID = value; }
        }

        public string FormKey
        {
            get
            {
                // Computed on each read, so it follows any later change to the ids.
                return string.Concat(taskID, "_", sechemeID, "_", formID);
            }
        }
    }
}
