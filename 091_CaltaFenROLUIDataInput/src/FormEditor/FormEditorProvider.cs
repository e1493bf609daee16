using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls.Grid;

namespace CaltaFen.ROL.UI.DataInput.FormEditor
{
    /// <summary>
    /// Provider of the form editors: the grid provider with the data link in focus, the colours,
    /// editability and attributes of the data links and cells, and the state of the form's data.
    /// </summary>
    public class FormEditorProvider : GridProvider, IFormEditorProvider
    {
        public int FocusDataLink { get; set; }

        public int[] FocusDataLinks { get; set; }

        public Dictionary<string, object> DataLinkFontColor { get; set; }

        public Dictionary<string, object> DataLinkBackgroundColor { get; set; }

        public Dictionary<string, object> DataLinkBackgroundColorInt { get; set; }

        public Dictionary<string, object> DataLinkEditable { get; set; }

        public Dictionary<string, object> CellAttrs { get; set; }

        public bool DataWritable { get; set; }

        public bool DataModified { get; set; }

        public bool IsDeleteForm { get; set; }

        public bool OpenOcxFlag { get; set; }

        public bool CanFilterFlag { get; set; }

        public String[] FilterContent { get; set; }

        public int FormType { get; set; }

        public bool IsAlert { get; set; }

        public Object MesureShiftInfo { get; set; }

        public string PrintTask { get; set; }

        public Dictionary<int, bool> RegNewRecordMark { get; set; }

        public Dictionary<int, string> DataRegRowKeys { get; set; }

        public string TempFormStyle { get; set; }

        public ChangeInfo[] incrementFromData { get; set; }
    }
}
