/*
 * Wraps a string-keyed dictionary that holds one formula's expression, message text, scene data,
 * expression type and task id, so one record can be passed around as plain dictionary data and
 * also read through typed properties. The constructors build a new dictionary. The implicit
 * conversion from a dictionary wraps an existing one without copying it, so writes through
 * SetTaskId land in that shared dictionary. The string getters convert their value once and cache
 * it, so an instance that has already read a key does not see later changes to it.
 * FormulaAccessList.Add stores these dictionaries in its formula list.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Public
{
    public class FormulaAccess
    {
        /// <summary>
        /// These are the dictionary keys. TaskIdName here is a different key from the "TaskId" that
        /// FormulaAccessList uses, while ETypeName is the same "EtypeName" key.
        /// </summary>
        public const string ErrorMsgName = "ErrorMsgsName";
        public const string SceneDataName = "SceneDatasName";
        public const string FormulaExprName = "FormulaExpr";
        public const string ETypeName = "EtypeName";
        public const string TaskIdName = "TaskIdName";
        Dictionary<string, object> _jsonData;
        string _ErrorMsg;
        string _SceneData;
        string _FormulaExpr;
        /// <summary>
        /// -1 marks a type that has not been read yet, so a stored type of -1 is converted again on
        /// every read.
        /// </summary>
        int _EType = -1;
        public FormulaAccess(Dictionary<string, object> jsonData)
        {
            _jsonData = jsonData;
        }

        /// <summary>
        /// The chained four-argument constructor must run first because it creates _jsonData; only
        /// then can the task id be added to it.
        /// </summary>
        public FormulaAccess(string formulaExpr, string errorMsg, string sceneData, ExprType etype, int taskId)
            : this(formulaExpr, errorMsg, sceneData, etype)
        {
            _jsonData[TaskIdName] = taskId;
        }

        public int TaskId
        {
            get
            {
                object o;
                // Unlike the other getters this value is not cached. It returns -1 both when the
                // key is missing and when the key holds null.
                if (_jsonData.TryGetValue(TaskIdName, out o) && o != null)
                {
                    // Convert.ToInt32 accepts a boxed int as well as a number from JSON.
                    return Convert.ToInt32(o);
                }
                return -1;
            }
        }
        public FormulaAccess(string FormulaExpr, string ErrorMsg, string SceneData, ExprType eType)
        {
            _jsonData = new Dictionary<string, object>();
            _jsonData[FormulaExprName] = FormulaExpr;
            _jsonData[ErrorMsgName] = ErrorMsg;
            _jsonData[SceneDataName] = SceneData;
            _jsonData[ETypeName] = eType;
        }

        /// <summary>
        /// adjustInfo is stored under the ErrorMsgName key, so it is read back through ErrorMsg.
        /// SceneData stays absent and returns null.
        /// </summary>
        public FormulaAccess(string FormulaExpr, string adjustInfo, ExprType eType)
        {
            _jsonData = new Dictionary<string, object>();
            _jsonData[FormulaExprName] = FormulaExpr;
            _jsonData[ErrorMsgName] = adjustInfo;
            _jsonData[ETypeName] = eType;
        }

        /// <summary>
        /// No message or scene data is stored, so ErrorMsg and SceneData both return null.
        /// </summary>
        public FormulaAccess(string FormulaExpr, ExprType eType)
        {
            _jsonData = new Dictionary<string, object>();
            _jsonData[FormulaExprName] = FormulaExpr;
            _jsonData[ETypeName] = eType;
        }

        public void SetTaskId(int taskId)
        {
            // _jsonData can only be null when the dictionary constructor is called directly with
            // null.
            if (_jsonData != null)
            {
                _jsonData[TaskIdName] = taskId;
            }
        }
        public string ErrorMsg
        {
            get
            {
                object errorMsg;
                if (!_jsonData.TryGetValue(ErrorMsgName, out errorMsg))
                {
                    return null;
                }
                // Null is returned only when the key is missing. After the first conversion, the
                // cached string is returned even if the dictionary entry changes.
                if (_ErrorMsg == null)
                {
                    _ErrorMsg = Convert.ToString(errorMsg);

                }
                return _ErrorMsg;
            }
        }

        public string SceneData
        {
            get
            {
                object errorMsg;
                if (!_jsonData.TryGetValue(SceneDataName, out errorMsg))
                {
                    return null;
                }
                if (_SceneData == null)
                {
                    _SceneData = Convert.ToString(errorMsg);
                }
                return _SceneData;
            }
        }


        public string FormulaExpr
        {
            get
            {
                object errorMsg;

                if (!_jsonData.TryGetValue(FormulaExprName, out errorMsg))
                {
                    return null;
                }
                if (_FormulaExpr == null)
                {
                    _FormulaExpr = Convert.ToString(errorMsg);
                }
                return _FormulaExpr;
            }
        }
        public ExprType EType
        {
            get
            {
                object errorMsg;
                // A missing type key throws instead of returning a default, because the ExprType
                // enum has no "unset" value that this getter could use.
                if (!_jsonData.TryGetValue(ETypeName, out errorMsg))
                {
                    throw new ApplicationException("未给公式类型赋值");

                }
                if (_EType == -1)
                {
                    _EType = Convert.ToInt32(errorMsg);
                }
                // The byte cast keeps only the low 8 bits of the stored int. For example, a stored
                // 2 becomes (ExprType)2.
                return (ExprType)((byte)_EType);
            }
        }

        #region 隐式转换
        /// <summary>
        /// This returns the backing dictionary itself, so changes made through either side are
        /// visible to the other.
        /// </summary>
        public static implicit operator Dictionary<string, object>(FormulaAccess formulaAccess)
        {
            if (formulaAccess == null) return null;
            return formulaAccess._jsonData;
        }

        /// <summary>
        /// This wraps the given dictionary without copying it.
        /// </summary>
        public static implicit operator FormulaAccess(Dictionary<string, object> jsonData)
        {
            if (jsonData == null) return null;
            return new FormulaAccess(jsonData);
        }
        #endregion
    }
}
