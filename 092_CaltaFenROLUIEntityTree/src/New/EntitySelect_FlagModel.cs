/*
 * Stores a user's entity bookmarks as profile strings. One entry per entity view holds the list of
 * up to eight bookmarks, each a count and a display string. For example, "3\tA;0\t" loads as
 * bookmark 0 = ["3","A"], bookmark 1 = ["0",""], and the other six default to ["0",""]. Init puts
 * this list into "SetFlags". Submit in mode 1 sets the chosen bookmark's count, saves the list,
 * and saves the keys through SelectEntitys_FlagModel. Any other mode sends a message that reads
 * the keys later.
 */
using System;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.UI.EntityTree.New;

namespace CaltaFen.ROL.UI.EntityTree.New
{
    using Model = CaltaFen.ROL.UI.Core.Model;
    /// <summary>
    /// Saves up to eight named bookmarks of selected entities per user. The bookmark list is stored
    /// per entity view, and so are each bookmark's contents, through SelectEntitys_FlagModel's store.
    /// </summary>
    public class EntitySelect_FlagModel : Model
    {
        //最大标记数
        public const int MaxFlagCount = 8;
        //每个标记字符串分块
        private const char FlagListSperator = ';';
        //标记字符串块内分段
        private const char FlagListInnerSperator = '\t';
        //一个标记中，实体的Key拼接
        private const char EntityKeySperator = ';';


        #region 持久化标记列表
        /// <summary>
        /// 生成保存标记列表到Profile的Key，每个实体类型对应一个系列的标记
        /// </summary>
        /// <returns></returns>
        private static string _CreateFlagListKey(int entityViewId)
        {
            // For example, view 12 gives the profile section "entityselect_flaglist_12".
            return "entityselect_flaglist_" + entityViewId;
        }

        /// <summary>
        /// 查询所有标记
        /// 每个标记为一个string数组，数组内容为一个标记中保存的数据
        /// 数组第一个为实体对象总数字符串
        /// 数组第二个为实体显示用字符串
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entityViewId"></param>
        /// <returns></returns>
        public static string[][] QueryFlagList(IContext context, int entityViewId)
        {
            // The result always has exactly eight bookmarks, so callers may index 0–7 without a
            // bounds check.
            string[][] flagList = new string[MaxFlagCount][];
            for (int i = 0; i < MaxFlagCount; i++)
            {
                flagList[i] = new string[] { "0", "" };
            }
            IProfileServices profileServices = new ProfileServices();
            ProfileDef<string> profile = new ProfileDef<string>();
            profile.UserID = CaltaFen.Nep.Context.GetRolContext(context).UserID;
            profile.Section = _CreateFlagListKey(entityViewId);
            profile.IsSerialize = false;
            profile = profileServices.QueryProfile(profile);
            if (profile != null && !string.IsNullOrEmpty(profile.Contents))
            {
                string[] tempList = profile.Contents.Split(FlagListSperator);
                // Stored bookmarks beyond the eighth are dropped. A stored display string holding
                // a tab would split into more than two fields.
                for (int i = 0; i < Math.Min(MaxFlagCount, tempList.Length); i++)
                {
                    flagList[i] = tempList[i].Split(FlagListInnerSperator);
                }
            }
            return flagList;
        }

        /// <summary>
        /// 保存所有标记
        /// 每个标记为一个string数组，数组内容为一个标记中保存的数据
        /// 数组第一个为实体对象总数字符串
        /// 数组第二个为实体显示用字符串
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entityViewId"></param>
        /// <param name="flagList"></param>
        public static void SaveFlagList(IContext context, int entityViewId, string[][] flagList)
        {
            string[] tempList = new string[MaxFlagCount];
            for (int i = 0; i < MaxFlagCount; i++)
            {
                // Missing bookmarks are padded with "0\t", which reads back as ["0",""]. For
                // example, two input bookmarks give six padded ones and seven ';' separators.
                if (i < flagList.Length)
                {
                    // Only the first two fields of each bookmark are written; each must have at
                    // least two.
                    tempList[i] = flagList[i][0] + FlagListInnerSperator + flagList[i][1];
                }
                else
                {
                    tempList[i] = "0" + FlagListInnerSperator;
                }
            }
            IProfileServices profileServices = new ProfileServices();
            ProfileDef<string> profile = new ProfileDef<string>();
            profile.UserID = CaltaFen.Nep.Context.GetRolContext(context).UserID;
            profile.Section = _CreateFlagListKey(entityViewId);
            profile.IsSerialize = false;
            profile.Contents = String.Join(FlagListSperator.ToString(), tempList);
            profileServices.SaveProfile(profile);
        }

        #endregion

        #region 持久化某个标记

        /// <summary>
        /// 生成保存某个标记内容到Profile的Key
        /// </summary>
        /// <returns></returns>
        private static string _CreateFlagContentKey(int flagIndex)
        {
            // The key holds only the index and no view id, so bookmark 3 of every entity view
            // shares "entityselect_flagcontent_3"; Submit and MSGSelectEntitys_Flag therefore use
            // SelectEntitys_FlagModel's per-view store.
            return "entityselect_flagcontent_" + flagIndex;
        }

        /// <summary>
        /// 从标记查询所有标记内的实体Key
        /// </summary>
        /// <param name="context"></param>
        /// <param name="flagIndex">标记的顺序号</param>
        /// <returns></returns>
        public static string[] QueryEntityKeyListFromFlag(IContext context, int flagIndex)
        {
            IProfileServices profileServices = new ProfileServices();
            ProfileDef<string> profile = new ProfileDef<string>();
            profile.UserID = CaltaFen.Nep.Context.GetRolContext(context).UserID;
            profile.Section = _CreateFlagContentKey(flagIndex);
            profile.IsSerialize = false;
            profile = profileServices.QueryProfile(profile);
            // A missing profile or empty contents gives an empty array, not null.
            if (profile != null && !string.IsNullOrEmpty(profile.Contents))
            {
                return profile.Contents.Split(FlagListSperator);
            }
            return new string[] { };
        }

        /// <summary>
        /// 保存实体Key列表到指定标记
        /// </summary>
        /// <param name="context"></param>
        /// <param name="flagIndex"></param>
        /// <param name="entityKeys"></param>
        public static void SaveEntityKeyListToFlag(IContext context, int flagIndex, string[] entityKeys)
        {
            IProfileServices profileServices = new ProfileServices();
            ProfileDef<string> profile = new ProfileDef<string>();
            profile.UserID = CaltaFen.Nep.Context.GetRolContext(context).UserID;
            profile.Section = _CreateFlagContentKey(flagIndex);
            profile.IsSerialize = false;
            // An empty key array saves empty contents, which QueryEntityKeyListFromFlag reads back
            // as an empty array.
            profile.Contents = String.Join(EntityKeySperator.ToString(), entityKeys);
            profileServices.SaveProfile(profile);
        }

        #endregion

        public void OnSubmit()
        {
            // Mode 1 expects "GetFlags", "Index", "EntityKeys" and "EntityViewId" in the provider.
            var Mode = (int)Provider["Mode"];
            if (Mode == 1)
            {
                var setFlags = (string[][])Provider["GetFlags"];
                // The stored count is the number of keys as text. For example, five keys at index
                // 2 set bookmark 2's first field to "5".
                setFlags[(int)Provider["Index"]][0] = ((string[])Provider["EntityKeys"]).Length.ToString();
                SaveFlagList(Context, (int)Provider["EntityViewId"], (string[][])Provider["GetFlags"]);
                SelectEntitys_FlagModel.SaveEntityKeyListToFlag(Context, (int)Provider["Index"], (string[])Provider["EntityKeys"], (int)Provider["EntityViewId"]);
            }
            else
            {
                // The message holds this provider itself, so the listener sees values as they are
                // when it calls GetEntityKeys.
                SendMessage(EntitySelectConst.EntitySelectMSG.MSGEntitySelect_FlagModel,
                    new MSGSelectEntitys_Flag(Context, Provider));
            }
        }

        public override void Action(string name)
        {
            switch (name)
            {
                case EntitySelectConst.EntitySelect_FlagModelConst.ActionInit:
                    OnInit();
                    break;
                case EntitySelectConst.EntitySelect_FlagModelConst.ActionSubmit:
                    OnSubmit();
                    break;
            }
        }

        private void OnInit()
        {
            Provider["SetFlags"] = QueryFlagList(Context, (int)Provider["EntityViewId"]);
        }
    }

    /// <summary>
    /// Carries the context and provider so the listener reads the bookmark's keys lazily, taking
    /// "Index" and "EntityViewId" at the moment GetEntityKeys is called.
    /// </summary>
    public class MSGSelectEntitys_Flag
    {
        private readonly IContext _context;
        private readonly IProvider _FlagProvider;

        public int EntityViewId
        {
            // This is read from the provider on each access, not captured when the message is
            // built.
            get { return (int)_FlagProvider["EntityViewId"]; }
        }

        public MSGSelectEntitys_Flag(IContext context, IProvider selectEntitysFlagProvider)
        {
            _context = context;
            _FlagProvider = selectEntitysFlagProvider;
        }

        public string[] GetEntityKeys()
        {
            return SelectEntitys_FlagModel.QueryEntityKeyListFromFlag(_context, (int)_FlagProvider["Index"], EntityViewId);
        }

    }
}
