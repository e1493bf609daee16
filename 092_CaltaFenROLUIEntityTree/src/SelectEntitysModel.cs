/*
 * Defines the state bag for the entity selection dialog and the message that reports its result.
 * SelectEntitysProvider carries the view, group, period, filter formula and selection arrays that
 * the dialog works with. MSGSelectEntitys is serializable and records both the old and the new
 * view and group ids together with the selected keys and the operation name. From these ids,
 * IsEntityViewIdChanged and IsGroupChanged tell a receiver whether the view or the group changed.
 */
using System;
using System.Linq;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System.Collections.Generic;
using CaltaFen.ROL.Exceptions;
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// Every member is a plain auto-property with no validation, so values stay 0, false or null
    /// until the page or a caller assigns them.
    /// </summary>
    public class SelectEntitysProvider : ISelectEntitysProvider
    {
        ///<summary>
        ///页面路由信息展示的信息
        ///</summary>
        public string AlertMessage { get; set;}
        /// <summary>
        /// 实体数量
        /// </summary>
        public int AllEntityCount { get; set; }

        /// <summary>
        /// 是否从已选列表打开的树选择界面
        /// </summary>
        public bool IsFromSelected { get; set; }
        
        /// <summary>
        /// 是否来源于子树
        /// </summary>
        public bool IsFromChildTree { get; set; }

        /// <summary>
        /// 查询相关报表时使用
        /// </summary>
        public int TaskId { get; set; }
        /// <summary>
        /// 如果存在，指示通过此TaskId寻找实体视图，此参数优先级是最高的
        /// </summary>
        public int TaskIdToFindView { get; set; }
        /// <summary>
        /// 加载实体树时的显示模式
        /// <para>EntityViewDefine.DisPlayMode.UserDefine</para>
        /// <para>EntityViewDefine.DisPlayMode.NotShowUserDefine</para>
        /// <para>EntityViewDefine.DisPlayMode.All</para>
        /// </summary>
        public int DisPlayViewMode { get; set; }

        public int EntityGroupId { get; set; }

        public IList<string> EntityKeysInGroup { get; set; }

        public int EntityViewId { get; set; }
        
        public bool IsUnit { get; set; }
        
        public string Period { get; set; }
        
        public string DataArea { get; set; }
        
        public string PeriodOptions { get; set; }
        
        public string KeyWords { get; set; }

        /// <summary>
        /// 保存一棵树之前需要已经选择没选择的值
        /// </summary>
        public string CurrentEntityKeyData { get; set; }

        /// <summary>
        /// 初始化已选择的entityKeyDatas 
        /// </summary>
        public string[] SelectedEntityKeyDatas { get; set; }

        /// <summary>
        /// 需要在已选项中添加的Items
        /// </summary>
        public WebListItem[] AddedItems { get; set; }

        public string[] AddedEntityKeyDatas { get; set; }

        /// <summary>
        /// 需要在新的节点树上面做check的实体列表
        /// </summary>
        public string[] NeedToLoadEntityKeyDatas { get; set; }

        public bool IsAllChecked
        {
            get;
            set;
        }

        public int MaxCount { get; set; }
        /// <summary>
        /// 加载符合条件的公式的实体列表
        /// </summary>
        public string FormulaStr { get; set; }
        /// <summary>
        /// 公式基于版本，不传递的话是当前版本。
        /// </summary>
        public long QueryVersionDate { get; set; }

        /// <summary>
        /// 操作名称
        /// </summary>
        public string OperateName { get; set; }
        /// <summary>
        /// 报表类型字段
        /// </summary>
        public string BBLXFieldCode { get; set; }

        public int AuthorityOperations { get; set; }

        public string ModelNamePrefix { get; set; }
       
       /// <summary>
       /// 是否列出自己
       /// </summary>
        public bool IsContainSelf { get; set; }
    }

    /// <summary>
    /// 实体选择网格状态
    /// </summary>
    [Serializable]
    public class MSGSelectEntitys
    {
        /// <summary>
        /// 表示全选
        /// </summary>
        public bool IsAllChecked { get; set; }
        /// <summary>
        /// 新实体视图ID
        /// </summary>
        public int NewEntityViewId { get; set; }

        /// <summary>
        /// 实体视图ID
        /// </summary>
        public int EntityViewId { get; set; }

        /// <summary>
        /// 新分组ID
        /// </summary>
        public int NewEntityGroupId { get; set; }

        /// <summary>
        /// 分组ID
        /// </summary>
        public int EntityGroupId { get; set; }

        /// <summary>
        /// 默认树显示方式
        /// </summary>
        public int DisPlayViewMode { get; set; }
        /// <summary>
        /// 已选择的实体
        /// </summary>
        public string[] SelectedEntityKeyDatas { get; set; }
        /// <summary>
        /// 操作名称
        /// </summary>
        public string OperateName { get; set; }

        /// <summary>
        /// 实体视图是否变化
        /// </summary>
        public bool IsEntityViewIdChanged
        {
            // True when either the view id or the group id differs from its old value; for
            // example, view 5→5 with group 2→3 still returns true.
            get
            {
                if (NewEntityViewId == EntityViewId && NewEntityGroupId == EntityGroupId)
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// 实体分组是否变化
        /// </summary>
        public bool IsGroupChanged
        {
            get
            {
                // Gives the same result as IsEntityViewIdChanged for every input: true when the
                // view id or the group id differs.
                return NewEntityViewId != EntityViewId || !(NewEntityGroupId == EntityGroupId);
            }
        }

        /// <summary>
        /// Leaves every member at its default, so the type can be built with an object initializer
        /// or by serializers that need a parameterless constructor.
        /// </summary>
        public MSGSelectEntitys()
        {

        }

        /// <summary>
        /// This overload leaves both group ids and DisPlayViewMode at 0. With equal view ids,
        /// IsEntityViewIdChanged and IsGroupChanged are then false; with different ones both are
        /// true.
        /// </summary>
        public MSGSelectEntitys(int entityviewId,  int oldEntityViewId, bool isAllChecked, string[] selectedentitykeydatas, string operateName)
        {
            IsAllChecked = isAllChecked;
            //oldEntityViewId 已选中的EventViewId，由于当前树模型中的EventViewId已经是
            //修改后的了，所以只能通过外部传入参数
            EntityViewId = oldEntityViewId;
            NewEntityViewId = entityviewId;
            SelectedEntityKeyDatas = selectedentitykeydatas;
            OperateName = operateName;
        }

        /// <summary>
        /// Parameters come as new value then old value for both view and group; for example, (7, 5,
        /// 2, 2, ...) gives NewEntityViewId 7 and EntityViewId 5, so a change is reported even
        /// though the group is the same.
        /// </summary>
        public MSGSelectEntitys(int entityviewId, int oldEntityViewId, int entitygroupId, int oldEntityGroupId, int disPlayViewMode, bool isAllChecked, string[] selectedentitykeydatas, string operateName)
        {
            IsAllChecked = isAllChecked;
            EntityViewId = oldEntityViewId;
            NewEntityViewId = entityviewId;
            EntityGroupId = oldEntityGroupId;
            NewEntityGroupId = entitygroupId;
            DisPlayViewMode = disPlayViewMode;
            // The array is stored as passed, so the message and the caller share the same
            // instance.
            SelectedEntityKeyDatas = selectedentitykeydatas;
            OperateName = operateName;
        }
    }
}
