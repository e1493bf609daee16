/*
 * Supplies the formula-entity settings for the mapping UI and works on formula mapping state kept
 * in the ASP.NET session. GetInitParam reads a FormulaInitParam stored under SessionSource.
 * Deleting, row clearing and saving to a file or a memory stream all act on that parameter's
 * FormulaValues, which is a FormulaMappingData. Row deletion takes the form code and scheme ID
 * from the ModelDomain through FormulaArgConst and validates them before clearing. The nested
 * FormDefineInfo and the two constants describe the pseudo-form with code "0" and ID 0, which
 * FormulaMappingData registers alongside the task's real forms.
 */
using System;
using System.Web;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
using CaltaFen.ROL.UI.Common.Mapping.Tool;
using CaltaFen.ROL.UI.Common.Mapping.FormulaMapping;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Authority;

namespace CaltaFen.ROL.UI.Common.Mapping.EntityMapping
{
    internal class FormulaMappingConst : BaseMappingConst
    {
        /// <summary>
        /// FormulaMappingData stores the pseudo-form under this code and builds it with
        /// FormDefine0Id. The pair must match what FormDefineInfo0 uses.
        /// </summary>
        internal const string FormDefine0Code = "0";
        internal const int FormDefine0Id = 0;

        /// <summary>
        /// Each FormulaMappingConst instance gets its own controllers from the factories when it is
        /// constructed.
        /// </summary>
        private CaltaFen.ROL.Definitions.IFormulaDefinitionsController _controller = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
        private CaltaFen.ROL.Definitions.IRunTimeViewController _viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

        /// <summary>
        /// 公式实体映射常量
        /// </summary>
        private class Const 
        {
            /// <summary>
            /// 实体映射模型类型
            /// </summary>
            public const string ModelName = "FormulaMappingModel";
            /// <summary>
            /// 客户端的模型类型
            /// </summary>
            public const string ClientModelName = "Client_FormulaMappingModel";
            /// <summary>
            /// 主页面所处的目录
            /// </summary>
            public const string BaseUrl = "~/Modules/Common/Mapping/FormulaMapping/";
            /// <summary>
            /// 公式实体类型
            /// </summary>
            public const string Type = "FormulaMapType";
            /// <summary>
            /// 表头-系统公式代码
            /// </summary>
            public const string FormulaTitle3 = "平台公式代码";
            /// <summary>
            /// 表头-公式标题
            /// </summary>
            public static readonly string FormulaTitle1;
            /// <summary>
            /// 表头-公式代码
            /// </summary>
            public static readonly string FormulaTitle2;
            /// <summary>
            /// Session资源名称
            /// </summary>
            public const string SessionSource = "FormulaSessionSource";
            /// <summary>
            /// INI对应的节点
            /// </summary>
            public const string IniSection = "Formula";
            
            /// <summary>
            /// Runs once, on first use of Const, so the two formula headers keep the portal title
            /// of that moment.
            /// </summary>
            static Const()
            {
                string pt = LoginOptions.PortalTitle;
                FormulaTitle1 = $"{pt}公式";
                FormulaTitle2 = $"{pt}公式代码";
            }
        }

        public override string ModelName => Const.ModelName;

        public override string BaseUrl => Const.BaseUrl;

        public override string ClientModelName => Const.ClientModelName;

        public override string Type => Const.Type;

        public override string WarningStr => "公式";

        public override string[] GridTitle
        {
            get { return new string[] { Const.FormulaTitle1, Const.FormulaTitle2, Const.FormulaTitle3 }; }
        }

        public override string SessionSource => Const.SessionSource;

        public override string IniSection => Const.IniSection;

        public override string CtrlPageName => "FormulaMapping.ascx";

        protected override BaseMappingConst BaseMapConst => BaseMappingConst.FormulaMappingConst;

        /// <returns>20---表示20页=20*99=1980行</returns>
        public override int GetPageCount() => 20;

        public override EntityInitParam GetInitParam()
        {
            // Outside an HTTP request HttpContext.Current is null, so there is no session to read
            // the mapping parameter from.
            if (HttpContext.Current == null)
                throw new NullReferenceException("Session为空，无法获取" + WarningStr + "映射数据");
            // This is a hard cast: a session value of another type throws InvalidCastException. A
            // missing entry comes back as null, which the next check handles.
            var param = (FormulaInitParam)HttpContext.Current.Session[SessionSource];
            if (param == null)
                throw new NullReferenceException("无法从Session获取参数");
            return param;
        }

        #region 删除功能
        /// <summary>
        /// 删除实体所有映射数据
        /// </summary>
        public override void DelAllData(ModelDomain domain)
        {
            // Clears the mapping values of every form in the session data. The domain argument
            // does not narrow the scope.
            var param = (FormulaInitParam)GetInitParam();
            param.FormulaValues.DelAllData();
        }

        public override void DelRow(ModelDomain domain, List<int> rows)
        {
            var param = (FormulaInitParam)GetInitParam();
            string formCode = FormulaArgConst.GetFormCode(domain);
            int schemeId = FormulaArgConst.GetSchemeId(domain);
            // The page size comes from the shared FormulaMappingConst instance, which returns 20,
            // as this class does.
            int pageCount = BaseMappingConst.FormulaMappingConst.GetPageCount();
            FormulaArgConst.CheckArgment(formCode, schemeId, pageCount);
            // The rows are display positions on the scheme's current page. FormulaMappingData
            // turns them into absolute indexes before clearing them.
            param.FormulaValues.SetRowValueNull(formCode, schemeId, pageCount, rows);
        }
        #endregion

        public override void SaveMappingDataToFile(string path)
        {
            // If there is no session data, nothing is saved, so no file is written.
            if (IsMappingDataNull())
                return;
            var param = (FormulaInitParam)GetInitParam();
            var data = param.FormulaValues;
            FormulaMappingDataManager.SaveDataToFile(data, path);
        }

        public override void SaveMappingDataToStream(ref System.IO.MemoryStream mappingDataStream)
        {
            // If there is no session data, the stream is left as it was passed in.
            if (IsMappingDataNull())
                return;
            var param = (FormulaInitParam)GetInitParam();
            var data = param.FormulaValues;
            FormulaMappingDataManager.SaveDataToFileStream(data, ref mappingDataStream);
        }

        public override bool IsMappingDataNull()
        {
            // Three cases count as no data: a missing session entry, a null parameter and a
            // FormulaInitParam whose FormulaValues is null.
            if (HttpContext.Current.Session[SessionSource] == null)
                return true;
            var param = (FormulaInitParam)HttpContext.Current.Session[SessionSource];
            if (param == null)
                return true;
            if (param.FormulaValues == null)
                return true;
            return false;
        }

        /// <summary>
        /// "公式映射"对应的表单信息
        /// </summary>
        internal class FormDefineInfo
        {
            /// <summary>
            /// One shared instance serves every request for the pseudo-form "0".
            /// </summary>
            private static readonly FormDefineInfo FormDefineInfo0 = new FormDefineInfo(0, FormDefine0Code);
            internal int Id { get; private set; }
            internal string Code { get; private set; }
            internal FormDefineInfo(int id, string code)
            {
                Id = id;
                Code = code;
            }

            /// <summary>
            /// 获取表单代码为"0"对应的FormDefineInfo实例
            /// </summary>
            internal static FormDefineInfo Get0FormDefineInfoInstance()
            {
                return FormDefineInfo0;
            }

            /// <summary>
            /// 检测表单代码是否为"0"
            /// </summary>
            /// <param name="formCode">表单代码</param>
            internal static bool Is0FormDefineInfo(string formCode)
            {
                // This is an ordinal string comparison against "0", so null or " 0" returns false.
                return formCode == FormDefine0Code;
            }
        }
    }
}
