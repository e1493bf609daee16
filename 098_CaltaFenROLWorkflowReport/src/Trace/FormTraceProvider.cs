/*
 * Holds state for the trace table page. The IWebTableProvider members carry the clicked command,
 * its argument and the rows. The IFormTraceProvider members carry task, period, data area, unit,
 * form and process guid. FormTraceModel reads Guid on load.
 */
using System;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.Workflow.Report.Trace
{
    public class FormTraceProvider : IFormTraceProvider, IWebTableProvider
    {



        #region IWebTableProvider 成员

        public string CommandName { get; set; }

        public string CommandArgs { get; set; }

        public int Index { get; set; }

        public WebTableKey[] SelectedKeys { get; set; }

        public string HeadHtml { get; set; }

        public WebTableItem[] Items { get; set; }

        #endregion





        #region IFormTraceProvider 成员

        public int TaskId { get; set; }

        public string Period { get; set; }

        public string DataAreaCode { get; set; }

        public string Unit { get; set; }

        public int FormId { get; set; }

        public string Guid { get; set; }
        #endregion
    }
}
