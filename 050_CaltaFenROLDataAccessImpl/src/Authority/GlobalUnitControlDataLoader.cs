/*
 * Wraps a default control-string loader for the authority engine and adds permissions that a user
 * gains through links to other units. Calls that do not involve such links pass straight through.
 * For a single actor with linked entity keys, control strings stored on the actor's user links
 * under the vgd__owner and vgd__children fields are merged in. Resource keys starting with vg__
 * map to vgd__children with the prefix removed, and other keys map to vgd__owner. When _hasBblx is
 * set, a key ending in 0 or 1 with no link can match the same key ending in 9, and a linked key
 * ending in 9 also yields its 0 and 1 variants.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.miletra.authority.actors;
using com.miletra.authority.control;
using com.miletra.authority.resources;

namespace CaltaFen.ROL.DataAccess.Impl.Authority
{
    /// <summary>
    /// 跨单位授权用的权限引擎控制数据加载器
    /// </summary>
    internal class GlobalUnitControlDataLoader:ControlStringLoader
    {
        /// <summary>
        /// When set, keys ending in 0 or 1 fall back to the key ending in 9, and resource lists are
        /// expanded in the reverse direction.
        /// </summary>
        private readonly bool _hasBblx;

        /// <summary>
        /// Supplies the user links of an actor; each link's duty control strings are read from the
        /// default loader.
        /// </summary>
        private readonly IUserLinkCache _userLinkCache;
        /// <summary>
        /// Tells whether an actor is linked to an entity key and lists all keys an actor is linked
        /// to.
        /// </summary>
        private readonly UserEntityLinkManager _userEntityLinkManager;
        private readonly ControlStringLoader _defaultLoader;
        public ControlStringLoader DefaultLoader
        {
            get { return _defaultLoader; }
        }
        
        internal GlobalUnitControlDataLoader(ControlStringLoader defaultLoader, IUserLinkCache userLinkCache,
            UserEntityLinkManager linkEntities, bool hasBblx)
        {
            _defaultLoader = defaultLoader;
            _userLinkCache = userLinkCache;
            _userEntityLinkManager = linkEntities;
            _hasBblx = hasBblx;
        }

        /// <summary>
        /// Overlays two control strings position by position: the default character wins unless it
        /// is '\0' or missing, in which case the duty character is used. Example: default "A\0" and
        /// duty "BCD" give "ACD". A null on either side returns the other string unchanged.
        /// </summary>
        private static string CombineControlString(string defaultControlString, string dutyControlString)
        {
            if (defaultControlString == null)
                return dutyControlString;
            if (dutyControlString == null)
                return defaultControlString;
            int len1 = defaultControlString.Length;
            int len2 = dutyControlString.Length;
            char[] charSeq = new char[Math.Max(len1, len2)];
            for (int i = 0; i < charSeq.Length; i++)
            {
                charSeq[i] = i < len1 ? defaultControlString[i] : '\0';
                if (charSeq[i] == 0)
                    charSeq[i] |= i < len2 ? dutyControlString[i] : '\0';

            }
            return new string(charSeq);
        }

        /// <summary>
        /// Unpacks each position of both strings and repacks it as their union. Allow-act and both
        /// admin flags are ORed, and refuse-act survives only when one side refuses and neither
        /// side allows. Missing positions count as '\0', so the result has the length of the longer
        /// string; a null input returns the other string.
        /// </summary>
        private static string OrControlString(string defaultControlString, string dutyControlString)
        {
            if (defaultControlString == null)
                return dutyControlString;
            if (dutyControlString == null)
                return defaultControlString;
            var controlData1 = new ControlData();
            var controlData2 = new ControlData();
            int len1 = defaultControlString.Length;
            int len2 = dutyControlString.Length;
            char[] charSeq = new char[Math.Max(len1, len2)];
            for (int i = 0; i < charSeq.Length; i++)
            {
                controlData1.PackedData = i < len1 ? defaultControlString[i] : '\0';
                controlData2.PackedData = i < len2 ? dutyControlString[i] : '\0';
                bool refuseAct = controlData1.RefuseAct || controlData2.RefuseAct;
                // An allow on either side cancels a refusal from the other side.
                refuseAct = refuseAct && !controlData1.AllowAct && !controlData2.AllowAct;
                charSeq[i] =ControlDataPacking.getPackedData(controlData1.AllowAct || controlData2.AllowAct,
                    refuseAct, controlData1.AllowAdmin || controlData2.AllowAdmin,
                    controlData1.RefuseAdmin || controlData2.RefuseAdmin);
            }
            return new string(charSeq);
        }
        /// <summary>
        /// 取得指定的授权主体对指定的资源的权限配置数据
        /// </summary>
        /// <param name="actorKey"></param>
        /// <param name="resourceKey"></param>
        /// <returns>如果没有设置则返回START</returns>
        public string getControlString(int actorKey, object resourceKey)
        {
            // This overload carries no cross-unit data.
            return _defaultLoader.getControlString(actorKey, resourceKey);
        }


        /// <summary>
        /// 获取指定的授权主体对指定的资源的权限配置数据
        /// </summary>
        /// <param name="actorKey"></param>
        /// <param name="resourceKey"></param>
        /// <param name="getInheritedOnly">只获取继承权限</param>
        /// <returns>如果没有设置则返回START</returns>
        public string getControlString(int actorKey, object resourceKey, bool getInheritedOnly)
        {
            string dutyControlString = null;
            // The resource key must be a string; the cast fails for any other type.
            var resKey = (string)resourceKey;
            int dutyType = 0;
            string dutyField;
            // dutyType is 0 for a vg__ key and 1 for a plain key, and the 9 fallback below adds
            // one more. A value of 2 therefore means a plain key that went through the fallback.
            if (resKey.StartsWith("vg__"))//vg__项目数据
            {
                dutyField = "vgd__children";//vgd__children资源树节点上数据权限记录到以vgd__children为前缀的字段上
                resKey = resKey.Substring("vg__".Length);//projectdata
            }
            else
            {
                dutyField = "vgd__owner";//自己包括控制子节点,记录到vgd__owner字段,资源树节点上数据权限记录到以vgd__children为前缀的字段上
                dutyType ++;
            }
            //判断此能力中心人员是否有此上级单位关联
            if(!_userEntityLinkManager.ExistLink(actorKey, resKey))
            {
                // Example with _hasBblx: a plain key ab1 with no link for the actor becomes ab9
                // and sets dutyType to 2. If ab9 has no link either, the key is dropped and no
                // duty string is added.
                if (_hasBblx && (resKey[resKey.Length - 1] == '0' || resKey[resKey.Length - 1] == '1'))
                {
                    //权限时代,一些带合并处理的资源,
                    //如果不存在这些用户的联查选择了这些资源,
                    //则判断是否选择了合并库,是合并库的话也算拥有权限
                    dutyType++;
                    resKey = resKey.Substring(0, resKey.Length - 1) + '9';
                    if (!_userEntityLinkManager.ExistLink(actorKey, resKey))
                        resKey = null;
                }
                else
                    resKey = null;
            }
            // Duty strings are gathered only for a linked key. Every user link of the actor
            // contributes, and the contributions are ORed together.
            if (resKey != null)
            {
                //这里要注意，如果此人拥有多个授权名单，意味着此人拥有多套授权身份，则数据权限取并集
                var ls = new List<int>(4);
                _userLinkCache.getUserLinks(actorKey, ls);
                foreach (int userLink in ls)
                {
                    string linkDutyControlString = _defaultLoader.getControlString(userLink, dutyField);
                    // For a plain key reached through the 9 fallback, the link's vgd__children
                    // string is ORed into its vgd__owner string before merging.
                    if (dutyType == 2)
                    {
                        //vgd__owner字段既表示自己能查看哪些资源,也表示自己能控制哪些子节点的权限数据域
                        linkDutyControlString = OrControlString(linkDutyControlString,// 取并集
                            _defaultLoader.getControlString(userLink, "vgd__children"));
                    }
                    dutyControlString = OrControlString(dutyControlString, linkDutyControlString); // vgd__owner 和children
                }
            }
            // The default string is looked up with the original resource key, not the mapped one,
            // and is skipped when only inherited data is wanted. Any non-zero default position
            // then overrides the duty data at that position.
            string defaultControlString = getInheritedOnly ? null : _defaultLoader.getControlString(actorKey, resourceKey);
            return CombineControlString(defaultControlString, dutyControlString);
        }

        /// <summary>
        /// This method and the next one pass through with no cross-unit data.
        /// </summary>
        public void getControlStringsByActor(int actorKey, Hashtable resourceCtrlStrings)
        {
            _defaultLoader.getControlStringsByActor(actorKey, resourceCtrlStrings);
        }

        public void getControlStringsByResource(object resKey, SortedList resourceCtrlStrings)
        {
            _defaultLoader.getControlStringsByResource(resKey, resourceCtrlStrings);
        }

        /// <summary>
        /// The default loader fills controlStrings first. Cross-unit strings are then appended only
        /// for a call with exactly one actor who has linked entity keys. For each resource key that
        /// is linked, directly or through the 9 fallback, every user link's duty string for the
        /// mapped field is appended as a separate entry, without merging.
        /// </summary>
        public void getControlStrings(IList actorsKey, IList resourcesKey, IList controlStrings)
        {
            _defaultLoader.getControlStrings(actorsKey, resourcesKey, controlStrings);
            //下面是追加跨单位的权限数据
            List<string> linkedDepts = null;
            int actorKey = 0;
            if (actorsKey.Count == 1)
            {
                // The single actor key must be an int.
                actorKey = (int)actorsKey[0];
                linkedDepts = new List<string>(4);
                _userEntityLinkManager.getUserLinkedEntitysKey(actorKey, linkedDepts);
            }
            if (linkedDepts == null || linkedDepts.Count == 0)
                return;
            List<int> ls = null;
            // A hash set gives a direct membership test for each resource key.
            var resHs = new HashSet<string>(linkedDepts);
            for (int i = 0, c = resourcesKey.Count; i < c; i++) //append
            {
                //找到所属的资源树节点
                var resKey = resourcesKey[i] as string;
                // Null, empty and non-string resource keys are skipped.
                if (string.IsNullOrEmpty(resKey))
                    continue;
                string dutyField;
                if (resKey.StartsWith("vg__"))//vg__项目数据
                {
                    dutyField = "vgd__children";//vgd__children资源树节点上数据权限记录到以vgd__children为前缀的字段上
                    resKey = resKey.Substring("vg__".Length);//projectdata
                }
                else
                    dutyField = "vgd__owner";//自己包括控制子节点,记录到vgd__owner字段,资源树节点上数据权限记录到以vgd__children为前缀的字段上

                if (!resHs.Contains(resKey))
                {
                    //权限时代,一些带合并处理的资源,如果不存在这些用户的联查选择了这些资源,则判断是否选择了合并库,是合并库的话也算拥有权限
                    if (_hasBblx && (resKey[resKey.Length - 1] == '0' || resKey[resKey.Length - 1] == '1'))
                    {
                        resKey = resKey.Substring(0, resKey.Length - 1) + '9';
                        if (!resHs.Contains(resKey))
                            resKey = null;
                    }
                    else
                        resKey = null;
                }
                if (resKey != null)
                {
                    // User links are loaded once, at the first linked resource, and reused for the
                    // rest.
                    if (ls == null)
                    {
                        ls = new List<int>(4);
                        _userLinkCache.getUserLinks(actorKey, ls);
                    }
                    foreach (int userLink in ls)//需要循环追加权限
                    {
                        string linkDutyControlString = _defaultLoader.getControlString(userLink, dutyField);
                        if (linkDutyControlString != null)
                            controlStrings.Add(linkDutyControlString);
                    }
                }
            }
        }

        /// <summary>
        /// After the default loader adds its allowed resources, a single actor with linked keys
        /// also gets those keys when any user link allows the operation in its vgd__owner string.
        /// The keys are added again with the vg__ prefix when any link allows it in vgd__children.
        /// Example with _hasBblx: linked key ab9 plus an owner allow adds ab9, ab1 and ab0.
        /// </summary>
        public void getAllowActResources(IList actorsKey, int operationID, IList resourcesKey)
        {
            _defaultLoader.getAllowActResources(actorsKey, operationID, resourcesKey);
            List<string> linkedDepts = null;
            int actorKey = 0;
            if (actorsKey.Count == 1)
            {
                actorKey = (int)actorsKey[0];
                linkedDepts = new List<string>(4);
                _userEntityLinkManager.getUserLinkedEntitysKey(actorKey, linkedDepts);
            }
            if (linkedDepts == null || linkedDepts.Count == 0)
                return;
            bool add1 = false;
            bool add2 = false;
            var ls = new List<int>(4);
            _userLinkCache.getUserLinks(actorKey, ls);
            foreach (int userLink in ls)
            {
                string linkDutyControlString = _defaultLoader.getControlString(userLink, "vgd__owner");
                if (linkDutyControlString != null)
                {
                    // A string too short to hold the operation's position counts as no allow.
                    if (linkDutyControlString.Length > operationID && new ControlData(linkDutyControlString[operationID]).AllowAct)
                        add1 = true;
                }

                linkDutyControlString = _defaultLoader.getControlString(userLink, "vgd__children");
                if (linkDutyControlString != null)
                {
                    if (linkDutyControlString.Length > operationID && new ControlData(linkDutyControlString[operationID]).AllowAct)
                        add2 = true;
                }
            }
            if (add1)
            {
                if (_hasBblx)
                {
                    //权限时代：一些带合并处理的资源,如果表的登录ID中存在则,子节点(以vgd__chidren形式)有权限的话.
                    //父节点也需要\\合并处理的操作节点，所以需要把登录单位切换为合并状态(编号9)行
                    foreach (string resKey in linkedDepts)
                    {
                        resourcesKey.Add(resKey);
                        if (resKey[resKey.Length - 1] == '9')
                        {
                            resourcesKey.Add(resKey.Substring(0, resKey.Length - 1) + '1');
                            resourcesKey.Add(resKey.Substring(0, resKey.Length - 1) + '0');
                        }
                    }
                }
                else
                {
                    //更改为vgd__owner和vgd__children分开存储后,要追加授权的资源key,以便让后续的判断顺利进行
                    foreach (string resKey in linkedDepts)
                        resourcesKey.Add(resKey);
                }
            }
            if (add2)
            {
                //更改为vgd__owner和vgd__children分开存储后,要追加授权的资源key,以便让后续的判断顺利进行
                foreach (string resKey in linkedDepts)
                    resourcesKey.Add("vg__" + resKey);//与项目的vg__符合
            }
        }

        /// <summary>
        /// Mirrors getAllowActResources but tests refuse-act flags and adds the linked keys to the
        /// forbidden list.
        /// </summary>
        public void getForbidActResources(IList actorsKey, int operationID, IList resourcesKey)
        {
            _defaultLoader.getForbidActResources(actorsKey, operationID, resourcesKey);
            List<string> linkedDepts = null;
            int actorKey = 0;
            if (actorsKey.Count == 1)
            {
                actorKey = (int)actorsKey[0];
                linkedDepts = new List<string>(4);
                _userEntityLinkManager.getUserLinkedEntitysKey(actorKey, linkedDepts);
            }
            if (linkedDepts == null || linkedDepts.Count == 0)
                return;
            bool add1 = false;
            bool add2 = false;
            var ls = new List<int>(4);
            _userLinkCache.getUserLinks(actorKey, ls);
            foreach (int userLink in ls)
            {
                string linkDutyControlString = _defaultLoader.getControlString(userLink, "vgd__owner");
                if (linkDutyControlString != null)
                {
                    // As with allows, a string too short to hold operationID gives no refusal.
                    if (linkDutyControlString.Length > operationID && new ControlData(linkDutyControlString[operationID]).RefuseAct)
                        add1 = true;
                }

                linkDutyControlString = _defaultLoader.getControlString(userLink, "vgd__children");
                if (linkDutyControlString != null)
                {
                    if (linkDutyControlString.Length > operationID && new ControlData(linkDutyControlString[operationID]).RefuseAct)
                        add2 = true;
                }
            }
            if (add1)
            {
                if (_hasBblx)
                {
                    //权限时代：一些带合并处理的资源,如果表的登录ID中存在则,子节点(以vgd__chidren形式)有禁止权限的话.
                    //父节点也需要\\合并处理的操作节点，所以需要把登录单位切换为合并状态(编号9)行
                    foreach (string resKey in linkedDepts)
                    {
                        resourcesKey.Add(resKey);
                        if (resKey[resKey.Length - 1] == '9')
                        {
                            resourcesKey.Add(resKey.Substring(0, resKey.Length - 1) + '1');
                            resourcesKey.Add(resKey.Substring(0, resKey.Length - 1) + '0');
                        }
                    }
                }
                else
                {
                    //更改为vgd__owner和vgd__children分开存储后,要追加授权的资源key,以便让后续的判断顺利进行
                    foreach (string resKey in linkedDepts)
                        resourcesKey.Add(resKey);
                }
            }
            if (add2)
            {
                //更改为vgd__owner和vgd__children分开存储后,要追加授权的资源key,以便让后续的判断顺利进行
                foreach (string resKey in linkedDepts)
                    resourcesKey.Add("vg__" + resKey);//与项目的vg__符合
            }
        }
    }
}
