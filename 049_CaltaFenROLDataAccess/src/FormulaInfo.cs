/*
 * Snapshot of a formula definition's ID, form ID, code and check kind, plus helpers that build
 * error titles from the check kind. All properties except ContainsExistData are fixed at
 * construction. Titles come from two static tables, one for the sign and one for the prompt, each
 * filled for Must, Should and MayNot; any other kind makes the lookups throw
 * NotSupportedException.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>公式基本信息</summary>
    public class FormulaInfo
    {
        /// <summary>公式ID</summary>
        public int FmlId
        {
            get
            {
                return m_fmlId;
            }
            private set
            {
                m_fmlId = value;
            }
        }
        /// <summary>公式所属的报表ID</summary>
        public int FormId
        {
            get
            {
                return m_formId;
            }
            private set
            {
                m_formId = value;
            }
        }
        /// <summary>公式编码</summary>
        public string FmlCode
        {
            get { return m_fmlCode; }
            private set { m_fmlCode = value; }
        }
        /// <summary>公式涉及的数据是否都有数据</summary>
        public bool ContainsExistData
        {
            get { return m_containsExistData; }
            set { m_containsExistData = value; }
        }
        /// <summary>公式检查类型</summary>
        public FormulaCheckKind CheckKind
        {
            get { return m_checkKind; }
            private set { m_checkKind = value; }
        }

        public FormulaDefine FormulaDefine
        {
            get { return m_formulaDefine; }
            private set { m_formulaDefine = value; }
        }

        public FormulaInfo(FormulaDefine formulaDefine)
        {
            // The argument is read directly, so a null formulaDefine fails here with
            // NullReferenceException. ID, FormID, Code and CheckType are copied once.
            FmlId = formulaDefine.ID;
            FormId = formulaDefine.FormID;
            FmlCode = formulaDefine.Code;
            CheckKind = formulaDefine.CheckType;
            FormulaDefine = formulaDefine;
        }

        public string GetErrorTitle(int errorIndex)
        {
            // Prefixes the title with the index in full-width brackets; for example, index 3 gives
            // 【3】 followed by the title for this formula's kind.
            return string.Format("【{0}】{1}", errorIndex, GetErrorTitle());
        }

        public string GetErrorTitle()
        {
            return GetErrorTitle(CheckKind);
        }

        /// <summary>
        /// Capacity 3 matches the three kinds added in the static constructor.
        /// </summary>
        internal static Dictionary<FormulaCheckKind, string> _SignDic = new Dictionary<FormulaCheckKind, string>(3);
        internal static Dictionary<FormulaCheckKind, string> _PromptDic = new Dictionary<FormulaCheckKind, string>(3);
        static FormulaInfo()
        {
            // Must and Should share the sign X and differ only by prompt; MayNot uses a full-width
            // question mark.
            _SignDic.Add(FormulaCheckKind.Must, "X");
            _SignDic.Add(FormulaCheckKind.Should, "X");
            _SignDic.Add(FormulaCheckKind.MayNot, "？");

            _PromptDic.Add(FormulaCheckKind.Must, "请修改");
            _PromptDic.Add(FormulaCheckKind.Should, "请检查");
            _PromptDic.Add(FormulaCheckKind.MayNot, "请核实");
        }

        public static string GetErrorTitle(FormulaCheckKind checkKind)
        {
            return string.Format("\u3000- {0}\u3000{1}\u3000\u3000", GetErrorSign(checkKind), GetErrorContent(checkKind));
        }

        public static string GetErrorTitle(int errorIndex, FormulaCheckKind checkKind)
        {
            return string.Format("【{0}】{1}", errorIndex, GetErrorTitle(checkKind));
        }


        public static string GetErrorSign(FormulaCheckKind formulaCheckKind)
        {
            string signStr;
            // An unknown kind throws NotSupportedException carrying the kind's name instead of
            // returning null.
            if (_SignDic.TryGetValue(formulaCheckKind, out signStr))
            {
                return signStr;
            }
            else
            {
                throw new System.NotSupportedException(formulaCheckKind.ToString());
            }
        }

        public static string GetErrorContent(FormulaCheckKind formulaCheckKind)
        {
            string promptStr;
            if (_PromptDic.TryGetValue(formulaCheckKind, out promptStr))
            {
                return promptStr;
            }
            else
            {
                throw new System.NotSupportedException(formulaCheckKind.ToString());
            }
        }

        #region 私有变量
        /// <summary>公式ID</summary>
        private int m_fmlId;
        /// <summary>公式所属的报表ID</summary>
        private int m_formId;
        /// <summary>公式编码</summary>
        private string m_fmlCode;
        /// <summary>公式是否有数据</summary>
        private bool m_containsExistData;
        /// <summary>公式检查类型</summary>
        private FormulaCheckKind m_checkKind;

        private FormulaDefine m_formulaDefine = null;
        #endregion
    }
}
