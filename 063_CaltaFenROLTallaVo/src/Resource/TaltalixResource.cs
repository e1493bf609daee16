/*
 * Exposes JIO schemes to the miletra authority framework as one flat resource category.
 * TaltalixSchemeResource answers the framework's lookups by querying scheme base info through
 * TaltalixAccessFactory with the current app context, and it wraps each scheme in a
 * TaltalixResouce. Resource keys are scheme GUIDs written as 32 hex digits, with the digits of the
 * first three GUID fields reordered by GuidExchange. ToResKey applies that reordering to make a
 * key, and ResKeyToGuid undoes it. The category has no groups and no child items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.miletra.authority.resources;
using com.miletra.dao.impl;
using com.miletra.query.estriple;
using com.miletra.util;
using com.miletra.authority.intf;
using com.miletra.authority.control;
using com.miletra.authority.model;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Controls.SystemUtils;
using com.miletra.query;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.Authority;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixScheme;
using CaltaFen.Nep;
using CaltaFen.ROL.Authority;

namespace CaltaFen.ROL.TallaVo.Resource
{
    /// <summary>
    /// Lets one scheme act as both resource and resource item; it keeps the scheme info and derives
    /// the key and title from it on every read.
    /// </summary>
    class TaltalixResouce : IResource, IResItem
    {
        private readonly TaltalixSchemeBaseInfo SchemeBaseInfo;

        public TaltalixResouce(TaltalixSchemeBaseInfo schemeBaseInfo)
        {
            SchemeBaseInfo = schemeBaseInfo;
        }
        #region IResource 成员

        /// <summary>
        /// Gives the same encoded string that getResource decodes through ResKeyToGuid, so a key
        /// read here leads back to this scheme.
        /// </summary>
        public object ResKey
        {
            get { return TaltalixSchemeResource.ToResKey(SchemeBaseInfo.SchemeGuid); }
        }

        public string Title
        {
            get { return SchemeBaseInfo.GetDisplayTitle(); }
        }

        #endregion
    }

    /// <summary>
    /// Resource category with string keys, in which every scheme is a root item.
    /// </summary>
    public class TaltalixSchemeResource : ResourceCategory
    {
        public static readonly string Code = "sys_taltalixScheme";
        public const string TaltalixControlString = "CCC";

        /// <summary>
        /// Read again on each use, so queries run with whatever AppUtils.CurrentContext is at call
        /// time.
        /// </summary>
        private IContext RolContext
        {
            get { return AppUtils.CurrentContext; }
        }

        public TaltalixSchemeResource(string key, int cacheLevel)
            : base(key, ResourceKeyType.String)
        {
            this.title = "JIO方案";
            this.businessGroup = null;
            this.ListOrder = "1001";
            this.operationSet = new TaltalixSchemeOperation();
            this.enableChildrenOperations = false;
            this.EnableLinksCache = false;
            this.EnableConditionGroup = false;

            // Control strings are cached only when cacheLevel is CACHE_LEVEL4 or higher; the
            // registrar passes CACHE_LEVEL4, which turns caching on.
            setEnableControlStringCache(cacheLevel >= ControlLevel.CACHE_LEVEL4);
        }

        /// <summary>
        /// The DAO is built on Code with string keys, the same key type given to the base
        /// constructor.
        /// </summary>
        public override ControlStringDAO createControlStringDAO()
        {
            return new ControlStringDAOImpl(Code, ResourceKeyType.String);
        }

        /// <summary>
        /// No key is ever a group key, because this category has no groups.
        /// </summary>
        public override bool isResGroupKey(object resItemKey)
        {
            return false;
        }

        /// <summary>
        /// Formats the GUID as 32 hex digits without dashes and then reorders them; for example
        /// 00112233445566778899aabbccddeeff becomes 33221100554477668899aabbccddeeff.
        /// </summary>
        internal static string ToResKey(Guid guid)
        {
            return GuidExchange(guid.ToString("N"));
        }
        //ResourceKey在DAO中都是使用字符串的guid，数据库中端的时候由于没有mbcs库
        //与.net中guid N格式的编码不一致。
        //不规则的32个字符，先在DAO一端将其编码成固定位置格式的字符串。
        private static string GuidExchange(String guidStr)
        {
            // The eight swaps reverse the byte order of the first three GUID fields (8, 4 and 4
            // hex digits) and leave the last 16 digits as they are; the swaps don't overlap, so
            // applying this twice returns the input, which is how ResKeyToGuid decodes.
            char[] cArr = guidStr.ToCharArray();
            Swap(cArr, 0, 6);
            Swap(cArr, 1, 7);
            Swap(cArr, 2, 4);
            Swap(cArr, 3, 5);
            Swap(cArr, 8, 10);
            Swap(cArr, 9, 11);
            Swap(cArr, 12, 14);
            Swap(cArr, 13, 15);
            return new String(cArr);
        }

        private static void Swap(char[] array, int index1, int index2)
        {
            char c = array[index1];
            array[index1] = array[index2];
            array[index2] = c;
        }

        /// <summary>
        /// Inverse of ToResKey: it swaps the digits back and parses the result as a GUID.
        /// </summary>
        public static Guid ResKeyToGuid(object key)
        {
            if (key is Guid)
            {
                return new Guid(GuidExchange(((Guid)key).ToString("N"))); 
            }
            else
            {
                // Any other key is read through ToString, which must give the 32-digit form that
                // ToResKey produces.
                return new Guid(GuidExchange(key.ToString()));
            }
        }

        public override IResource getResource(int operatorKey, object resourceKey)
        {
            Guid guid;
            if (resourceKey is String) //字符串，Guid在N格式中，32个字符。
            {
                guid = ResKeyToGuid(resourceKey);
            }
            else
            {
                // Keys that aren't strings, such as a Guid, are parsed as they are, without the
                // swap.
                guid = new Guid(resourceKey.ToString());
            }

            TaltalixSchemeBaseInfo schemeBaseInfo = TaltalixAccessFactory.GetTaltalixSchemeAccess(true).QuerySchemeBaseInfo(RolContext, guid); ;

            // A GUID with no matching scheme gives null instead of a resource.
            if (schemeBaseInfo == null)
            {
                return null;
            }
            return new TaltalixResouce(schemeBaseInfo);
        }

        public override IResourceGroup getResourceGroup(int operatorKey, object resGroupKey)
        {
            return null;
        }

        public override void getIncludingResourceKeys(IList resItemKeys, IList resourcesKey)
        {
            // Item keys and resource keys are the same here, so each item key is appended
            // unchanged to resourcesKey.
            for (int i = 0; i < resItemKeys.Count; i++)
            {
                resourcesKey.Add(resItemKeys[i]);
            }
        }

        public override IResItem[] getRootItems(int operatorKey)
        {
            // Each scheme returned here becomes one root item, in the order the list enumerates
            // them.
            IList<TaltalixSchemeBaseInfo> schemeBaseInfos = TaltalixAccessFactory.GetTaltalixSchemeAccess(true).QueryAllSchemeBaseInfo(RolContext);

            //无相关方案
            if (schemeBaseInfos == null || schemeBaseInfos.Count == 0)
            {
                // A null or empty result still gives an empty array, never null.
                return new IResItem[0];
            }
            TaltalixResouce[] resources = new TaltalixResouce[schemeBaseInfos.Count];
            int i = 0;
            foreach (TaltalixSchemeBaseInfo schemeBaseInfo in schemeBaseInfos)
            {
                resources[i++] = new TaltalixResouce(schemeBaseInfo);
            }
            return resources;
        }

        public override IResItem[] getChildItems(int operatorKey, object resItemKey)
        {
            // Schemes have no child items.
            return new IResItem[0];
        }

        /// <summary>
        /// This method and getGroupsParentKey leave their lists unchanged, because no resource
        /// groups exist.
        /// </summary>
        public override void getResourceLinkGroupsKey(object resourceKey, IList resourceGroupsKey)
        {
        }

        public override void getGroupsParentKey(IList resourceGroupsKey, IList parentGroupsKey)
        {
        }
    }
}
