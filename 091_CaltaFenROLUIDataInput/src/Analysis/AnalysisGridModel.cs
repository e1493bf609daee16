/*
 * Grid model that shows one row for each editable field of a new analysis entity, with the field
 * title in column 1 and an input in column 2. The task id, period and data area are read lazily
 * from the wizard's second result, an MSGTaskSelect, and cached in fields. The field list is
 * fetched once from AnalysisEntityHelper and cached in _values. LoadFormData fills the cells of
 * region "00", keyed by field ID, with default values. SaveFormData reads the cells back, rejects
 * a business key that already exists, and sends MsgGridSave, which AnalysisGridForm turns into the
 * step's result. EntityManageGridDataSource lays out the grid and maps each value cell to the same
 * region and field IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using com.miletra.grid;
using CaltaFen.Nep;
using CaltaFen.Nep.Rango;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Common.Wizard.Msg;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Grid088;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.DataGrid;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Wizard088;
using Newtonsoft.Json.Linq;
using com.miletra;

namespace CaltaFen.ROL.UI.DataInput.Analysis{
    [ModelAttribute]
    public  class AnalysisGridModel : GridForm
    {
        /// <summary>
        /// Stays null until GridValues is first read. It then holds the editable fields with their
        /// default values for the life of this model.
        /// </summary>
        private Dictionary<FieldDefine, object> _values;
        private int _analysisTaskId;
        private string _analysisPeriod;
        private string _analysisDataArea;

        /// <summary>
        /// The first read queries the task's fields through the helper. Later reads return the same
        /// dictionary, so the grid layout and the form data use one field order.
        /// </summary>
        private Dictionary<FieldDefine, object> GridValues
        {
            get
            {
                if (_values==null)
                {
                    AnalysisEntityHelper analysisEntityHelper =
                        new AnalysisEntityHelper(this.AnalysisTaskId, this.AnalysisPeriod, this.AnalysisDataArea);
                    _values = analysisEntityHelper.GetAnalysisEntityNewValue(base.Context);
                }

                return _values;
            }
        }

        

        /// <summary>
        /// Zero means "not read yet". The value then comes from the wizard's result at index 1 and
        /// is cached.
        /// </summary>
        private int AnalysisTaskId
        {
            get
            {
                if (this._analysisTaskId == 0)
                {
                    WizardForm wizard = base.Domain.FindModel<WizardForm>();
                    object[] returnValues = wizard.GetAllResultValue();
                    

                    //第二步的结果值，保存的是任务ID信息
                    MSGTaskSelect task = returnValues[1] as MSGTaskSelect;
                    // The as-cast yields null when that result is missing or is not an
                    // MSGTaskSelect. The model cannot work without it, so it throws.
                    if (task == null)
                    {
                        throw new NullReferenceException("AnaysisTaskId中，第一步结果值为空！无法得到分析任务ID");
                    }

                    _analysisTaskId = task.TaskId;
                }
                return _analysisTaskId;
            }
        }



        /// <summary>
        /// An empty string counts as "not read", so an empty period in the result is looked up
        /// again on every access.
        /// </summary>
        private string AnalysisPeriod
        {
            get
            {
                if (string.IsNullOrEmpty(this._analysisPeriod))
                {
                    WizardForm wizard = base.Domain.FindModel<WizardForm>();
                    object[] returnValues = wizard.GetAllResultValue();
                    //第二步的结果值，保存的是任务ID信息
                    MSGTaskSelect task = returnValues[1] as MSGTaskSelect;
                    if (task == null)
                    {
                        throw new NullReferenceException("AnaysisPeriod中，第一步结果值为空！无法得到分析任务时期");
                    }
                    _analysisPeriod = task.PeriodKeyData;
                }
                return _analysisPeriod;
            }
        }

        /// <summary>
        /// Read from the same MSGTaskSelect as the task and the period, and cached in the same way.
        /// </summary>
        private string AnalysisDataArea
        {
            get
            {
                if (string.IsNullOrEmpty(this._analysisDataArea))
                {
                    WizardForm wizard = base.Domain.FindModel<WizardForm>();
                    object[] returnValues = wizard.GetAllResultValue();

                    //第二步的结果值，保存的是任务ID信息
                    MSGTaskSelect task = returnValues[1] as MSGTaskSelect;
                    if (task == null)
                    {
                        throw new NullReferenceException("AnaysisDataArea中，第一步结果值为空！无法得到分析任务数据分区");
                    }
                    _analysisDataArea = task.DataAreaCode;
                }
                return _analysisDataArea;
            }
        }


        public override void OnLoad(HttpContext context)
        {
            base.OnLoad(context);
            // On the first request the grid data source is built from GridValues, which runs the
            // helper query. The form layout for the task and the data are then loaded. Postbacks
            // skip all of this.
            if (!base.IsPostBack)
            {
                base.GridDataSource = new EntityManageGridDataSource(this.GridValues);
                
                LoadForm(this.AnalysisTaskId);
                LoadData();
            }
        }

        /// <summary>
        /// The grid is created in DESIGN mode.
        /// </summary>
        public AnalysisGridModel() : base(GridHtmlConvertor.ModeCode.DESIGN)
        {
        }

        /// <summary>
        /// Looks up each field's cell in fixed region "00" by field ID, which is the same region
        /// and link id the data source gives column 2. DATETIME fields default to the current time
        /// as "yyyy-MM-dd HH:mm:ss" and DATE fields to "yyyy-MM-dd". Every other field gets its
        /// dictionary value, which is empty for a new entity.
        /// </summary>
        protected override FormData LoadFormData()
        {
            FormData result = new FormData();

            Dictionary<string,object> dictionary = (Dictionary<string,object>) result.Fixed;

            FormDataFixed fixedPart = (FormDataFixed) dictionary;

            
			
            var fIXED_group_2Part = (FormDataFixedRegion) (Dictionary<string,object>) fixedPart["00"];
            foreach (KeyValuePair<FieldDefine,object> pair in this.GridValues)
            {
                FormDataCell formDataCell = fIXED_group_2Part[pair.Key.ID.ToString()];
                switch (pair.Key.Type)
                {
                    case FieldType.DATETIME:
                        formDataCell.Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        break;
                    case FieldType.DATE:
                        formDataCell.Value = DateTime.Now.ToString("yyyy-MM-dd");
                        break;
                    default:
                        formDataCell.Value = pair.Value.ToString();
                        break;
                }
            }
            
            return result;
        }

        /// <summary>
        /// Reads and writes FxbZdm on the provider of the model registered under
        /// "AnalysisEntityGridForm". It throws if that model is missing, has no provider, or has a
        /// provider that does not implement IAnalysisGridProvider.
        /// </summary>
        private string FxZdm
        {
            get
            {
                if (base.Domain[AnalysisGridForm.GridFormModelName] == null)
                {
                    throw new NullReferenceException("没有找到Grid模型，无法获取分析封面！");
                }


                var model = base.Domain[AnalysisGridForm.GridFormModelName];

                if (model.Provider == null)
                {
                    throw new NullReferenceException("无法获取Grid模型提供器，无法获取分析封面！");
                }

                if (!(model.Provider is IAnalysisGridProvider))
                {
                    throw new ApplicationException("无法获取Grid模型提供器，类型不匹配，导致无法获取分析封面！");
                }
                var provider = model.Provider as IAnalysisGridProvider;
                
                return provider.FxbZdm;
            }
            set
            {
                if (base.Domain[AnalysisGridForm.GridFormModelName] == null)
                {
                    throw new NullReferenceException("没有找到Grid模型，无法获取分析封面！");
                }


                var model = base.Domain[AnalysisGridForm.GridFormModelName];

                if (model.Provider == null)
                {
                    throw new NullReferenceException("无法获取Grid模型提供器，无法获取分析封面！");
                }

                if (!(model.Provider is IAnalysisGridProvider))
                {
                    throw new ApplicationException("无法获取Grid模型提供器，类型不匹配，导致无法获取分析封面！");
                }
                var provider = model.Provider as IAnalysisGridProvider;

                provider.FxbZdm = value;
            }
        }

        /// <summary>
        /// Always sends a MsgGridSave, returning true only when the error text is empty. Any
        /// exception during reading or checking becomes the error text instead of propagating. If
        /// it happens before the dictionary is created, EntityFieldValues is sent as null.
        /// </summary>
        protected override bool SaveFormData(FormData formData)
        {
            string msg = string.Empty;
            // FxZdm is read outside the try block, so a missing grid model throws to the caller
            // instead of becoming the error text.
            var fxZdm = this.FxZdm;
            Dictionary<FieldDefine, object> fieldValues = null;
            try
            {
                FormDataFixed fixedPart = (FormDataFixed) (Dictionary<string,object>) formData.Fixed;
                var fIXED_group_2Part = (FormDataFixedRegion) (Dictionary<string,object>) fixedPart["00"];
                fieldValues = new Dictionary<FieldDefine, object>(this.GridValues.Count);
                
                foreach (KeyValuePair<FieldDefine,object> field in this.GridValues)
                {
                    // Cells are found by the same field ID keys that LoadFormData wrote. Each
                    // value goes into the new dictionary under its FieldDefine.
                    var cell = fIXED_group_2Part[field.Key.ID.ToString()];
                    fieldValues.Add(field.Key,cell.Value);
                }
                
                 
                AnalysisEntityHelper analysisEntityHelper =
                        new AnalysisEntityHelper(this.AnalysisTaskId, this.AnalysisPeriod, this.AnalysisDataArea);
                // Only the business key is checked here; nothing is saved. A key that is already
                // used becomes the error text, so the step fails.
                bool isExist = analysisEntityHelper.IsExistAnalysisEntity(fieldValues, base.Context);
                if (isExist)
                {
                    msg = "实体已经存在！请修改主代码！";
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }

            base.SendMessage(new MsgGridSave(){ErrorMsg = msg,FxZdm = fxZdm,EntityFieldValues = fieldValues});
            return string.IsNullOrEmpty(msg);
        }
    }

    /// <summary>
    /// Lays out a grid of n+1 rows and 3 columns for n fields. Row r (1..n) shows field r's title
    /// in column 1 and its input in column 2, and row 0 and column 0 stay empty. Fields are taken
    /// by position from the dictionary's key collection, in the same enumeration order the model
    /// uses.
    /// </summary>
    public class EntityManageGridDataSource : IGridDataSource, ITDAttributeAdapter
    {
        private Dictionary<FieldDefine, object> _fieldValues;
        private ICollection<FieldDefine> _fields;
        private bool _isPermillage;
        
        public EntityManageGridDataSource(Dictionary<FieldDefine, object> fieldValues)
        {
            this._fieldValues = fieldValues;
            _fields = fieldValues.Keys;
        }


        /// <summary>
        /// As an attribute adapter it supplies no attributes: reads return null and writes are
        /// ignored.
        /// </summary>
        public string GetAttrValue(GridData gridData, int rowNum, int colNum, string attrName)
        {
            return null;
        }

        public void SetAttrValue(GridData gridData, int rowNum, int colNum, string attrName, string attrValue)
        {
        }

        public bool IsPermillage
        {
            get { return this._isPermillage; }
            set { _isPermillage = value; }
        }

        /// <summary>
        /// Only rows 1..n in columns 1 and 2 belong to region "00". For example, with 3 fields,
        /// (3,2) gives "00", while (4,1) or (2,3) gives null.
        /// </summary>
        public string GetRegionId(GridData gridData, int rowNum, int colNum)
        {
            if (rowNum>0&&rowNum<=_fieldValues.Count&&colNum>0&&colNum<=2)
            {
                return "00";
            }
            return null;
        }

        /// <summary>
        /// Only column 2 links to data. Row r gives the ID of field r, so with 3 fields, (2,2)
        /// gives the second field's ID, the key LoadFormData and SaveFormData use.
        /// </summary>
        public string GetDataLinkId(GridData gridData, int rowNum, int colNum)
        {
            if (colNum == 2&&rowNum>0&&rowNum<=_fieldValues.Count)
            {
                return _fields.ElementAt(rowNum -1).ID.ToString();
            }
            return null;
        }

        public string GetFloadRegionId(GridData gridData, int rowNum, int colNum)
        {
            return null;
        }

        public string GetRegionKind(GridData gridData, int rowNum, int colNum)
        {
            return null;
        }

        public string[] AttributeNames { get{return null;} }

        public GridData LoadGridData()
        {
            int fieldColCount = 2;
            int rowCount = _fieldValues.Count;
            GridData gridData = new GridData();
            // One extra row and one extra column are added because the loops start at index 1. For
            // example, 4 fields give a 5×3 grid.
            gridData.RowCount = rowCount + 1;
            gridData.ColCount = fieldColCount + 1;
            for (int num = 1; num <= rowCount; num++)
            {
                FieldDefine fieldDefine = this._fields.ElementAt(num-1);
                // The first argument is the column. Column 1 holds the read-only title cell.
                GridCell gridCell = gridData.getCellEx(1, num);


                gridCell.FontColor = HtmlColor.Parse("#000000");
                gridCell.HorzAlign = 1;
                gridCell.CanInput = false;
                gridCell.CanRead = true;
                gridCell.CanModify = false;
                gridCell.CanWrite = false;
                gridCell.DataType = 1;
                gridCell.ShowText = fieldDefine.Title;
                gridData.setCell(1, num, gridCell);

                gridCell = gridData.getCellEx(2, num);
                gridCell.FontColor = HtmlColor.Parse("#000000");
                gridCell.HorzAlign = 1;
                if (fieldDefine.Type == FieldType.DATETIME|| fieldDefine.Type == FieldType.DATE)
                {
                    gridCell.CanInput = false;
                    gridCell.CanModify = false;
                    gridCell.CanWrite = false;
                }

                gridCell.CanInput = true;
                gridCell.CanRead = true;
                gridCell.CanModify = true;
                gridCell.CanWrite = true;
                // GetCellTypeByField returns 1 for every field, so value cells get the same data
                // type as the title cells.
                gridCell.DataType = (int)this.GetCellTypeByField(fieldDefine);
                gridData.setCell(2, num, gridCell);
            }
            return gridData;
        }

        private byte GetCellTypeByField(FieldDefine fieldDefine)
        {
            return 1;
        }
    }
}
