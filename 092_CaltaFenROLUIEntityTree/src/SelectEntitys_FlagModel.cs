/*
 * Keeps up to eight group markers per user and task layout in the profile service. One profile
 * section per layout holds the marker list as ';'-joined "count\ttitle" cells, and one section per
 * marker index and layout holds that marker's entity keys joined by ';'. QueryFlagList and
 * SaveFlagList read and write the list, QueryEntityKeyListFromFlag and SaveEntityKeyListToFlag the
 * keys, and SetFlag updates both. The model's OnLoad builds the page's flag array, appending
 * markers of other layouts on the same table in mode 0. OnSubmit either saves one marker (mode 1)
 * or sends an MSGSelectEntitys_Flag, whose GetEntityKeys maps the combined index back to a layout
 * and slot.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Models.Tasks;
using CaltaFen.ROL.UI.Model2;
using CaltaFen.ROL.UI.Model2.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// 显示分组标记的UI
    /// </summary>
    [Model]
    public class SelectEntitys_FlagModel : Model<ISelectEntitys_FlagProvider>, ISelectEntitys_FlagModel
    {
        /// <summary>
        /// 设置/清除指定单位的检查错误的标志位的下标
        /// </summary>
        public static readonly int CheckEntityErrorFlagIndex = 7;
        /// <summary>
        /// Title written into slot 7 by SetCheckErrorEntity.
        /// </summary>
        public static readonly string CheckEntityErrorFlagTitle = "审核错误单位";


        /// <summary>
        /// 分组标记个数
        /// </summary>
        public const int MaxFlagCount = 8;
        /// <summary>
        /// Separates the eight cells; a title containing ';' or a tab would be split apart when
        /// read back.
        /// </summary>
        private const char FlagListSperator = ';';

        private const char FlagListInnerSperator = '\t';

        /// <summary>
        /// An entity key containing ';' would come back as two keys.
        /// </summary>
        private const char EntityKeySperator = ';';

        /// <summary>
        /// Example: GetUrl("D1", 5, "p", 0) yields
        /// "~/Modules/Entity/EntityTree/SelectEntitys_Flag.ascx?Domains=['D1']&amp;EntityViewId=5&amp;ModelPrefix=p&amp;Mode=0".
        /// </summary>
        public static string GetUrl(string domainId, int entityViewId, string modelPrefix,int mode)
        {
            return string.Format(
                "~/Modules/Entity/EntityTree/SelectEntitys_Flag.ascx?Domains=['{0}']&EntityViewId={1}&ModelPrefix={2}&Mode={3}",
                domainId, entityViewId, modelPrefix, mode);
        }

        #region 标志数组缓存


        /// <summary>
        /// One section per layout, e.g. 12 gives "entityselect_flaglist_12".
        /// </summary>
        private static string _CreateFlagListKey(int entityViewId)
        {
            return "entityselect_flaglist_" + entityViewId;
        }

        /// <summary>
        /// 获得指定任务布局下的分组标记
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entityViewId">任务布局id</param>
        /// <returns></returns>
        public static EntityFlag[] QueryFlagList(IContext context, int entityViewId)
        {
            // Pre-filling means the result always has MaxFlagCount non-null entries, even when
            // nothing is stored.
            EntityFlag[] result = new EntityFlag[MaxFlagCount];
            for (int i = 0; i < MaxFlagCount; i++)
            {
                result[i] = new EntityFlag(0, "");
            }

            #region 已緩存，則從緩存讀取

            // The profile is keyed by the current user's ID and the section, so markers are per
            // user.
            IProfileServices prfSrv = new ProfileServices();
            ProfileDef<string> prfDef = new ProfileDef<string>()
            {
                UserID = Nep.Context.GetRolContext(context).UserID,
                Section = _CreateFlagListKey(entityViewId),
                IsSerialize = false,
            };
            prfDef = prfSrv.QueryProfile(prfDef);
            if (prfDef != null && !string.IsNullOrEmpty(prfDef.Contents))
            {
                string[] flagItems = prfDef.Contents.Split(FlagListSperator);
                for (int i = 0; i < MaxFlagCount; i++)
                {
                    // Slots past the stored cells, or with empty cells, fall back to (0, "").
                    if (i < Math.Min(MaxFlagCount, flagItems.Length) && !string.IsNullOrEmpty(flagItems[i]))
                    {
                        string[] cells = flagItems[i].Split(FlagListInnerSperator);
                        // A cell needs a count and a title part, otherwise the default stays; a
                        // non-numeric count makes Convert.ToInt32 throw. Example: "3\tA;;0\t"
                        // gives slot 0 (3,"A"), slot 1 (0,""), slot 2 (0,"").
                        if (cells.Length > 1 && !string.IsNullOrEmpty(cells[0]))
                            result[i] = new EntityFlag(Convert.ToInt32(cells[0]), cells[1]);
                    }
                    else
                    {
                        result[i] = new EntityFlag(0, "");
                    }
                }
            }

            #endregion
            return result;
        }
        /// <summary>
        /// 获得指定任务布局下的单位数据引用的其他任务布局下的分组标记
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entityViewId">任务布局id</param>
        /// <returns></returns>
        /// <param name="allEntityViewIds">可以添加分组标记的全部任务布局</param>
        public static EntityFlag[] QueryRefFlagList(IContext context, int entityViewId, out List<int> allEntityViewIds)
        {
            List<EntityFlag> entityViewFlags = new List<EntityFlag>();
            
            // A layout without a positive table id has no related layouts: both the result and the
            // out list are empty.
            int tableId = EntityUtil.GetEntityViewDefine(entityViewId).TableID;
            if (tableId <= 0)
            {
                allEntityViewIds = new List<int>();
                return new EntityFlag[0];
            }

            var entityViewDefines = EntityUtil.GetEntityViewDefinesByTableId(tableId);

            // Every other layout on the same table, in the order GetEntityViewDefinesByTableId
            // returns them.
            allEntityViewIds = entityViewDefines.Where(oneEntityView => oneEntityView.ID != entityViewId)
                    .Select(oneEntityView => oneEntityView.ID).ToList();

            // Each layout adds exactly MaxFlagCount entries, so layout k's slot j lands at k*8+j;
            // GetEntityKeys relies on this layout.
            foreach (int oneEntityViewId in allEntityViewIds)
            {
                var flagList = QueryFlagList(context, oneEntityViewId);
                entityViewFlags.AddRange(flagList);
            }

            return entityViewFlags.ToArray();
        }

        /// <summary>
        /// True only while slot 7 holds no entities.
        /// </summary>
        public static bool CanSetCheckErrorEntity(int entityViewId, IContext context)
        {
            var flags = QueryFlagList(context, entityViewId);
            return flags[CheckEntityErrorFlagIndex].EntityCount == 0;
        }

        /// <summary>
        /// Overwrites slot 7's count, title and key list.
        /// </summary>
        public static void SetCheckErrorEntity(string[] entityKeys, int entityViewId, IContext context)
        {
            SetFlag(CheckEntityErrorFlagIndex, entityKeys, entityViewId, CheckEntityErrorFlagTitle, context);
        }

        /// <summary>
        /// 设定一行分组标记设置
        /// </summary>
        public static void SetFlag(int flagIndex, string[] entityKeys, int entityViewId, string flagTitle, IContext context)
        {
            // Read-modify-write: the full list is loaded so the other seven slots keep their
            // values. flagIndex must be 0–7 and entityKeys non-null, or this throws.
            var flagList = QueryFlagList(context, entityViewId);
            flagList[flagIndex].EntityCount = entityKeys.Length;
            flagList[flagIndex].Title = flagTitle;

            // 保存指定分组标记
            SaveFlagList(context, entityViewId, flagList);
            SaveEntityKeyListToFlag(context, flagIndex, entityKeys, entityViewId);
        }

        /// <summary>
        /// 保存单位分组标记设定
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entityViewId">任务布局id</param>
        /// <param name="flagList">分组标记设定（长度必须=FlagCount）</param>
        public static void SaveFlagList(IContext context, int entityViewId, EntityFlag[] flagList)
        {
            #region 缓存标志位设定情况，以便下次进入页面直接读缓存

            // Always writes eight cells: missing entries become "0\t" and entries past the eighth
            // are dropped.
            string[] cells = new string[MaxFlagCount];
            for (int i = 0; i < MaxFlagCount; i++)
            {
                if (i < flagList.Length)
                {
                    cells[i] = flagList[i].EntityCount.ToString() + FlagListInnerSperator + flagList[i].Title;
                }
                else
                {
                    cells[i] = "0" + FlagListInnerSperator;
                }
            }

            IProfileServices prfSrv = new ProfileServices();
            ProfileDef<string> prfDef = new ProfileDef<string>()
            {
                UserID = Nep.Context.GetRolContext(context).UserID,
                Section = _CreateFlagListKey(entityViewId),
                IsSerialize = false,
                Contents = string.Join(FlagListSperator.ToString(), cells),
            };
            prfSrv.SaveProfile(prfDef);

            #endregion
        }

        #endregion

        #region 具体标志位保存的单位

        /// <summary>
        /// Layout 0 gets no suffix: (3, 0) gives "entityselect_flagcontent_3", (3, 12) gives
        /// "entityselect_flagcontent_3_12".
        /// </summary>
        private static string _CreateFlagContentKey(int flagIndex, int viewId)
        {
            if (viewId == 0)
            {
                return "entityselect_flagcontent_" + flagIndex;
            }
            return "entityselect_flagcontent_" + flagIndex + "_" + viewId;
        }

        /// <summary>
        /// 获得指定任务布局下的指定标志位的设置值
        /// </summary>
        /// <param name="context"></param>
        /// <param name="flagIndex"></param>
        /// <param name="viewId">任务布局id</param>
        /// <returns></returns>
        public static string[] QueryEntityKeyListFromFlag(IContext context, int flagIndex, int viewId)
        {

            IProfileServices prfSrv = new ProfileServices();
            ProfileDef<string> prfDef = new ProfileDef<string>()
            {
                UserID = Nep.Context.GetRolContext(context).UserID,
                Section = _CreateFlagContentKey(flagIndex, viewId),
                IsSerialize = false,
            };
            prfDef = prfSrv.QueryProfile(prfDef);
            // Missing or empty content gives an empty array, never null.
            if (prfDef != null && !string.IsNullOrEmpty(prfDef.Contents))
            {
                string[] excludeEntitys = prfDef.Contents.Split(EntityKeySperator);

                return excludeEntitys;
            }
            return new string[0];
        }

        public static void SaveEntityKeyListToFlag(IContext context, int flagIndex, string[] entityKeys, int viewId)
        {
            IProfileServices prfSrv = new ProfileServices();
            ProfileDef<string> prfDef = new ProfileDef<string>()
            {
                UserID = Nep.Context.GetRolContext(context).UserID,
                Section = _CreateFlagContentKey(flagIndex, viewId),
                IsSerialize = false,
                Contents = string.Join(EntityKeySperator.ToString(), entityKeys),
            };
            prfSrv.SaveProfile(prfDef);

        }

        #endregion

        #region Model

        public override void OnLoad(HttpContext context)
        {
            base.OnLoad(context);
            // SetFlags is built only on first load; postbacks leave the provider's flags as they
            // are.
            if (base.IsPostBack)
                return;
            List<EntityFlag> allFlags = new List<EntityFlag>();
            // The current layout's markers fill indexes 0–7; in mode 0 the related layouts'
            // markers follow.
            allFlags.AddRange(QueryFlagList(base.Context, base.Provider.EntityViewId));
            if (base.Provider.Mode == 0)//设定分组标记
            {
                List<int> allRefIds;
                var flags = QueryRefFlagList(base.Context, base.Provider.EntityViewId, out allRefIds);
                allFlags.AddRange(flags);
                // Kept so a combined index can later be mapped back to its layout.
                base.Provider.RefEntityViewIds = allRefIds;
            }
            base.Provider.SetFlags = allFlags.ToArray();
        }




        public void OnSubmit()
        {
            // Mode 1 saves the chosen marker under the current layout only, so Index must be below
            // MaxFlagCount here; the title is taken as submitted and only the count is recomputed.
            if (base.Provider.Mode == 1)
            {
                var flags = base.Provider.GetFlags;
                flags[base.Provider.Index].EntityCount = base.Provider.EntityKeys.Length;
                // The list is saved before the keys, matching SetFlag.
                SaveFlagList(base.Context, base.Provider.EntityViewId, base.Provider.GetFlags);
                SaveEntityKeyListToFlag(base.Context, base.Provider.Index, base.Provider.EntityKeys, base.Provider.EntityViewId);
            }
            else
            {
                // Copied to the provider so the message can decode combined indexes.
                base.Provider.MaxFlagCount = MaxFlagCount;
                base.SendMessage(new MSGSelectEntitys_Flag(base.Context, base.Provider));
            }
        }
        #endregion

    }

    /// <summary>
    /// EntityViewId and OperateName are read from the provider on each access; PrefixModelName is
    /// copied once when the message is built.
    /// </summary>
    public class MSGSelectEntitys_Flag
    {
        public int EntityViewId
        {
            get { return _FlagProvider.EntityViewId; }
        }
        public string OperateName
        {
            get { return _FlagProvider.OperateName; }

        }

        public string PrefixModelName
        {
            get;
            set;
        }

        private readonly IContext _context;

        public readonly ISelectEntitys_FlagProvider _FlagProvider;
        public MSGSelectEntitys_Flag(IContext context, ISelectEntitys_FlagProvider selectEntitysFlagProvider)
        {

            _context = context;
            _FlagProvider = selectEntitysFlagProvider;
            PrefixModelName = selectEntitysFlagProvider.PrefixModelName;
        }

        #region 获取选择的单位

        /// <summary>
        /// Index below MaxFlagCount uses the current layout. Otherwise, with MaxFlagCount 8, Index
        /// 19 gives slot 19 % 8 = 3 of RefEntityViewIds[19 / 8 - 1] = RefEntityViewIds[1], the
        /// second related layout. This needs the RefEntityViewIds that OnLoad stored, in the same
        /// order.
        /// </summary>
        public string[] GetEntityKeys()
        {

            int flagIndex = _FlagProvider.Index;
            int entityViewId = _FlagProvider.EntityViewId;
            if (_FlagProvider.Index >= _FlagProvider.MaxFlagCount)
            {
                flagIndex = _FlagProvider.Index % _FlagProvider.MaxFlagCount;
                entityViewId = _FlagProvider.RefEntityViewIds[(_FlagProvider.Index / _FlagProvider.MaxFlagCount) - 1];
            }

            string[] excludeItems = SelectEntitys_FlagModel.QueryEntityKeyListFromFlag(_context, flagIndex, entityViewId);
            return excludeItems;
        }
        #endregion
    }

    /// <summary>
    /// 保存单位的消息
    /// </summary>
    public class MsgMultiSaveFlags
    {
        /// <summary>
        /// 通过多项目设置任务布局--当前选中的分组标记
        /// </summary>
        /// <param name="flags"></param>
        /// <param name="viewId"></param>
        /// <param name="optName"></param>
        /// <param name="Prefix"></param>
        /// <param name="index"></param>
        public MsgMultiSaveFlags(EntityFlag[] flags, int viewId, string optName, string Prefix, int index)
        {
            // The array reference is kept as passed, so later changes to it show through Flags.
            this.Flags = flags;
            this.EntityViewId = viewId;
            this.OperationName = optName;
            PrefixModelName = Prefix;
            this.mIndex = index;
        }

        /// <summary>
        /// 分组标记列表
        /// </summary>
        public EntityFlag[] Flags { get; protected set; }

        /// <summary>
        /// Protected setters: only the constructor or a derived class can change these values.
        /// </summary>
        public int EntityViewId { get; protected set; }

        public string OperationName { get; protected set; }

        public string PrefixModelName { get; protected set; }

        /// <summary>
        /// 分组标记下标
        /// </summary>
        public int mIndex { get; protected set; }
    }
}
