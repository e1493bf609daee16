/*
 * State that DWManageModel reads and writes: the current unit code, title and date, the view ID,
 * the loaded versions in Tables, and the edited versions in NewTables for saving.
 */
using CaltaFen.ROL.UI.Controls.Resources;
using CaltaFen.Nep;
using System;

namespace CaltaFen.ROL.UI.EntityTree
{
    public class DWManageProvider : IDWManageProvider
    {
        public string CurrentEntityID { get; set; }
        public string CurrentTitle { get; set; }
        public string CurrentDate { get; set; }
        public Table[] Tables { get; set; }
        public int ViewID { get; set; }
        public Boolean IsModefied { get; set; }
        public Table[] NewTables { get; set;}
        public Int32 ViewTableID { get; set; }
    }
}
