using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Caching;
using com.miletra.grid;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.Controls.Grid
{
    /// <summary>
    /// Model of a web grid form: LoadForm loads the grid of a form (LoadGridData, by default from
    /// GridDataSource) and gives its style to the client, LoadData gives the form's data
    /// (LoadFormData), and the "save" command hands the data the client posted to SaveFormData,
    /// whose answer is the CommandResult.
    /// </summary>
    public class GridForm<TProvider> : Model<TProvider>, IGrid
        where TProvider : IGridProvider
    {
        public const string SaveCommand = "save";

        protected int _formId;

        protected GridData gridData;

        /// <summary>
        /// Turns the loaded grid into HTML in the grid's mode.
        /// </summary>
        protected GridHtmlConvertor _convertor;

        public GridForm()
            : this(default(GridHtmlConvertor.ModeCode))
        {
        }

        public GridForm(GridHtmlConvertor.ModeCode mode)
        {
            _convertor = new GridHtmlConvertor(mode);
        }

        public GridForm(String name, ScopeCode scope)
            : base(name, scope)
        {
            _convertor = new GridHtmlConvertor(default(GridHtmlConvertor.ModeCode));
        }

        /// <summary>
        /// The cache of form data kept between requests under a tick (shared by all grid forms).
        /// </summary>
        public static Cache FromDataCache
        {
            get { return HttpRuntime.Cache; }
        }

        /// <summary>
        /// Answers the regions, data links and floating regions of the grid's cells, and loads the
        /// grid unless the form loads it itself; the convertor places the form's data by it.
        /// </summary>
        public IGridDataSource GridDataSource
        {
            get { return _gridDataSource; }
            set { _gridDataSource = value; _convertor.DataSource = value; }
        }

        private IGridDataSource _gridDataSource;

        /// <summary>
        /// The load settings of the form's data: paging, filter, outline, sorting and totaling by
        /// region, and the rows that failed the check.
        /// </summary>
        public FormSetting LoadDataSetting { get; set; } = new FormSetting();

        /// <summary>
        /// The id of the form loaded last.
        /// </summary>
        public virtual int FormId
        {
            get { return _formId; }
            set { _formId = value; }
        }

        /// <summary>
        /// Loads the grid of the form and gives it to the client as the form's style.
        /// </summary>
        public virtual void LoadForm(int formId)
        {
            _formId = formId;
            gridData = LoadGridData();
            Provider.FormStyle = gridData == null ? null : GridData.gridToBase64(gridData);
        }

        /// <summary>
        /// Gives the client the data of the form.
        /// </summary>
        public virtual void LoadData()
        {
            Provider.FormData = LoadFormData();
        }

        /// <summary>
        /// Loads data with the given load settings (paging, filter, sorting, ... as a FormSetting).
        /// </summary>
        public virtual void LoadData(Dictionary<string, object> loadDataSetting)
        {
            if (loadDataSetting != null)
            {
                LoadDataSetting = loadDataSetting as FormSetting ?? new FormSetting(loadDataSetting);
            }
            LoadData();
        }

        public virtual GridData LoadGridData()
        {
            return GridDataSource.LoadGridData();
        }

        protected virtual FormData LoadFormData()
        {
            return new FormData();
        }

        /// <summary>
        /// The data of the form to print; the form's data unless the form prints other data.
        /// </summary>
        protected virtual FormData LoadPrintFormData()
        {
            return LoadFormData();
        }

        /// <summary>
        /// Saves the data the client posted; true when it has been saved. The base grid saves
        /// nothing.
        /// </summary>
        protected virtual bool SaveFormData(FormData formData)
        {
            return false;
        }

        /// <summary>
        /// Saves the grid itself; true when it has been saved. The base grid saves nothing.
        /// </summary>
        protected virtual bool SaveGridData(GridData gridData)
        {
            return false;
        }

        /// <summary>
        /// The background colours of data links, by data link; the base grid colours none.
        /// </summary>
        protected virtual Dictionary<string, object> LoadDataLinkBackgroundColor()
        {
            return null;
        }

        /// <summary>
        /// Whether each data link can be edited, by data link; the base grid names none.
        /// </summary>
        protected virtual Dictionary<string, object> LoadDataLinkEditAble()
        {
            return null;
        }

        public virtual void Load()
        {
        }

        public virtual void Loaded()
        {
        }

        public virtual void Action(string name)
        {
        }

        public virtual IEnumerable<ResultData> GetScriptObjects()
        {
            yield break;
        }

        /// <summary>
        /// On "save" hands the posted form data to SaveFormData and sets its answer as the
        /// CommandResult; the posted data is not kept for a later request.
        /// </summary>
        public override void Command()
        {
            base.Command();
            if (Provider.CommandName == SaveCommand)
            {
                Provider.CommandResult = Provider.FormData != null && SaveFormData((FormData)Provider.FormData);
                Provider.FormData = null;
            }
        }
    }
}
