/*
 * Hosts the period selection form model and, on first load, records the application root path.
 */
using System;
using  CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.FormulaBuild
{
    [UsingModels(
          typeof(PeriodWebForm) )]
      public partial class PeriodChooseWebForm : CaltaFen.ROL.UI.Model.ModelUserControl
      {
          public string RootUrl { get; set; }
          public string DomainId { get; set; }

          protected void Page_Load(object sender, EventArgs e)
          {
              if (!IsPostBack)
              { 
                  // A root application gives an empty string, so adding /path never yields a
                  // double slash, while /app stays /app.
                  RootUrl = Request.ApplicationPath != "/" ? Request.ApplicationPath : "";
              }
          }
    }
}
