/*
 * Holds the inputs of a participant strategy: entity codes as strings, role and user keys as ints,
 * and one user key for an entity. It converts them to and from a bracketed text form. ToString
 * writes only the sections selected by a ParticipantStrategyParameterType flag set, always in the
 * order En, Ro, Us, UsFE, for example "En[A01;B02]Ro[3;5]". Parse reads back every section whose
 * mark appears, whatever flags produced the string, and Check validates a string against a flag
 * set without building a collection. All three locate a section by the first occurrence of its
 * mark and end it at the next "]".
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaltaFen.ROL.Workflow.Participant
{
    /// <summary>
    /// 参与者策略参数集合类
    /// </summary>
    public class ParticipantStrategyParameterCollection
    {
        #region 参数标识符定义
        /// <summary>
        /// 单位编码标识
        /// </summary>
        private static readonly string EntityMark = "En";
        /// <summary>
        /// 职务编码标识
        /// </summary>
        private static readonly string RoleMark = "Ro";
        /// <summary>
        /// 用户编码标识
        /// </summary>
        private static readonly string UserMark = "Us";
        /// <summary>
        /// 单位编码对象的用户编码标识
        /// </summary>
        private static readonly string UserForEntityMark = "UsFE";
        /// <summary>
        /// 左参数类型符号
        /// </summary>
        private static readonly string TypeSeparator_Left = "[";
        /// <summary>
        /// 右参数类型符号
        /// </summary>
        private static readonly string TypeSeparator_Right = "]";
        /// <summary>
        /// 多值参数分隔符
        /// </summary>
        private static readonly string MultiSeparator = ";";
        #endregion 参数标识符定义

        /// <summary>
        /// 单位编码集合
        /// </summary>
        private List<string> _entityKeys = new List<string>();
        /// <summary>
        /// The setter does not replace the list: it appends each new value not already present, so
        /// assigning {"A","B"} to a list holding {"B"} leaves {"B","A"}. The getter returns the
        /// live list, and values added through it are not checked for duplicates.
        /// </summary>
        public List<string> EntityKeys
        {
            get { return this._entityKeys; }
            set
            {
                foreach (string v in value)
                {
                    if (!this._entityKeys.Contains(v))
                    {
                        this._entityKeys.Add(v);
                    }
                }
            }
        }

        /// <summary>
        /// 职务编码集合
        /// </summary>
        private List<int> _roleKeys = new List<int>();
        /// <summary>
        /// Merges like EntityKeys: assigned values are appended to the existing list unless already
        /// present.
        /// </summary>
        public List<int> RoleKeys
        {
            get { return this._roleKeys; }
            set
            {
                foreach (int v in value)
                {
                    if (!this._roleKeys.Contains(v))
                    {
                        this._roleKeys.Add(v);
                    }
                }
            }
        }

        /// <summary>
        /// 用户编码集合
        /// </summary>
        private List<int> _userKeys = new List<int>();
        /// <summary>
        /// Same merge rule as RoleKeys. Parse adds through the getter, so "Us[1;1]" yields {1, 1}.
        /// </summary>
        public List<int> UserKeys
        {
            get { return this._userKeys; }
            set
            {
                foreach (int v in value)
                {
                    if (!this._userKeys.Contains(v))
                    {
                        this._userKeys.Add(v);
                    }
                }
            }
        }
        /// <summary>
        /// 单位编码对象的用户编码
        /// </summary>
        public int UserKeyForEntity { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ParticipantStrategyParameterCollection()
        {
            // With the merging setters these assignments add nothing, since the fields already
            // start as empty lists. The net effect is three empty lists and UserKeyForEntity 0.
            this.EntityKeys = new List<string>();
            this.RoleKeys = new List<int>();
            this.UserKeys = new List<int>();
            this.UserKeyForEntity = 0;
        }

        /// <summary>
        /// 取得当前参数集合的字符串形式
        /// </summary>
        /// <param name="parameterTypes">需要字符串化的参数类型的组合(数组) 如:ParticipantStrategyParameterType.ENTITYS | ParticipantStrategyParameterType.ROLES</param>
        /// <returns>当前参数集合的字符串形式</returns>
        public string ToString(int parameterTypes)
        {
            // Builds the text by concatenation in a fixed section order; flags that are not
            // selected produce no section at all.
            String paramStr = String.Empty;

            // IncludeParameterType throws only for an unknown single flag, and all four flags used
            // here are defined, so this test just reads one bit of parameterTypes.
            if (ParticipantStrategyParameterType.IncludeParameterType(parameterTypes, ParticipantStrategyParameterType.ENTITYS))
            {
                paramStr += string.Format("{0}{1}", EntityMark, TypeSeparator_Left);
                foreach (String v in this.EntityKeys)
                {
                    paramStr += string.Format("{0}{1}", v, MultiSeparator);
                }
                if (EntityKeys.Count > 0)
                {
                    // Drops the trailing ";" added after the last key. With no keys nothing was
                    // added, so the section stays "En[]".
                    paramStr = paramStr.Substring(0, paramStr.Length - 1);
                }
                paramStr += TypeSeparator_Right;
            }

            if (ParticipantStrategyParameterType.IncludeParameterType(parameterTypes, ParticipantStrategyParameterType.ROLES))
            {
                paramStr += string.Format("{0}{1}", RoleMark, TypeSeparator_Left);
                foreach (int v in this.RoleKeys)
                {
                    paramStr += string.Format("{0}{1}", v, MultiSeparator);
                }
                if (RoleKeys.Count > 0)
                {
                    paramStr = paramStr.Substring(0, paramStr.Length - 1);
                }
                paramStr += TypeSeparator_Right;
            }

            if (ParticipantStrategyParameterType.IncludeParameterType(parameterTypes, ParticipantStrategyParameterType.USERS))
            {
                paramStr += string.Format("{0}{1}", UserMark, TypeSeparator_Left);
                foreach (int v in this.UserKeys)
                {
                    paramStr += string.Format("{0}{1}", v, MultiSeparator);
                }
                if (UserKeys.Count > 0)
                {
                    paramStr = paramStr.Substring(0, paramStr.Length - 1);
                }
                paramStr += TypeSeparator_Right;
            }

            // Writes a single value with no separator, e.g. "UsFE[7]", and "UsFE[0]" when no user
            // key was set.
            if (ParticipantStrategyParameterType.IncludeParameterType(parameterTypes, ParticipantStrategyParameterType.USER_FOR_ENTITY))
            {
                paramStr += string.Format("{0}{1}", UserForEntityMark, TypeSeparator_Left);
                paramStr += UserKeyForEntity;
                paramStr += TypeSeparator_Right;
            }

            // Returns an empty string when parameterTypes selects none of the four flags.
            return paramStr;
        }

        /// <summary>
        /// 解析参数字符串成为参数集合
        /// </summary>
        /// <param name="parameterStr">参数字符串</param>
        /// <returns>参数集合</returns>
        public static ParticipantStrategyParameterCollection Parse(string parameterStr)
        {
            //实例化对象
            var parameterCollection = new ParticipantStrategyParameterCollection();

            #region 解析单位参数
            //解析单位编码集合
            if (parameterStr.Contains(EntityMark))
            {
                //解析字符串起始位置
                int iBeginIndex = parameterStr.IndexOf(EntityMark) + EntityMark.Length + TypeSeparator_Left.Length;
                //解析单位参数从参数头到参数尾
                string sSubParamStr = parameterStr.Substring(iBeginIndex);
                // Cuts at the first "]" after the mark. If none follows, IndexOf gives -1 and
                // Substring throws ArgumentOutOfRangeException.
                sSubParamStr = sSubParamStr.Substring(0, sSubParamStr.IndexOf(TypeSeparator_Right));
                // Another mark inside the cut text means the section ran into the next one, as in
                // "En[A01Ro[3]". This also rejects entity codes that themselves contain "Ro" or
                // "Us".
                if (sSubParamStr.Contains(RoleMark) || sSubParamStr.Contains(UserMark) || sSubParamStr.Contains(UserForEntityMark))
                {
                    throw new Exception("单位参数格式错误");
                }
                // Empty pieces are dropped, so "En[]" and "En[;]" both give no keys and
                // "En[A01;;B02]" gives two.
                var arrSubParams = sSubParamStr.Split(new string[] { MultiSeparator }, StringSplitOptions.RemoveEmptyEntries);
                //控制解析的长度
                if (arrSubParams.Length > 0)
                {
                    foreach (string v in arrSubParams)
                    {
                        // Entity codes are kept as text, unconverted.
                        parameterCollection.EntityKeys.Add(v);
                    }
                }
            }
            #endregion 解析单位参数

            #region 解析职责参数
            //解析职责编码集合
            if (parameterStr.Contains(RoleMark))
            {
                //解析字符串起始位置
                int iBeginIndex = parameterStr.IndexOf(RoleMark) + RoleMark.Length + TypeSeparator_Left.Length;
                //解析职责参数从参数头到参数尾
                string sSubParamStr = parameterStr.Substring(iBeginIndex);
                sSubParamStr = sSubParamStr.Substring(0, sSubParamStr.IndexOf(TypeSeparator_Right));
                // The role section is rejected the same way when its cut text reaches another
                // mark, e.g. "Ro[3Us[1]".
                if (sSubParamStr.Contains(EntityMark) || sSubParamStr.Contains(UserMark) || sSubParamStr.Contains(UserForEntityMark))
                {
                    throw new Exception("职责参数格式错误");
                }
                var arrSubParams = sSubParamStr.Split(new string[] { MultiSeparator }, StringSplitOptions.RemoveEmptyEntries);
                //控制解析的长度
                if (arrSubParams.Length > 0)
                {
                    foreach (string v in arrSubParams)
                    {
                        try
                        {
                            // A piece that is not an int is skipped without error, so "Ro[3;x;5]"
                            // gives {3, 5}.
                            parameterCollection.RoleKeys.Add(Convert.ToInt32(v));
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            #endregion 解析职责参数

            #region 解析用户参数
            //解析用户编码集合
            if (parameterStr.Contains(UserMark))
            {
                //解析字符串起始位置
                int iBeginIndex = parameterStr.IndexOf(UserMark) + UserMark.Length + TypeSeparator_Left.Length;
                //解析用户参数从参数头到参数尾
                string sSubParamStr = parameterStr.Substring(iBeginIndex);
                // "Us" is also the start of "UsFE", and the search takes the first hit. ToString
                // writes Us before UsFE, but a string holding only "UsFE[7]" reads "E[7" here;
                // that fails conversion below and leaves UserKeys empty.
                sSubParamStr = sSubParamStr.Substring(0, sSubParamStr.IndexOf(TypeSeparator_Right));
                if (sSubParamStr.Contains(EntityMark) || sSubParamStr.Contains(RoleMark) || sSubParamStr.Contains(UserForEntityMark))
                {
                    throw new Exception("用户参数格式错误");
                }
                var arrSubParams = sSubParamStr.Split(new string[] { MultiSeparator }, StringSplitOptions.RemoveEmptyEntries);
                //控制解析的长度
                if (arrSubParams.Length > 0)
                {
                    foreach (string v in arrSubParams)
                    {
                        try
                        {
                            // Non-integer pieces are skipped silently, as for roles.
                            parameterCollection.UserKeys.Add(Convert.ToInt32(v));
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            #endregion 解析用户参数

            #region 解析单位编码对象的用户编码
            //解析用户
            if (parameterStr.Contains(UserForEntityMark))
            {
                //解析字符串起始位置
                int iBeginIndex = parameterStr.IndexOf(UserForEntityMark) + UserForEntityMark.Length + TypeSeparator_Left.Length;
                //解析用户参数从参数头到参数尾
                string sSubParamStr = parameterStr.Substring(iBeginIndex);
                sSubParamStr = sSubParamStr.Substring(0, sSubParamStr.IndexOf(TypeSeparator_Right));
                // Unlike the list sections, a ";" here is a format error, since only one key is
                // allowed.
                if (sSubParamStr.Contains(EntityMark) || sSubParamStr.Contains(RoleMark) || sSubParamStr.Contains(UserMark) || sSubParamStr.Contains(MultiSeparator))
                {
                    throw new Exception("用户参数格式错误");
                }
                // "UsFE[]" leaves UserKeyForEntity at 0.
                if (!string.IsNullOrEmpty(sSubParamStr))
                {
                    try
                    {
                        parameterCollection.UserKeyForEntity = Convert.ToInt32(sSubParamStr);
                    }
                    catch (Exception)
                    {
                        // Here a non-integer value is an error rather than being skipped, so
                        // "UsFE[x]" throws.
                        throw new Exception("用户参数格式错误");
                    }
                }
            }
            #endregion 解析单位编码对象的用户编码

            // Sections whose mark is absent are left at their defaults: empty lists and
            // UserKeyForEntity 0.
            return parameterCollection;
        }

        /// <summary>
        /// 检查用户选择的参数是否合格 
        /// </summary>
        /// <param name="parameterTypes">字符串化包含的参数类型的组合(数组) 如:ParticipantStrategyParameterType.ENTITYS | ParticipantStrategyParameterType.ROLES</param>
        /// <param name="parameterStr">参数字符串</param>
        /// <exception cref="Exception">若参数不合格则抛出异常</exception>
        public static void Check(int parameterTypes, string parameterStr)
        {
            // Both exceptions are built once up front and thrown as needed. Each section check
            // throws at the first problem it finds, and later sections are not examined.
            var exceptionParamFormat = new com.miletra.dna.workflow.WorkflowException("参数字符串格式错误。");
            var exceptionParamEmpty = new com.miletra.dna.workflow.WorkflowException("参数为空，不可执行。");

            #region 单位参数
            // Only sections selected in parameterTypes are checked; marks that are present but not
            // selected are ignored.
            if (ParticipantStrategyParameterType.IncludeParameterType(
                parameterTypes, ParticipantStrategyParameterType.ENTITYS))
            {
                // A selected section whose mark is missing is a format error.
                if (!parameterStr.Contains(EntityMark))
                {
                    throw exceptionParamFormat;
                }
                //解析字符串起始位置
                int iBeginIndex = parameterStr.IndexOf(EntityMark) + EntityMark.Length + TypeSeparator_Left.Length;
                //解析单位参数从参数头到参数尾
                string sSubParamStr = parameterStr.Substring(iBeginIndex);
                sSubParamStr = sSubParamStr.Substring(0, sSubParamStr.IndexOf(TypeSeparator_Right));
                // Only the raw text between the brackets is tested, so "En[]" is rejected as empty
                // while "En[;]" passes. Values are not converted here.
                if (string.IsNullOrEmpty(sSubParamStr))
                {
                    throw exceptionParamEmpty;
                }

                // Same spill-over test as Parse, catching a missing "]" before the next section.
                if (sSubParamStr.Contains(RoleMark) || sSubParamStr.Contains(UserMark) || sSubParamStr.Contains(UserForEntityMark))
                {
                    throw exceptionParamFormat;
                }
            }
            #endregion 单位参数

            #region 职责参数
            if (ParticipantStrategyParameterType.IncludeParameterType(
                parameterTypes, ParticipantStrategyParameterType.ROLES))
            {
                if (!parameterStr.Contains(RoleMark))
                {
                    throw exceptionParamFormat;
                }
                //解析字符串起始位置
                int iBeginIndex = parameterStr.IndexOf(RoleMark) + RoleMark.Length + TypeSeparator_Left.Length;
                //解析职责参数从参数头到参数尾
                string sSubParamStr = parameterStr.Substring(iBeginIndex);
                // As in Parse, when no "]" follows the mark, Substring throws
                // ArgumentOutOfRangeException rather than the format exception.
                sSubParamStr = sSubParamStr.Substring(0, sSubParamStr.IndexOf(TypeSeparator_Right));
                if (string.IsNullOrEmpty(sSubParamStr))
                {
                    throw exceptionParamEmpty;
                }
                if (sSubParamStr.Contains(EntityMark) || sSubParamStr.Contains(UserMark) || sSubParamStr.Contains(UserForEntityMark))
                {
                    throw exceptionParamFormat;
                }
            }
            #endregion 职责参数

            #region 用户参数
            if (ParticipantStrategyParameterType.IncludeParameterType(
                parameterTypes, ParticipantStrategyParameterType.USERS))
            {
                // A string holding only "UsFE[...]" also contains "Us", so this check reads from
                // the text after "UsF" and can pass.
                if (!parameterStr.Contains(UserMark))
                {
                    throw exceptionParamFormat;
                }
                //解析字符串起始位置
                int iBeginIndex = parameterStr.IndexOf(UserMark) + UserMark.Length + TypeSeparator_Left.Length;
                //解析用户参数从参数头到参数尾
                string sSubParamStr = parameterStr.Substring(iBeginIndex);
                sSubParamStr = sSubParamStr.Substring(0, sSubParamStr.IndexOf(TypeSeparator_Right));
                if (string.IsNullOrEmpty(sSubParamStr))
                {
                    throw exceptionParamEmpty;
                }
                if (sSubParamStr.Contains(EntityMark) || sSubParamStr.Contains(RoleMark) || sSubParamStr.Contains(UserForEntityMark))
                {
                    throw exceptionParamFormat;
                }
            }
            #endregion 用户参数

            #region 单位编码对象的用户编码
            if (ParticipantStrategyParameterType.IncludeParameterType(
                parameterTypes, ParticipantStrategyParameterType.USER_FOR_ENTITY))
            {
                if (!parameterStr.Contains(UserForEntityMark))
                {
                    throw exceptionParamFormat;
                }
                //解析字符串起始位置
                int iBeginIndex = parameterStr.IndexOf(UserForEntityMark) + UserForEntityMark.Length + TypeSeparator_Left.Length;
                //解析用户参数从参数头到参数尾
                string sSubParamStr = parameterStr.Substring(iBeginIndex);
                sSubParamStr = sSubParamStr.Substring(0, sSubParamStr.IndexOf(TypeSeparator_Right));
                if (string.IsNullOrEmpty(sSubParamStr))
                {
                    throw exceptionParamEmpty;
                }
                // There is no ";" test here, unlike Parse, so "UsFE[1;2]" passes Check while Parse
                // throws on it.
                if (sSubParamStr.Contains(EntityMark) || sSubParamStr.Contains(RoleMark) || sSubParamStr.Contains(UserMark))
                {
                    throw exceptionParamFormat;
                }
            }
            #endregion 单位编码对象的用户编码
        }
    }
}
