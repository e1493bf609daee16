/*
 * Holds the options for exporting or printing check results: check id, form id, formula id,
 * whether to show statistics, and an optional entity list. The constructor stores them in a
 * dictionary. Each getter converts its value on first read and caches it in a field, with IntNull
 * (-2) or false or null marking "not read yet".
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    /// <summary>
    /// 检查结果显示页面的参数
    /// </summary>
    public class ExportPrintOption
    {
        private const string StrListEntitys = "ListEntitys";
        private const string StrCheckId = "CheckId";
        private const string StrFormId = "FormId";
        private const string StrFmlId = "FmlId";
        private const string StrIsShowStastic = "IsShowStatistic";

        /// <summary>
        /// Sentinel for "not loaded"; a stored value of exactly -2 is re-read from the dictionary
        /// on every access.
        /// </summary>
        public const int IntNull = -2;
        private readonly Dictionary<string, object> _resultInfo;
        private int _checkId = IntNull;
        private string[] _entitys;
        private int _formId = IntNull;
        private int _fmlId = IntNull;
        private bool _isShowStatistic;

        /// <param name="checkId">CheckInfoId的值可以为负数</param>
        public ExportPrintOption(int checkId, int formId, int fmlId, bool isShowStatistic, string[] entitys)
        {
            // Capacity 5 matches the five keys stored. All values are kept as object and converted
            // later by the getters.
            _resultInfo = new Dictionary<string, object>(5)
                              {
                                  {StrCheckId, checkId},
                                  {StrFormId, formId},
                                  {StrFmlId, fmlId},
                                  {StrIsShowStastic, isShowStatistic},
                                  {StrListEntitys, entitys}
                              };
        }

        public int CheckId
        {
            get
            {
                if (_checkId == IntNull)
                {
                    Object checkId;
                    // The key is always present after construction, so this path only runs
                    // Convert.ToInt32 on the stored value.
                    _checkId = _resultInfo.TryGetValue(StrCheckId, out checkId) ? Convert.ToInt32(checkId) : IntNull;
                }
                return _checkId;
            }
        }

        /// <summary>
        /// 实体，可以为空
        /// </summary>
        public string[] Entitys
        {
            get
            {
                if(_entitys==null)
                {
                    object listEntity;
                    // A null entity list makes the getter return null on every read; it is not
                    // cached.
                    listEntity = _resultInfo.TryGetValue(StrListEntitys, out listEntity) ? listEntity : null;
                    if (listEntity == null) return null;
                    // Any IList works here, including a string[]. Each element becomes a string
                    // through ToString, so a null element would throw.
                    IList list = (IList)listEntity;
                    _entitys = new string[list.Count];
                    int i=0;
                    foreach (Object obj in list)
                    {
                        _entitys[i++] = obj.ToString();
                    }
                }
                return _entitys;
            }
        }

        /// <summary>
        /// 表单Id
        /// </summary>
        public int FormId
        {
            get
            {
                if (_formId == IntNull)
                {
                    object formId;
                    _formId = _resultInfo.TryGetValue(StrFormId, out formId) ? Convert.ToInt32(formId) : IntNull;
                }
                return _formId;
            }
        }

        /// <summary>
        /// 公式Id，可以为-1
        /// </summary>
        public int FmlId
        {
            get
            {
                if (_fmlId == IntNull)
                {
                    object fmlId;
                    _fmlId = _resultInfo.TryGetValue(StrFmlId, out fmlId) ? Convert.ToInt32(fmlId) : IntNull;
                }
                return _fmlId;
            }
        }

        /// <summary>
        /// 是否显示统计信息
        /// </summary>
        public bool IsShowStatistic
        {
            get
            {
                // Only false is re-read, so a false setting goes back to the dictionary on each
                // access, while true is cached.
                if (!_isShowStatistic)
                {
                    Object isShow;
                    _isShowStatistic = _resultInfo.TryGetValue(StrIsShowStastic, out isShow) && Convert.ToBoolean(isShow);

                }
                return _isShowStatistic;
            }
        }
    }
}
