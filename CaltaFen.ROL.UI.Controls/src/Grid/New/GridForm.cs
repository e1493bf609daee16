using System;
using System.Collections.Generic;
using com.miletra.grid;

namespace CaltaFen.ROL.UI.Controls.Grid.New
{
    /// <summary>
    /// Grid form of the engine's models (UI.Core): the same work as the web GridForm, with the
    /// form's style, data and command in the provider values under the web grid provider's names
    /// (FormStyle, FormData, CommandName, CommandResult). LoadForm loads the grid of a form
    /// (LoadGridData, by default from GridDataSource) and gives its style, LoadData gives the
    /// form's data (LoadFormData), and the "save" command hands the posted data to SaveFormData.
    /// </summary>
    public class GridForm : CaltaFen.ROL.UI.Core.Model, IGrid
    {
        public const string SaveCommand = "save";

        protected int _formId;

        protected GridData gridData;

        /// <summary>
        /// Turns the loaded grid into HTML in the grid's mode.
        /// </summary>
        protected GridHtmlConvertor _convertor = new GridHtmlConvertor(default(GridHtmlConvertor.ModeCode));

        private IGridDataSource _gridDataSource;

        /// <summary>
        /// Answers the regions, data links and floating regions of the grid's cells, and loads the
        /// grid unless the form loads it itself; the convertor places the form's data by it.
        /// </summary>
        public IGridDataSource GridDataSource
        {
            get { return _gridDataSource; }
            set { _gridDataSource = value; _convertor.DataSource = value; }
        }

        /// <summary>
        /// The load settings of the form's data: paging, filter, outline, sorting and totaling by
        /// region.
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
            Provider["FormStyle"] = gridData == null ? null : GridData.gridToBase64(gridData);
        }

        /// <summary>
        /// Gives the client the data of the form.
        /// </summary>
        public virtual void LoadData()
        {
            Provider["FormData"] = LoadFormData();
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

        /// <summary>
        /// The grid to print; the form's grid unless the form prints another.
        /// </summary>
        protected virtual GridData LoadPrintGridData()
        {
            return LoadGridData();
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
        /// Saves the posted data; true when it has been saved. The base grid saves nothing.
        /// </summary>
        protected virtual bool SaveFormData(FormData formData)
        {
            return false;
        }

        public virtual void Loaded()
        {
        }

        /// <summary>
        /// On "save" hands the posted form data to SaveFormData and sets its answer as the
        /// CommandResult; the posted data is not kept for a later request.
        /// </summary>
        public virtual void Command()
        {
            if (Convert.ToString(Provider["CommandName"]) == SaveCommand)
            {
                object posted = Provider["FormData"];
                IDictionary<string, object> values = posted as IDictionary<string, object>;
                FormData formData = posted as FormData ?? (values == null ? null : new FormData(values));
                Provider["CommandResult"] = formData != null && SaveFormData(formData);
                Provider["FormData"] = null;
            }
        }
    }
}
