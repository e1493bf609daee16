/*
 * Declares cached log information for a download window: it yields a download URL and a window
 * definition from an HttpContext, and exposes settable timing, title, description, content, output
 * name and Guid values.
 */
using System;
using CaltaFen.ROL.UI.Controls;
using System.Web;

namespace CaltaFen.ROL.Export
{
    public interface ILoginfoCache
    {
        #region Public Methods

        string GetDownLoadUrl(HttpContext context);
        
        WebWindowDefine GetWindowDefine(HttpContext context, string Domains);

        int CacheSpanInSecs { get; set; }
        
        DateTime StartTime { get; set; }
        
        string ShowLogWindowTilte { get; set; }
        
        string ShowLogDescription { get; set; }
        
        string LogContent { get; set; }
        
        string OutPutDownLoadFileOutPutName { get; set; }
        
        Guid LogInfoGuid { get; set; }

        #endregion Public Methods
    }
}
