/*
 * Abstract base for mapping-table grid models. Subclasses supply the constants, the mapping data
 * and the grid data source. Changing the page sets the current page on the mapping data,
 * broadcasts MsgRefreshPage, and then calls RefreshUi, which assigns the source if needed and
 * loads the form before the rows. Adding items appends them and jumps to the last page. The static
 * SaveFormData finds a model by name in a ModelDomain and saves the FormData that a script has
 * already stored on its provider.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Common.Mapping.Msg;
using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.Common.Mapping
{
    /// <summary>
    /// 映射表格的gridmodel的基类，主要实现映射表格的通用功能
    /// </summary>
    [ModelAttribute]
    public abstract class MappingTableGridModel : GridForm<IGridProvider>, IMappingOperation
    {
        protected abstract BaseMappingConst BaseMappingConst
        {
            get;
        }

        protected abstract IMappingDataGeneral MappingDataSource
        {
            get;
        }

        /// <summary>
        /// Read by RefreshUi, GetFormId and SaveFormData. GetFormId reads it again on every call
        /// rather than using GridDataSource.
        /// </summary>
        protected abstract IMappingGridDataSource MappingGridDataSource
        {
            get;
        }

        public override void OnLoad(System.Web.HttpContext context)
        {
            base.OnLoad(context);

            // Only add-item messages are subscribed here; OnChangePage is protected so that a
            // subclass can register it.
            Register<MsgAddMappingItems>(OnAddMappingItems);
        }

        /// <summary>
        /// Fails in three distinct ways: no model under the name throws NullReferenceException, a
        /// model of another type throws InvalidCastException, and a null FormData means StoreData()
        /// was not called first.
        /// </summary>
        public static bool SaveFormData(ModelDomain domain, string gridModelName)
        {
            if (domain[gridModelName] == null)
            {
                throw new NullReferenceException("沒有模型名称为：" + gridModelName +
                                                   "的Grid模型");
            }
            var gridModel = (domain[gridModelName] as MappingTableGridModel);

            if (gridModel == null)
            {
                throw new InvalidCastException("模型名为：" + gridModelName +
                                               "的模型不是MappingTableGridModel类型");
            }

            if (gridModel.Provider.FormData == null)
            {
                throw new NullReferenceException("无法保存数据，FormData为空，请先在脚本中调用StoreData()");
            }

            return gridModel.SaveFormData((FormData)gridModel.Provider.FormData);
        }

        protected void OnChangePage(object sender, MsgPageChange msg)
        {
            // Only page changes addressed to this model's Name are handled.
            if (msg.SendSouceId == Name)//当前模型
            {
                ChangePage(msg.PageNum, MappingDataSource.TotalPage);
            }       
        }

        protected void OnAddMappingItems(object sender,MsgAddMappingItems msg)
        {
            AddMappingItems(msg.MappingItems);
        }

        /// <summary>
        /// The source is assigned lazily, then the form layout is loaded before the data, so rows
        /// are bound to a loaded form.
        /// </summary>
        public void RefreshUi()
        {
           if(GridDataSource == null)
           {
               GridDataSource = MappingGridDataSource;
           }

            LoadForm(GetFormId());
            LoadData();
        }

        protected int GetFormId()
        {
            return MappingGridDataSource.GetFormId();
        }

        #region MappingInterface
        public void AddMappingItems(List<KeyValue> addItems)
        {
            // Context is passed along so that the mapping data can use the current request when
            // storing the items.
            MappingDataSource.AddValues(addItems,Context);

            //反向获取页数信息，定位到最后一条数据上
            ChangePage(MappingDataSource.TotalPage - 1, MappingDataSource.TotalPage);
        }

        public void ChangePage(int pageNum, int totalPageCount)
        {
            MappingDataSource.CurrentPage = pageNum;

            // Listeners are told the new page before the grid reloads.
            SendMessage(new MsgRefreshPage(pageNum, totalPageCount, BaseMappingConst.ModelName));

            //放到最后，优先加载数据位置，在加载表格数据
            RefreshUi();
        }
        #endregion MappingInterface


        #region automatic method

        /// <summary>
        /// Requires GridDataSource to be set already, normally by RefreshUi; this method never
        /// creates one itself.
        /// </summary>
        public override com.miletra.grid.GridData LoadGridData()
        {
            if(GridDataSource == null)
            {
                throw new ApplicationException("无法加载数据，原因数据为空");
            }

            if (GridDataSource is IMappingGridDataSource)
            {
                var dataSource = GridDataSource as IMappingGridDataSource;
                return dataSource.LoadGridData() as com.miletra.grid.GridData;
            }
            else
            {
                throw new ApplicationException("无法加载数据，数据源类型错误");
            }
        }

        protected override FormData LoadFormData()
        {
            if(GridDataSource == null)
            {
                throw new ApplicationException("无法加载数据，原因数据为空");
            }

            if (GridDataSource is IMappingGridDataSource)
            {
                var dataSource = GridDataSource as IMappingGridDataSource;
                return dataSource.LoadFormData();
            }
            else
            {
                throw new ApplicationException("无法加载数据，数据源类型错误");
            }
        }
     

        protected override bool  SaveFormData(FormData formData)
        {
            // Always replaces the source with a freshly built one before saving, so any earlier
            // GridDataSource is discarded.
            GridDataSource = MappingGridDataSource;

            var dataSource = GridDataSource as IMappingGridDataSource;

            return dataSource.SaveFormData(formData);
        }

        #endregion 

    }
}
