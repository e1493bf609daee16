/*
 * Describes one view over an entity table: which fields form the caption, how rows are sorted,
 * filtered and cached, and which fields hold parent links. Caption field IDs are kept as an int
 * array but read and written as a ';'-separated string. Equals compares that string form and
 * CopyFrom transfers it. CheckAndComplete validates the title. An extension method parses the
 * enum-item mapping expression into groups of terms, splitting on or and then on and.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 每个实体可以具有多个实体视图，实体视图中指定一些特殊参数
    /// </summary>
    [Serializable]
    public class EntityViewDefine : BaseDefine
    {
        private int _TableID;
        private bool _IsDefault;
        /// <summary>
        /// Has no initializer, so it stays null until CaptionFieldsStr is assigned;
        /// CaptionFieldCount and CaptionFieldsStr read it directly.
        /// </summary>
        protected int[] _CaptionFieldsID;
        private int _ParentPointerFieldID;
        private int _ParentPrefixCodeFieldID;
        private string _SortFieldsList;
        private string _RowFilterExpr;
        private EntityCacheMode _CacheMode;
        private bool _AllowUserSigns = false;

        /// <summary>
        /// 实体表ID
        /// </summary>
        /// <remarks>
        /// 注意:
        ///     与DataFieldDefine.TableID关联，不能与数据表实际TableID号混淆。
        /// </remarks>
        public int TableID
        {
            get { return _TableID; }
            set { _TableID = value; }
        }

        /// <summary>
        /// 是否默认为默认视图
        /// </summary>
        public bool IsDefault
        {
            get { return _IsDefault; }
            set { _IsDefault = value; }
        }

        /// <summary>
        /// 标题字段数组
        /// </summary>
        public int CaptionFieldCount
        {
            // Counts the IDs parsed from CaptionFieldsStr, for example 3 after it is set to
            // "1;2;3".
            get { return _CaptionFieldsID.Length; }
        }

        /// <summary>CaptionFieldsID
        /// 
        /// </summary>
        public int[] CaptionFieldsID
        {
            get { return _CaptionFieldsID; }
        }

        /// <summary>
        /// 图标ID
        /// </summary>
        public int IconId
        {
            get;
            set;
        }

        /// <summary>
        /// 父级指针字段ID
        /// </summary>
        public int ParentPointerFieldID
        {
            get { return _ParentPointerFieldID; }
            set { _ParentPointerFieldID = value; }
        }

        /// <summary>
        /// 父级前缀字段ID
        /// </summary>
        public int ParentPrefixCodeFieldID
        {
            get { return _ParentPrefixCodeFieldID; }
            set { _ParentPrefixCodeFieldID = value; }
        }

        /// <summary>
        /// 排序字段列表
        /// 格式:Field1 Desc,Field2 Desc,Field3.
        /// 没有Desc代表升序排序。
        /// </summary>
        public string SortFieldsList
        {
            get { return _SortFieldsList; }
            set { _SortFieldsList = value; }
        }

        /// <summary>
        /// 行过滤表达式
        /// <para>
        /// 由于可能会使用参数，所以将表达式放在EntityViewDefine定义中。
        /// Filter格式为 Filter.Expression=数值 Filter.Expression=='文本'
        /// </para>
        /// </summary>
        public string RowFilterExpr
        {
            get { return _RowFilterExpr; }
            set { _RowFilterExpr = value; }
        }

        /// <summary>
        /// 行过滤器表达式是否包含变量
        /// </summary>
        public object RowFilterContainsVariable
        {
            get;
            set;
        }

        /// <summary>
        /// 缓存模式
        /// </summary>
        public EntityCacheMode CacheMode
        {
            get { return _CacheMode; }
            set { _CacheMode = value; }
        }

        /// <summary>
        /// 指示实体表是否允许用户添加集合表达式和定义集合
        /// </summary>
        public bool AllowUserSigns
        {
            get { return _AllowUserSigns; }
            set { _AllowUserSigns = value; }
        }


        /// <summary>
        /// 此定义的更新时间
        /// </summary>
        public DateTime UpdateTime
        {
            get;
            set;
        }

        /// <summary>
        /// 服务器代码
        /// </summary>
        public string ServerCode
        {
            get;
            set;
        }


        #region 扩展属性,用于指定其他需要的属性

        /// <summary>
        /// 标题字段前序，如果检查不到实体，不同字段用;隔开
        /// </summary>
        public string CaptionFieldsStr
        {
            get
            {
                // Joins the IDs with ';', so the array {4, 9} gives "4;9"; the setter replaces the
                // whole array with the parsed result.
                return ArrayUtil.JoinIntArr(_CaptionFieldsID, ';'.ToString());
            }
            set
            {
                _CaptionFieldsID = ArrayUtil.SplitIntArr(value, ';');
            }
        }

        //记录访问权限
        /// <summary>
        /// 判断是否过滤本身的记录
        /// </summary>
        public bool FilterRowByAuthority
        {
            get;
            set;
        }

        /// <summary>
        /// 判断是否是否继承额外的定义
        /// </summary>
        public bool InheritAuthority
        {
            get;
            set;
        }
        /// <summary>
        ///枚举项的值从另外一个枚举项取得，
        /// </summary>
        public string EnumItemMappingExp
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to true, so item codes show in drop-downs unless a view turns this off.
        /// </summary>
        private bool _showCode = true;
        /// <summary>
        /// 下拉中是否显示项目代码。通常对应下拉选择中类型的数据表。
        /// </summary>
        public bool ShowCode
        {
            get { return _showCode; }
            set { _showCode = value; }
        }


        #endregion
        /// <summary>
        /// 检查和修正定义,检查实体视图定义是否存在问题。
        /// </summary>
        public override void CheckAndComplete()
        {
            base.CheckAndComplete();
            // A null or empty title is allowed; only a title that is present is checked for a
            // length of 1 to 255 characters.
            if (!String.IsNullOrEmpty(Title))
            {
                DefinitionCheck.StringLenCheck("实体视图检查错误", "试图标题",
                                               1, 255, Title);
            }
        }

        /// <summary>Equals
        /// 
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // Compares the view's properties one by one and uses the caption string rather than
            // array references, so two views with the same caption IDs in the same order are
            // equal. UpdateTime, FilterRowByAuthority, InheritAuthority and
            // RowFilterContainsVariable take no part in the comparison.
            if (obj is EntityViewDefine)
            {
                EntityViewDefine item=(EntityViewDefine)obj;
                if (this.ID == item.ID
                    && this.Title == item.Title
                    && this.Order == item.Order
                    && this.TableID == item.TableID
                    && this.IsDefault == item.IsDefault
                    && this.CaptionFieldsStr == item.CaptionFieldsStr
                    && this.IconId == item.IconId
                    && this.ParentPointerFieldID == item.ParentPointerFieldID
                    && this.ParentPrefixCodeFieldID == item.ParentPrefixCodeFieldID
                    && this.SortFieldsList == item.SortFieldsList
                    && this.RowFilterExpr == item.RowFilterExpr
                    && this.CacheMode == item.CacheMode
                    && this.AllowUserSigns == item.AllowUserSigns
                    && this.ServerCode == item.ServerCode
                    && this.EnumItemMappingExp == item.EnumItemMappingExp
                    && this.ShowCode == item.ShowCode
                    )
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies the properties Equals compares plus UpdateTime. The caption IDs are set through
        /// CaptionFieldsStr from the source's joined string, not by assigning the source's array
        /// reference.
        /// </summary>
        public void CopyFrom(EntityViewDefine targetObj)
        {
            this.ID = targetObj.ID;
            this.Title = targetObj.Title;
            this.Order = targetObj.Order;
            this.TableID = targetObj.TableID;
            this.IsDefault = targetObj.IsDefault;
            this.CaptionFieldsStr = targetObj.CaptionFieldsStr;
            this.IconId = targetObj.IconId;
            this.ParentPointerFieldID = targetObj.ParentPointerFieldID;
            this.ParentPrefixCodeFieldID = targetObj.ParentPrefixCodeFieldID;
            this.SortFieldsList = targetObj.SortFieldsList;
            this.RowFilterExpr = targetObj.RowFilterExpr;
            this.CacheMode = targetObj.CacheMode;
            this.AllowUserSigns = targetObj.AllowUserSigns;
            this.ServerCode = targetObj.ServerCode;
            this.UpdateTime = targetObj.UpdateTime;
            this.EnumItemMappingExp = targetObj.EnumItemMappingExp;
            this.ShowCode = targetObj.ShowCode;
        }
    }

    /// <summary>
    /// Adds parsing helpers to EntityViewDefine as extension methods.
    /// </summary>
    public static class EntityViewDefineExtend
    {
        /// <summary>
        /// 枚举项的值从另外一个枚举项取得
        /// </summary>
        /// <param name="entityView"></param>
        /// <returns></returns>
        public static string[][] EnumItemMappings(this EntityViewDefine entityView)
        {

            // A null expression yields null, while an empty string yields an empty array because
            // every empty piece is filtered out.
            if (entityView.EnumItemMappingExp == null)
            {
                return null;
            }
            // Groups are split on "or" or "OR" only where they stand as whole words. Each
            // group must be wrapped in one character on each side, such as parentheses; "(a and b)
            // or (c)" gives [["a ", " b"], ["c"]].
            string[] temp = Regex.Split(entityView.EnumItemMappingExp, @"\bor\b|\bOR\b").Where(s => s.Length > 0).ToArray();

            string[][] mappings = new string[temp.Length][];

            for (int i = 0; i < temp.Length; i++)
            {
                // After trimming, each group loses its first and last characters, so every group
                // must be at least two characters long. A one-character group makes the second
                // Substring call throw.
                var t1 = temp[i].Trim().Substring(1);
                var str = t1.Substring(0, t1.Length - 1);
                // Terms are split on whole-word and or AND but not trimmed, so spaces around each
                // term remain; empty terms are discarded. Mixed case such as And is not a
                // separator.
                string[] temp1 = Regex.Split(str, @"\band\b|\bAND\b").Where(s => s.Length > 0).ToArray();
                mappings[i] = temp1;
            }
            return mappings;
        }
    }
}
