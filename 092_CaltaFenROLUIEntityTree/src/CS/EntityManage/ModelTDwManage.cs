/*
 * Data-warehouse table editor model. "RefreshTables" loads the tables for CurrentEntityID and the
 * parent field of ViewID into Provider["Tables"]. "SaveChange" writes Provider["NewTables"] back
 * through DWMVController and then resets the entity cache of the table whose code is "DW". Other
 * action names do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.UI.EntityTree.CS.EntityManage
{
    using Model = CaltaFen.ROL.UI.Core.Model;
    public class ModelTDwManage : Model
    {
        public override void Action(string name)
        {
            switch (name)
            {
                case "RefreshTables":
                    string viewDefine = this.Provider["CurrentEntityID"].ToString();
                    DWMVController dwViewController = DWMVController.GetInstance();
                    this.Provider["Tables"] = dwViewController.QueryTables(viewDefine, dwViewController.GetParentField(Convert.ToInt32(this.Provider["ViewID"])), Context);
                    break;
                case "SaveChange":
                    SaveChange();
                    break;
                default:
                    break;
            }
        }

        public void SaveChange()
        {
            List<Table> Tables = (List<Table>)this.Provider["NewTables"];
            DWMVController dwViewController = DWMVController.GetInstance();
            string viewDefine = this.Provider["CurrentEntityID"].ToString();
            dwViewController.ChangeData(viewDefine, Tables.ToArray(), dwViewController.GetParentField(Convert.ToInt32(this.Provider["ViewID"])), Context);
            // The cache reset runs only after ChangeData has returned, so it follows the write.
            ResetCache(string.Empty);
        }

        /// <summary>
        /// Looks up the "DW" table definition by code on every call and resets the entity cache for
        /// its ID and the given data area code.
        /// </summary>
        private void ResetCache(string dataAreaCode)
        {
            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            IDataDefinitionsRuntimeController controller = manager.GetRuntimeController();
            int dwtableID = controller.QueryTableDefineByCode("DW").ID;
            IDataAssist provider = DefaultDataAccessProvider.NewDataAssist(Context);
            provider.ResetEntityCache(dwtableID, dataAreaCode);
        }
    }
}
