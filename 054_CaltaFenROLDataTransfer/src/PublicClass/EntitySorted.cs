/*
 * Collects server entity infos, each with a type and an order text, and returns them sorted by a
 * prefixed key. The dictionary only guarantees unique order keys, and EntitySortedInfo derives the
 * comparison key from the type and order. GetSortedInfo sorts a copy of the stored values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.DataTransfer.Impl;
using com.miletra.util;

namespace CaltaFen.ROL.DataTransfer.PublicClass
{
    public class EntitySorted
    {
        private Dictionary<string, EntitySortedInfo> _entitySortedInfos;

        /// <summary>
        /// Colliding order keys are made unique by appending OrderGenerator.NewStringOrder(1)
        /// output until the key is unused. The stored entry keeps the original order, so entries
        /// with equal type and order compare equal and their relative position after sorting is not
        /// fixed. Always returns true; order must not be null.
        /// </summary>
        public bool AddEntitySortedInfo(string bblx, string order, ServerEntityInfo info)
        {
            if (_entitySortedInfos == null)
            {
                _entitySortedInfos = new Dictionary<string, EntitySortedInfo>();
            }

            StringBuilder tmpOrder = new StringBuilder(order);
            if (_entitySortedInfos.ContainsKey(order))
            {
                tmpOrder.Append(OrderGenerator.NewStringOrder(1));
                while (_entitySortedInfos.ContainsKey(tmpOrder.ToString()))
                {
                    tmpOrder.Append(OrderGenerator.NewStringOrder(1));
                }
            }

            _entitySortedInfos.Add(tmpOrder.ToString(), new EntitySortedInfo(bblx, order, info));

            return true;

        }

        public List<ServerEntityInfo> GetSortedInfo()
        {
            if (_entitySortedInfos == null || _entitySortedInfos.Count == 0)
            {
                return new List<ServerEntityInfo>(0);
            }

            List<EntitySortedInfo> tmpInfo = _entitySortedInfos.Values.ToList();
            tmpInfo.Sort(Compare);
            List<ServerEntityInfo> retInfo = new List<ServerEntityInfo>(tmpInfo.Count);
            foreach (EntitySortedInfo info in tmpInfo)
            {
                retInfo.Add(info.entityInfos);
            }

            return retInfo;
        }

        /// <summary>
        /// Uses culture-sensitive string.Compare on the prefixed key.
        /// </summary>
        private int Compare(EntitySortedInfo x, EntitySortedInfo y)
        {
            return string.Compare(x.EntityOrderEx, y.EntityOrderEx );
        }
    }

    public class EntitySortedInfo
    {
        #region 定义常量
        private const string CeConst = "0";
        public const string BbConst = "1";
        private const string OtherConst = "2";
        #endregion
        public string EntityBblx;
        public string EntityOrder;
        public ServerEntityInfo entityInfos;

        public string EntityOrderEx;

        public EntitySortedInfo(string bblx, string order, ServerEntityInfo info)
        {
            EntityBblx = bblx;
            EntityOrder = order;
            entityInfos = info;

            GetEntityOrderEx();
        }

        /// <summary>
        /// Type "1" gets prefix "0" and every other type gets "2", so type "1" entries sort first.
        /// For example, type "1" with order "05" gives "005", and type "0" with order "01" gives
        /// "201".
        /// </summary>
        private string GetEntityOrderEx()
        {
            switch (EntityBblx)
            {
                case BbConst:
                    EntityOrderEx = EntityOrder.Insert(0, CeConst);
                    break;
                default:
                    EntityOrderEx = EntityOrder.Insert(0, OtherConst);
                    break;
            }

            return EntityOrderEx;
        }
    }

    /// <summary>
    /// Celx has the same value as EntitySortedInfo.BbConst, so entries typed Celx sort ahead of
    /// Bblx ones.
    /// </summary>
    public class EntityBblxConst
    {
        public const string Celx = "1";
        public const string Bblx = "0";
    }
}
