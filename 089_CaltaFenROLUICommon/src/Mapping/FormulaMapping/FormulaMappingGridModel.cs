/*
 * Grid model for formula mapping whose rows come from a FormulaMappingGridSource built from the
 * FormulaValues of the formula init params. A MsgRefreshTable carrying this model's name creates
 * the source if needed, then loads the form layout for the source's form id, then the data. Saving
 * runs only through the static SaveFormData. It finds the model in the domain, requires FormData
 * already stored from the page, and hands it to the source with the form code and scheme id.
 */
using System;

namespace CaltaFen.ROL.UI.Common.Mapping.FormulaMapping
{
    using grid = global::com.miletra.grid;
    using CaltaFen.ROL.UI.Controls.Grid;

    using CaltaFen.ROL.UI.Model;
    using CaltaFen.ROL.UI.Common.Mapping.Msg;
    using CaltaFen.ROL.UI.Common.Mapping;
    using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;

    [CaltaFen.ROL.UI.Model.Common.ModelAttribute()]
    public class FormulaMappingGridModel : GridForm<IGridProvider>
    {
        private BaseMappingConst FormulaMappingConst
        {
            get { return BaseMappingConst.FormulaMappingConst; }
        }


        public static void SaveFormData(ModelDomain domain, string gridModelName, string formCode, int schemeId)
        {
            // A missing model with this name throws before the cast.
            if (domain[gridModelName] == null)
            {
                throw new NullReferenceException("沒有模型名称为：" + gridModelName + "的Grid模型");
            }

            // 将Form中的数据分解到MappingData中
            FormulaMappingGridModel model = (FormulaMappingGridModel)domain[gridModelName];

            if (model == null)
            {
                throw new InvalidCastException("模型名为：" + gridModelName + "的模型不是FormulaMappingGridModel类型");
            }

            // Provider.FormData must already hold the posted grid contents before this runs.
            if (model.Provider.FormData == null)
            {
                throw new NullReferenceException("无法保存数据，FormData为空，请先在脚本中调用StoreData()");
            }

            model.SaveFormData((FormData)model.Provider.FormData, formCode, schemeId);
        }

        public override void OnLoad(System.Web.HttpContext context)
        {
            Register<MsgRefreshTable>(new MessageListener<MsgRefreshTable>(OnRefreshTable));
        }

        void OnRefreshTable(object sender, MsgRefreshTable msg)
        {
            // Refresh messages meant for other grids are ignored.
            if (this.Name == msg.TableModelName)
            {
                FormulaArgConst.GetFormCode(this.Domain);
                FormulaArgConst.GetSchemeId(this.Domain);
                // The source is built once and kept on later refreshes.
                if (GridDataSource == null)
                {
                    // 为Grid设置或加载数据源
                    this.GridDataSource = GetFormulaGridSource();
                }
                // The form layout is loaded before the data, using the form id the source reports.
                LoadForm(GetFormId());
                LoadData();
            }
        }

        private int GetFormId()
        {
            // Like the two load overrides below, this needs a FormulaMappingGridSource and throws
            // ApplicationException for a null or different source.
            if (GridDataSource == null)
            {
                throw new ApplicationException("无法加载数据，原因数据为空");
            }
            else if (GridDataSource is FormulaMappingGridSource)
            {
                return ((FormulaMappingGridSource)GridDataSource).GetFormId();
            }
            else
            {
                throw new ApplicationException("无法加载数据，数据源类型错误");
            }
        }

        public override grid.GridData LoadGridData()
        {
            if (GridDataSource == null)
            {
                throw new ApplicationException("无法加载数据，原因数据为空");
            }
            else if (GridDataSource is FormulaMappingGridSource)
            {
                return ((FormulaMappingGridSource)GridDataSource).LoadGridData();
            }
            else
            {
                throw new ApplicationException("无法加载数据，数据源类型错误");
            }
        }

        protected override FormData LoadFormData()
        {
            if (GridDataSource == null)
            {
                throw new ApplicationException("无法加载数据，原因数据为空");
            }
            else if (GridDataSource is FormulaMappingGridSource)
            {
                return ((FormulaMappingGridSource)GridDataSource).LoadFormData();
            }
            else
            {
                throw new ApplicationException("无法加载数据，数据源类型错误");
            }
        }

        private FormulaMappingGridSource GetFormulaGridSource()
        {
            EntityInitParam initParam = FormulaMappingConst.GetInitParam();
            // The init params must be a FormulaInitParam; any other type throws
            // InvalidCastException.
            FormulaInitParam formulaInitParam = initParam as FormulaInitParam;
            if (formulaInitParam == null)
            {
                throw new InvalidCastException("initParam不是FormulaInitParam类型");
            }

            return new FormulaMappingGridSource(this, formulaInitParam.FormulaValues); 
        }

        protected override bool SaveFormData(FormData formData)
        {
            // The base save path is not used; saving needs a form code and a scheme id and goes
            // through the overload below.
            throw new NotImplementedException();
        }

        protected bool SaveFormData(FormData formData, string formCode, int schemeId)
        {
            // Creates the source on demand so a save works even if no refresh has run yet.
            if (GridDataSource == null)
            {
                this.GridDataSource = GetFormulaGridSource();
            }


            return ((FormulaMappingGridSource)GridDataSource).SaveFormData(formData, formCode, schemeId);
        }
    }
}
