/*
 * Lists the active data areas from an authority-aware runtime control as leaf tree items for
 * choosing a data-area parameter. The two-argument constructor fills the base ParaDefine's name
 * and type, and fixes the title and the define type "DataArea". GetScriptObjects is an iterator,
 * so the query runs only when the result is enumerated. It yields one TreeItem per area, then
 * DataItem.ON_SUCCESS.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using System.Collections.Generic;
using System.Linq;


namespace Portal.API.Para {
    /// <summary>
    /// 数据区域参数定义
    /// </summary>
    public class DataAreaParaDefine : ParaDefine {
        /// <summary>
        /// 数据区域参数定义
        /// </summary>
        public DataAreaParaDefine() {
        }

        /// <summary>
        /// 数据区域参数定义
        /// </summary>
        public DataAreaParaDefine(string paramName, ParaDataType paramType) {
            this.ParamName = paramName;
            this.ParamType = paramType;
            this.ParamTitle = "数据分区";
            this.ParaDefineType = "DataArea";
        }

        public override IEnumerable<ResultData> GetScriptObjects(string taskGrp, int task, string period, IContext rolContext) {
            IRunTimDataAreaCtrlWithAuth runtimeDataAreaCtrl = DefaultDataAccessProvider.NewRunTimeDataAreaCtlWithAuth(rolContext);
            var lsDataArea = ((IDataAreaRuntimeManager)runtimeDataAreaCtrl).GetAllActiveDataAreas();
            for (int i = 0; i < lsDataArea.Count; i++) {
                var dataAreaDef = lsDataArea.ElementAt(i);
                var treeitem = new TreeItem();
                // A null or empty code is keyed "default", which is the value of
                // ModuleParamConst.DefaultKey.
                treeitem.Key = string.IsNullOrEmpty(dataAreaDef.Code) ? "default" : dataAreaDef.Code;
                treeitem.HasChildren = false;
                treeitem.Title =  dataAreaDef.Title;
                treeitem.ImgClassName = "";
                // Doubled braces are literal, so code A01 and title North give 数据区域{A01,North}.
                treeitem.ToolTip = string.Format("数据区域{{{0},{1}}}", dataAreaDef.Code, dataAreaDef.Title);
                yield return treeitem;
            }

            yield return DataItem.ON_SUCCESS;
        }
    }
}
