/*
 * Implements a go-to-page control that reads and writes shared paging state in the UserData of the
 * IPFSServices model. On a first request, OnLoad shows the current region's one-based page number
 * and its page count. The "ok" command checks that both values are integers, then writes the
 * requested page under "CurGoPage" and "CurPage" and sends a DataInuptGoPageMSG. Other code must
 * fill UserData with "CurReg", the current region key, and "PagingSetting", a dictionary from
 * region key to PageCountTag.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.DataInput.Plugin.MSG;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Common;
using System.Web;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
   public class DataInuptGoPageProvider : WebFromProvider, IDataInuptGoPageProvider
   {
       /// <summary>
       /// The new modifier hides the inherited AlertMessage, so this provider keeps its own get and
       /// set.
       /// </summary>
       new public string AlertMessage { get; set; }
       public string GoPage{ get; set; }
       public string PageCount { get; set; }
   }

    [Model]
   public class DataInuptGoPageModel : WebForm<IDataInuptGoPageProvider>
   {
      public DataInuptGoPageModel(string name, ScopeCode scope)
          :base(name, scope)
      {
          
      }

      /// <summary>
      /// This runs only on a request that is not a postback, so it does not overwrite values posted
      /// back from the client.
      /// </summary>
      public override void OnLoad(HttpContext context) {
          if (!IsPostBack) {
              IPFSServices ipf = Domain.FindModel<IPFSServices>();
              this.Provider.GoPage =GetCurPageIndex().ToString();
              this.Provider.PageCount = GetCurPageCount().ToString();
          }
      }
      /// <summary>
      /// This method returns the page count stored for the current region. It gives 1 when CurReg
      /// is missing or has no entry, and it raises any stored value below 1 to 1, so 0 becomes 1.
      /// Once CurReg is set, PagingSetting is expected to hold a Dictionary&lt;string, object&gt;.
      /// </summary>
      private int GetCurPageCount() {
          object PagingSetting = null;
          int pc = 1;
          IPFSServices ipf = Domain.FindModel<IPFSServices>();
          object CurReg=null;
          ipf.UserData.TryGetValue("CurReg", out CurReg);
          if(CurReg!=null){
          ipf.UserData.TryGetValue("PagingSetting", out PagingSetting);
          if (((Dictionary<string, object>)PagingSetting).ContainsKey(CurReg.ToString()))
          {
              PageCountTag pct = (PageCountTag)((Dictionary<string, object>)PagingSetting)[CurReg.ToString()];
              pc =Convert.ToInt32(pct.PageCount);
          }
          if (pc < 1) {
              pc = 1;
          }
          }
          return pc;
      }
      /// <summary>
      /// This method turns the stored zero-based PageIndex into a one-based page number, so index 0
      /// gives 1 and index 4 gives 5. Any result below 1 is raised to 1, and with no CurReg or no
      /// entry the result is 1.
      /// </summary>
      private int GetCurPageIndex() {
          object PagingSetting = null;
          int pc = 1;
          IPFSServices ipf = Domain.FindModel<IPFSServices>();
          object CurReg=null;
          ipf.UserData.TryGetValue("CurReg", out CurReg);
          if (CurReg != null)
          {
          ipf.UserData.TryGetValue("PagingSetting", out PagingSetting);
          if (((Dictionary<string, object>)PagingSetting).ContainsKey(CurReg.ToString()))
          {
              PageCountTag pct = (PageCountTag)((Dictionary<string, object>)PagingSetting)[CurReg.ToString()];
              pc = Convert.ToInt32(pct.PageIndex)+1;
          }
          if (pc < 1)
          {
              pc = 1;
          }
          }
          return pc;
      }

       /// <summary>
       /// Only the "ok" command has any effect, and other command names do nothing.
       /// </summary>
       public override void Command()
       {
           if (Provider.CommandName == "ok")
           {
               // If either value is empty, the method returns without changing UserData or sending
               // a message.
               if (string.IsNullOrEmpty(Provider.GoPage) || string.IsNullOrEmpty(Provider.PageCount))
               {
                   return;
               }
               // The values are parsed only to check them, and the results are thrown away. Input
               // such as "abc", or a number too large for Int32, sets GoPage to "0" and sends
               // nothing.
               try
               {
                   Convert.ToInt32(Provider.GoPage);
                   Convert.ToInt32(Provider.PageCount);
               }
               catch
               {
                   Provider.GoPage = "0";
                   return;
               }

               IPFSServices ipf = Domain.FindModel<IPFSServices>();
               object CurGoPage =null;
               ipf.UserData.TryGetValue("CurGoPage", out CurGoPage);
               // Indexer assignment updates an existing key and Add creates a missing one, so
               // together they store GoPage whether or not the key exists.
               if (ipf.UserData.ContainsKey("CurGoPage"))
               {
                   ipf.UserData["CurGoPage"] = Provider.GoPage;
               }
               else { ipf.UserData.Add("CurGoPage", Provider.GoPage); }
               CurGoPage =null;
               ipf.UserData.TryGetValue("CurPage", out CurGoPage);
               if (ipf.UserData.ContainsKey("CurPage"))
               {
                   ipf.UserData["CurPage"] = Provider.GoPage;
               }
               else { ipf.UserData.Add("CurPage", Provider.GoPage); }
               
               // The message is sent only after both strings parsed as integers, and they are
               // passed on unchanged, for example "3" and "7".
               SendMessage(new DataInuptGoPageMSG(Provider.GoPage,Provider.PageCount));
           }
       }
    }
}
