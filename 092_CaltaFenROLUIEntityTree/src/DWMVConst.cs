/*
 * Holds the two messages that DWMVController.CheckDate reports for overlapping and reversed
 * periods, and Table, one dw version row: its title, parent code and name, date range, and every
 * column as a name/value pair.
 */
using System;
using CaltaFen.ROL.UI.Controls.Resources;

namespace CaltaFen.ROL.UI.EntityTree
{
    public class DWMVConst
    {
       public static string TimeErrorDuplicate = "时期重叠";
       public static string TimeErrorReverse = "开始时间晚于结束时间";
    }

    [System.Serializable]
    public class Table
    {
        public String Title { get; set; }

        public String SJDW { get; set; }

        public String SJTitle { get; set; }

        public String StartTime { get; set; }

        public String EndTime { get; set; }

        public String[][] Others { get; set; }

    }
}
