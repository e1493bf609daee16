/*
 * Provides the BBLX picker. BBLXTableDetaSet loads every row of the table that owns the BBLX field
 * and yields one BBLXTableItem per row, followed by a success marker. On submit,
 * SelectEntitys_BBLXModel reads the selected rows from the table model registered under a fixed
 * name. It sends their keys, together with the provider's settings, in an MSGSelectEntitys_BBLX
 * message.
 */
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Exceptions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.EntityTree
{
    public  class BBLXTableItem : WebTableItem
    {
        public string BBLXKey { get; set; }
        public string BBLXTitle { get; set; }
    }

    [CaltaFen.ROL.UI.Model.Common.Model]
    public class BBLXTableDetaSet : CaltaFen.ROL.UI.Controls.Data.WebDataSet, IResultScriptModel
    {
        public override IEnumerable<ResultData> GetScriptObjects()
        {
            FieldDefine bblxFieldDefine = EntityUtil.GetBBLXFieldDefine();
            // Rows are read through the owning table's default view at DateTime.Now, whereas the
            // export helper uses TableDefine.DateVersionForAll.
            IEntityQuery bblxQuery = EntityUtil.NewEntityQuery(Context, EntityUtil.GetDefaultView(bblxFieldDefine.OwnerTableID), System.DateTime.Now);
            IEntityTable bblxTable = bblxQuery.ExecuteReader(Context);
           
            // Because this is an iterator, the query runs only when enumeration starts. The using
            // block disposes the table after the last item, or earlier if the enumerator is
            // disposed first.
            using (bblxTable)
            {
                ICollection<IDataRow> allBBLXRows = bblxTable.GetAllRows();
                for (int i = 0; i < allBBLXRows.Count; i++)
                {
                    BBLXTableItem item = new BBLXTableItem();
                    // The entity key serves both as the row id Gid and as BBLXKey, so OnSubmit can
                    // recover the keys from the Gid of the selected rows.
                    item.Gid = allBBLXRows.ElementAt(i).EntityKeyData;
                    item.BBLXKey = allBBLXRows.ElementAt(i).EntityKeyData;
                    item.BBLXTitle = allBBLXRows.ElementAt(i).RowCaption;
                    yield return item;
                }
                // The success marker follows the last row, and it is the only item yielded when
                // the table is empty.
                yield return DataItem.ON_SUCCESS;
            }
        }
    }

    [CaltaFen.ROL.UI.Model.Common.Model]
    public class BBLXTableModel : WebTable
    {
        
    }


    public class SelectEntitys_BBLXProvider : ISelectEntitys_BBLXProvider
    {
        public string OperateName { get; set; }
        public bool FromCurrent { get; set; }
        public string PrefixModelName { get; set; }
    }

    [CaltaFen.ROL.UI.Model.Common.Model]
    public class SelectEntitys_BBLXModel : Model<ISelectEntitys_BBLXProvider>, ISelectEntitys_BBLXModel
    {
        private const string BBLXTableModelName = "SelectEntitys_BBLXTable";
        public void OnSubmit()
        {
            // The table model must be registered in Domain under this name as a BBLXTableModel;
            // otherwise model is null and reading its Provider throws.
            BBLXTableModel model = Domain[BBLXTableModelName] as BBLXTableModel;
            string[] selectedKeys = new string[model.Provider.SelectedKeys.Length];
            for (int i = 0; i < model.Provider.SelectedKeys.Length; i++)
            {
                selectedKeys[i] = model.Provider.SelectedKeys[i].Gid;
            }
            SendMessage(new MSGSelectEntitys_BBLX{OperateName = Provider.OperateName, BBLXKeys = selectedKeys,FromCurrent = Provider.FromCurrent,ModelPrefixName = Provider.PrefixModelName});
        }
    }


    public class MSGSelectEntitys_BBLX
    {
        public string OperateName
        {
            get;
            set;
        }
        public string[] BBLXKeys
        {
            get;
            set;
        }
        public bool FromCurrent
        {
            get;
            set;
        }
        public string ModelPrefixName { get; set; }
    }
}
