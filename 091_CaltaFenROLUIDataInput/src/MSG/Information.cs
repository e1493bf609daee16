/*
 * A serializable message that targets a view by its type name and carries any data plus a forced
 * flag; the viewer collects each one it receives. The constants are view type names, and two
 * factories build debug and info messages with a string as data.
 */
using System;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.DataInput.MSG
{
    [Serializable]
    public class Information 
    {
		public const string Debug = "debug";
		public const string Info = "info";
        public const string FormCheck = "FormCheck";
        public const string TaskCheck = "TaskCheck";
        public const string FmlView = "FmlView";     
        public const string FillingGuide = "FillingGuide";
        public const string Description = "Description";
        public const string PickupInfo = "PickupInfo";
        public const string ViewDataVersion = "ViewDataVersion";
        public const string CompareDataVersion = "CompareDataVersion";
        public const string DataVerIncrmtDetail = "DataVerIncrmtDetail";
        public const string ViewComment = "ViewComment";
        public const string Explain = "_Explain";

        public string ViewType
        {
            get;
            set;
        }

        public object Data
        {
            get;
            set;
        }

        public  bool Forced
        {
            get;
            set;
        }

        /// <summary>
        /// Data is typed as object, so receivers must know from the view type what it holds.
        /// </summary>
        public Information(string viewType, object data, bool forced)
        {
            this.ViewType = viewType;
            this.Data = data;
            this.Forced = forced;
        }

		public static Information NewDebug(string debug,  bool forced)
		{
			return new Information(Debug, debug, forced);
		}
		public static Information NewInfo(string info, bool forced)
		{
			return new Information(Info, info, forced);
		}
		/// <summary>
		/// Its type string is its full type name.
		/// </summary>
		public static string MsgTypeStr = typeof(Information).FullName;
         
    }
}
