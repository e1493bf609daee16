/*
 * Carries the serializable definition of a form within a task. It holds the task key, an
 * upper-cased code, titles and descriptive texts, a version flag, a form type, and raw binary,
 * spreadsheet and analysis payloads. The Code setter normalizes case on every assignment,
 * including the one inside CopyFrom. HasFormData derives from FormType whether the form holds
 * data. CheckAndComplete runs the base checks, then enforces empty, length and code-pattern rules
 * on the text fields, with the code capped at 20 characters. CopyFrom overwrites this form from
 * another one, including its ID.
 */
using System;
using System.Data.Common;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 表单定义
    /// </summary>
    [Serializable]
    public class FormDefine : BaseDefine
    {
        private int _TaskId;
        /// <summary>
        /// Starts as null; the setter keeps null and empty values unchanged and upper-cases
        /// anything else.
        /// </summary>
        private String _Code = null;
        private string _SubTitle;
        private string _Description;
        private string _SerialNumber;
        private string _MeasureUnit;
        private string _ActiveCondition;
        private string _FillingGuide;
        private string _TextData;
        private byte[] _BinaryData;
        private byte[] _XlsData;
        private byte[] _analData;
        private string _VersionFlag;
        private FormType _FormType;

        /// <summary>
        /// 任务主键
        /// </summary>
        public int TaskId
        {
            // Stored and copied only; CheckAndComplete does not check the task key.
            get { return _TaskId; }
            set { _TaskId = value; }
        }

        /// <summary>
        /// 表单代码―不能超过20个数字字母
        /// </summary>
        public String Code
        {
            get { return _Code; }
            set
            {
                // Null or empty values are stored as they are, because calling ToUpper on null
                // would throw. Any other value is upper-cased, so 'ab12' is stored as 'AB12', and
                // later checks see only the upper-case form.
                if (String.IsNullOrEmpty(value)) _Code = value;
                else _Code = value.ToUpper();
            }
        }

        /// <summary>
        /// 副标题
        /// </summary>
        public string SubTitle
        {
            get { return _SubTitle; }
            set { _SubTitle = value; }
        }

        /// <summary>
        ///表单描述
        /// </summary>
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        /// <summary>
        ///表单编号 
        /// </summary>
        public string SerialNumber
        {
            get { return _SerialNumber; }
            set { _SerialNumber = value; }
        }

        /// <summary>
        ///表单计量单位 
        /// </summary>
        public string MeasureUnit
        {
            get { return _MeasureUnit; }
            set { _MeasureUnit = value; }
        }

        /// <summary>
        ///表单可用条件 
        /// </summary>
        public string ActiveCondition
        {
            get { return _ActiveCondition; }
            set { _ActiveCondition = value; }
        }

        /// <summary>
        /// 填表说明
        /// </summary>
        public string FillingGuide
        {
            get { return _FillingGuide; }
            set { _FillingGuide = value; }
        }

        /// <summary>
        /// "逗号分隔" 表单文本定义（用于轻量的，非表格型的，不含样式只有文字的）
        /// 短文本文件-文本块
        /// </summary>
        public string TextData
        {
            // Limited to 1000 characters by CheckAndComplete.
            get { return _TextData; }
            set { _TextData = value; }
        }

        /// <summary>
        /// 控件定义二进制文件，如果是设定类型为输入表，报表类型也可以是用在报表中的表单类型
        /// 大文本文件-文本块
        /// </summary>
        public byte[] BinaryData
        {
            // Stored as the given array reference; CopyFrom shares the same array with the source
            // rather than duplicating it.
            get { return _BinaryData; }
            set { _BinaryData = value; }
        }

        public byte[] XlsData
        {
            // No length or content check applies to this payload.
            get { return _XlsData; }
            set { _XlsData = value; }
        }

        public byte[] AnalData
        {
            // Like BinaryData and XlsData, this holds whatever array reference was last assigned.
            get { return _analData; }
            set { _analData = value; }
        }

        /// <summary>
        ///表单版本号 
        /// </summary>
        public string VersionFlag
        {
            get { return _VersionFlag; }
            set { _VersionFlag = value; }
        }

        public FormType FormType
        {
            // Copied by CopyFrom and read by HasFormData; CheckAndComplete does not validate it.
            get { return _FormType; }
            set { _FormType = value; }
        }

        /// <summary>
        /// 取得或设置表单定义的更新时间
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// 取得或设置表单定义的服务器编码
        /// </summary>
        public String ServerCode { get; set; }

        /// <summary>
        /// 公式方案是否共享
        /// </summary>
        public bool FormulaShare { get; set; }

        public String FetchCondition { get; set; }

        /// <summary>
        /// 表单数据是否表中
        /// </summary>
        public bool BigDataChanged { get; set; }

        /// <summary>
        /// 返回是否有数据表 
        /// </summary>
        /// <returns></returns>
        public bool HasFormData()
        {
            // Only fixed and float forms report that they hold form data; every other form type
            // returns false.
            return FormType == FormType.ft_FixForm || FormType == FormType.ft_FloatForm;
        }


        /// <summary>
        /// 检查和补全
        /// </summary>
        public override void CheckAndComplete()
        {
            // The base checks run before the form rules below.
            base.CheckAndComplete();
            DefinitionCheck.StringEmptyCheck("表单定义检查错误", "表单标题", this.Title);
            DefinitionCheck.StringLenCheck("表单定义检查错误", "表单标题", 1, 300, this.Title);
            DefinitionCheck.StringLenCheck("表单定义检查错误", "表单副标题", 0, 300, SubTitle);
            DefinitionCheck.StringLenCheck("表单定义检查错误", "表单描述", 0, 1000, Description);
            // Code gets an empty check, a 1 to 20 length rule and a pattern test against
            // DefinitionCheck.DefCodeCheckRule. Because the setter has already upper-cased it, the
            // pattern sees the upper-case form.
            DefinitionCheck.StringEmptyCheck("表单定义检查错误", "表单代码", Code);
            DefinitionCheck.StringLenCheck("表单定义检查错误", "表单代码", 1, 20, Code);
            DefinitionCheck.StringCodeCheck("表单定义检查错误", "表单代码",
                DefinitionCheck.DefCodeCheckRule, Code);

            DefinitionCheck.StringLenCheck("表单定义检查错误", "表单编号", 0, 1000, SerialNumber);
            DefinitionCheck.StringLenCheck("表单定义检查错误", "表单计量单位", 0, 1000, MeasureUnit);
            DefinitionCheck.StringLenCheck("表单定义检查错误", "表单可用条件", 0, 4000, ActiveCondition);
            // TextData and VersionFlag share the 1000-character ceiling used for the serial number
            // and measure unit, while ActiveCondition allows 4000. FillingGuide has no length rule
            // at all.
            DefinitionCheck.StringLenCheck("表单定义检查错误", "表单文本信息", 0, 1000, TextData);
            DefinitionCheck.StringLenCheck("表单定义检查错误", "表单版本号", 0, 1000, VersionFlag);
        }

        /// <summary>
        /// 拷贝属性
        /// </summary>
        /// <param name="form"></param>
        public void CopyFrom(FormDefine form)
        {
            // Byte arrays are assigned by reference. After copying, both forms point at the same
            // BinaryData, XlsData and AnalData arrays, and a change to an element shows in both.
            this.ActiveCondition = form.ActiveCondition;
            this.BinaryData = form.BinaryData;
            // Goes through the Code setter again, which re-applies upper-casing.
            this.Code = form.Code;
            this.Description = form.Description;
            this.FillingGuide = form.FillingGuide;
            // Reads the source's _ID field directly and writes it to this form's base field, so
            // the copy takes over the source's identity.
            this._ID = form._ID;
            this.MeasureUnit = form.MeasureUnit;
            this.SerialNumber = form.SerialNumber;
            this.SubTitle = form.SubTitle;
            this.TextData = form.TextData;
            this.VersionFlag = form.VersionFlag;
            this.XlsData = form.XlsData;
            this.AnalData = form.AnalData;
            this.Title = form.Title;
            this.Order = form.Order;
            this.FormType = form.FormType;
            this.TaskId = form.TaskId;
            this.AnalData = form.AnalData;
            this.FormulaShare = form.FormulaShare;
            this.FetchCondition = form.FetchCondition;
            this.ServerCode = form.ServerCode;
            this.UpdateTime = form.UpdateTime;
            this.BigDataChanged = form.BigDataChanged;
        }
    }
}
