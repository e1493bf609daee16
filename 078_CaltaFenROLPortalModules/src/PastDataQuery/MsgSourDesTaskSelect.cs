/*
 * Pairs a source and a destination task/period selection. It is built either from the results of
 * the two task-select models, as SourDesTaskPeriodStep does, or rebuilt from a saved step-1
 * StepInfo whose data is a string-keyed dictionary, as WizardFormModel.OnGetOption does.
 */
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.Library;
using CaltaFen.ROL.UI.Controls;
using System;
using CaltaFen.ROL.ModelDefine.CheckCal;
using System.Collections.Generic;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    public class MsgSourDesTaskSelect
    {
         public  MSGTaskSelect   SourTaskSelect{get;private set;}
         public MSGTaskSelect DesTaskSelect { get; private set; }
         public MsgSourDesTaskSelect(MSGTaskSelect sourTaskSelect, MSGTaskSelect desTaskSelect)
         {
             this.SourTaskSelect = sourTaskSelect;
             this.DesTaskSelect = desTaskSelect;
         }
         /// <summary>
         /// The dictionary must hold every key read below: unprefixed keys fill the source
         /// selection, and the same names prefixed with "Des" fill the destination. If _info is not
         /// a Dictionary&lt;string, object&gt;, the as-cast gives null and the first lookup throws
         /// NullReferenceException. A missing key throws KeyNotFoundException. Convert turns a null
         /// value into 0 or false, but ToString on a null value throws.
         /// </summary>
         public MsgSourDesTaskSelect(StepInfo stepInfo)
         {
             
                Dictionary<string, object> dic = stepInfo._info as Dictionary<string, object>;

                this.SourTaskSelect = new MSGTaskSelect();
                this.SourTaskSelect.DataAreaCode = dic["DataAreaCode"].ToString();
                this.SourTaskSelect.PeriodTitle = dic["PeriodTitle"].ToString();
                this.SourTaskSelect.TaskTitle = dic["TaskTitle"].ToString();
                this.SourTaskSelect.PeriodEntitySelectInfo = dic["PeriodEntitySelectInfo"].ToString();
                this.SourTaskSelect.PeriodKeyData = dic["PeriodKeyData"].ToString();
                this.SourTaskSelect.PeriodTableId = Convert.ToInt32(dic["PeriodTableId"]);
                this.SourTaskSelect.PeriodViewId = Convert.ToInt32(dic["PeriodViewId"]);
                this.SourTaskSelect.TaskId = Convert.ToInt32(dic["TaskId"]);
                this.SourTaskSelect.HasPeriodTable = Convert.ToBoolean(dic["HasPeriodTable"]);

                this.DesTaskSelect = new MSGTaskSelect();
                this.DesTaskSelect.DataAreaCode = dic["DesDataAreaCode"].ToString();
                this.DesTaskSelect.PeriodTitle = dic["DesPeriodTitle"].ToString();
                this.DesTaskSelect.TaskTitle = dic["DesTaskTitle"].ToString();
                this.DesTaskSelect.PeriodEntitySelectInfo = dic["DesPeriodEntitySelectInfo"].ToString();
                this.DesTaskSelect.PeriodKeyData = dic["DesPeriodKeyData"].ToString();
                this.DesTaskSelect.PeriodTableId = Convert.ToInt32(dic["DesPeriodTableId"]);
                this.DesTaskSelect.PeriodViewId = Convert.ToInt32(dic["DesPeriodViewId"]);
                this.DesTaskSelect.TaskId = Convert.ToInt32(dic["DesTaskId"]);
                this.DesTaskSelect.HasPeriodTable = Convert.ToBoolean(dic["DesHasPeriodTable"]);
             
         }
    }
}
