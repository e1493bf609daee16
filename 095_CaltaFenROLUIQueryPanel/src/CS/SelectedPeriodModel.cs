/*
 * Handles period selection for a query template. InitPeriodItems loads the periods linked to the
 * Provider's TaskId into PeriodItems, and Submit forwards the chosen periods as a selection
 * message.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.QueryPanel.Base;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.QueryImpl;
using CaltaFen.Nep;

using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.ROL.UI.QueryPanel.MSG;
using CaltaFen.ROL.UI2;
using CaltaFen.ROL.Query.DataAccess.Cache;

namespace CaltaFen.ROL.UI.QueryPanel.CS
{
    using Model = CaltaFen.ROL.UI.Core.Model;
    public class SelectedPeriodModel:Model
    {
         
        /// <summary>
        /// 处理事件
        /// </summary>
        public override void Action(string name)
        {
            switch (name)
            {
                case "InitPeriodItems":
                    InitPeriodItems();
                    break;
                case "Submit":
                    var periodItemDic = Provider["SelectedPeriodItems"] as Dictionary<string, string>;
                    if (periodItemDic != null)
                    {
                        // The dictionary is split into two parallel arrays, so keyDatas[i] and
                        // titles[i] always come from the same entry. A null or non-dictionary
                        // SelectedPeriodItems sends nothing.
                        var keyDatas = new string[periodItemDic.Count];
                        var titles = new string[periodItemDic.Count];
                        var i = 0;
                        foreach (var item in periodItemDic)
                        { 
                            keyDatas[i] = item.Key;
                            titles[i] = item.Value;
                            i++;
                        }
                        // Sent under the globalbase_selectperiod operation name, reusing the
                        // entity key and title fields to carry period keys and titles.
                        SendMessage("SelectedPeriodModel", new MSGSelectPeriods
                        {
                            OperateName = "globalbase_selectperiod",
                            SelectedEntityKeyDatas = keyDatas,
                            SelectedEntityTitles = titles
                        });
                    }
                    break;
            }
        }

        /// <summary>
        /// 初始化时期
        /// </summary>
        private void InitPeriodItems()
        {
            int taskId;
            // TaskId may be a boxed number or a numeric string, since it is parsed from ToString.
            // A missing or unparsable value sets an alert and leaves PeriodItems unchanged.
            if (Provider["TaskId"] == null || !int.TryParse(Provider["TaskId"].ToString(), out taskId))
            {
                Provider["AlertMsg"] = "获取查询模板任务Id失败，无法获取时期信息。";
                return;
            }
            var periodItemDic = QueryBlockItemService.GetPeriodsByLinkedTasks(taskId, Context);
            Provider["PeriodItems"] = periodItemDic;
        }

    }
}
