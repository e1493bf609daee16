/*
 * Loads form data and form parameters through the model set up in the designer. Callers' inputs
 * are stored in bound properties, a named model action is run, and the result is read back from a
 * bound property. LoadData also adds a second model for the length of the call and removes it
 * afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.DataInput.New.FormEditor;
using com.miletra.expression.common;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.DataBind;
using CaltaFen.ROL.UI.Window.EntityDataLocate;

namespace CaltaFen.ROL.CS.DataInput.FormEditor
{
    using ModelDefine = CaltaFen.ROL.UI.Window.Core.ModelDefine;
    public partial class FormEditorHelper: CaltaFen.ROL.UI.Window.UIControl
    {
        /// <summary>
        /// Backing field for RegionDataLoadInfo, which the designer binds to the provider.
        /// </summary>
        private RegionDataLoadInfo _regionLoadinfo;

        public FormEditorHelper()
        {
            InitializeComponent();
        }

        public int FormId { get; set; }

        public ArrayList FloatDatas { get; set; }

        public RegionDataLoadInfo RegionDataLoadInfo
        {
            get
            {
                return this._regionLoadinfo;
            }
            set
            {
                this._regionLoadinfo = value;
            }
        }

        public FormParaPackage FormPara { get; set; }

        public NameValueSet EntityKeys { get; set; }

        public string AreaCode { get; set; }

        public int TaskId { get; set; }

        public Dictionary<int, string> RowFilter { get; set; }

        /// <summary>
        /// Adds the editor model only when the designer's single model is the only one present, so
        /// a repeated call never adds a second copy.
        /// </summary>
        private void AddEditorModel()
        {
            if (base.Models.Count == 1)
            {
                this.Models.Add(
                    new ModelDefine
                        {
                            ModelType = "ModelTFormEditor",
                    Name = "ModelNFormEditor",
                            Provider = new ProviderSource(),
                    ProviderType = "UI.CS.DataInput.FormEditor.Provider",
                            State = ModelStateCode.None
                        });
            }
        }

        /// <summary>
        /// Removes index 1 only when exactly two models exist, which undoes AddEditorModel without
        /// touching the designer's model.
        /// </summary>
        private void RemoveEditorModel()
        {
            if (base.Models.Count == 2)
            {
                base.Models.RemoveAt(1);
            }
        }

        public FormDataFloadRegion LoadData(string areaCode, int taskId, int formId, NameValueSet entityKey, RegionDataLoadInfo regionLoadInfo, Dictionary<int, string> rowFilter)
        {
            // The model is added before the try, so the finally removes it on success and on
            // failure alike.
            AddEditorModel();
            try
            {
                this.EntityKeys = entityKey;
                this.AreaCode = areaCode;
                this.TaskId = taskId;
                this.FormId = formId;
                this.RegionDataLoadInfo = regionLoadInfo;
                this.RowFilter = rowFilter;
                this.FormPara = null;
                this.Action("ModelNFormEditorHelper.GetFloatDatas");
                // If the action leaves FloatDatas null, ToArray throws and the catch returns null,
                // as it does for any other failure.
                return new FormDataFloadRegion(this.FloatDatas.ToArray());
            }
            catch
            {
                return null;
            }
            finally
            {
                RemoveEditorModel();
            }
        }

        public FormParaPackage LoadPara(int formId)
        {
            // Only FormId is set; the data-loading inputs are cleared so earlier LoadData values
            // are not sent with this action.
            this.FormId = formId;
            this.RowFilter = null;
            this.FloatDatas = null;
            this.RegionDataLoadInfo = null;
            this.EntityKeys = null;
            // The binding drops a null answer, so an unknown form would return the last form loaded.
            this.FormPara = null;
            this.Action("ModelNFormEditorHelper.GetFormParas");
            return this.FormPara;
        }
    }
}
