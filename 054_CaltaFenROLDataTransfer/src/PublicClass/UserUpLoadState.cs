/*
 * Sorts a task's entities into groups by upload state for one task, period and data area, all
 * fixed at construction. Each list-based overload loads the task's entity table with
 * XmlDataTransform.GetEntityTableWithAllRow and creates an empty bucket for each requested state.
 * It then asks DataUploadManager.Instance for the state of each entity and drops the key or object
 * into the matching bucket. Entities in any other state are listed in a Chinese message stored in
 * WarningMsg. The single-state overloads build a one-item list, call the list version and return
 * just that state's bucket.
 */
namespace CaltaFen.ROL.DataTransfer.PublicClass
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using CaltaFen.ROL.BLL;
    using CaltaFen.Nep.ObjectServices;
    using CaltaFen.Nep;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.DataAccess;
    using CaltaFen.ROL.DataState;
    using CaltaFen.Nep.EntityModel;
    public class UserUpLoadState
    {
        public UserUpLoadState(int taskId, string period, string dataAreaCode, IContext rolContext)
        {
            this.TaskId = taskId;
            this.DataAreaCode = dataAreaCode;
            this.RolContext = rolContext;
            this.Period = period;
        }
        public int TaskId { get; set; }
        public string DataAreaCode { get; set; }
        public string Period { get; set; }
        public IContext RolContext { get; set; }
        /// <summary>
        /// Set only when a list overload runs to the end: an empty string if every entity matched,
        /// otherwise the joined message. Early null returns leave the previous value in place.
        /// </summary>
        public string WarningMsg { private set; get; }
        /// <summary>
        /// 得到某中状态下所有实体
        /// </summary>
        public Dictionary<RolDataState, List<string>> GetEntityByUpLoadStatus(List<RolDataState> dataStateList)
        {
            StringBuilder proMsg = new StringBuilder();
            // Returns null before the entity table is loaded when no states are requested. It also
            // returns null when the table is missing or empty.
            if (dataStateList == null || dataStateList.Count == 0)
            {
                return null;
            }
            using (IEntityTable entityTable = XmlDataTransform.GetEntityTableWithAllRow(TaskId, this.RolContext))
            {
                if (entityTable == null || entityTable.Count == 0)
                {
                    return null;
                }

                // Every requested state gets a bucket, even an empty one. A state listed twice
                // makes Dictionary.Add throw.
                Dictionary<RolDataState, List<string>> entityStateList = new Dictionary<RolDataState, List<string>>(dataStateList.Count);
                foreach (RolDataState dataState in dataStateList)
                {
                    entityStateList.Add(dataState, new List<string>());
                }


                List<string> entityKeys = new List<string>(entityTable.Count);
                for (int i = 0; i < entityTable.Count; i++)
                {
                    //获得实体的主键
                    entityKeys.Add(entityTable[i].EntityKeyData);
                }

                // This is one batch call for all keys. The loop below pairs result i with
                // entityKeys[i], so the states must come back in the same order and with at least
                // as many items.
                List<RolDataState> tempRestult = DataUploadManager.Instance.GetEntitiesState(TaskId, Period, DataAreaCode, entityKeys);

                List<string> currEntityList = null;

                for (int i = 0; i < tempRestult.Count; i++)
                {
                    RolDataState dataState = tempRestult[i];
                    //根据状态调整
                    if (entityStateList.TryGetValue(dataState, out currEntityList))
                    {
                        currEntityList.Add(entityKeys[i]);
                    }
                    else
                    {
                        // For a key X and requested states Affirmed and Reported, this builds "单位
                        // X 状态不是 已确认,已上报,". Cutting one character drops the last comma, and "、"
                        // then separates it from the next entity.
                        proMsg.Append("单位 ").Append(entityKeys[i]).Append(" 状态不是 ");
                        foreach (RolDataState rdsState in dataStateList)
                        {
                            proMsg.Append(GetUpLoadStatusStr(rdsState)).Append(",");
                        }
                        proMsg.Length = proMsg.Length - 1;
                        proMsg.Append("、");
                    }
                }
                // Removes the separator left after the last entity, so the message ends in the
                // last state name.
                if (proMsg.Length > 0)
                {
                    proMsg.Length = proMsg.Length - "、".Length;
                }
                WarningMsg = proMsg.ToString();
                return entityStateList;
            }
        }

        public List<string> GetEntityByUpLoadStatus(RolDataState dataState)
        {
            List<RolDataState> dataStateList = new List<RolDataState>(1){dataState};
            var entityState = GetEntityByUpLoadStatus(dataStateList);
            List<string> entityList = null;
            // Returns null when there is no table, but returns an empty list when the table exists
            // and no entity is in the state.
            if (entityState == null || entityState.Count == 0 || !entityState.TryGetValue(dataState, out entityList))
            {

                return null;
            }
            return entityList;
        }
        /// <summary>
        /// 获得在指定实体集合中且数据状态为指定状态的实体集合。
        /// </summary>
        public Dictionary<RolDataState, List<string>> GetEntityByUpLoadStatus(List<string> entityKeys, List<RolDataState> dataStates)
        {
            StringBuilder proMsg = new StringBuilder();

            if (dataStates == null || dataStates.Count == 0)
            {
                return null;
            }
            using (IEntityTable entityTable = XmlDataTransform.GetEntityTableWithAllRow(TaskId, this.RolContext))
            {
                if (entityTable == null || entityTable.Count == 0)
                {
                    return null;
                }

                Dictionary<RolDataState, List<string>> entityStateList = new Dictionary<RolDataState, List<string>>(dataStates.Count);
                foreach (RolDataState dataState in dataStates)
                {
                    entityStateList.Add(dataState, new List<string>());
                }
                List<string> currEntityList = null;

                // Keys not found in the entity table are skipped silently. They land in no bucket
                // and add nothing to WarningMsg.
                foreach (string entityKey in entityKeys)
                {
                    if (entityTable.FindByEntityKey(entityKey) != null)
                    {
                        // Unlike the overload that takes no keys, this asks for each entity's
                        // state with its own call.
                        RolDataState dataState = DataUploadManager.Instance.GetEntityState(TaskId, Period, DataAreaCode, entityKey, null);
                        //根据状态调整
                        if (entityStateList.TryGetValue(dataState, out currEntityList))
                        {
                            currEntityList.Add(entityKey);
                        }
                        else
                        {
                            proMsg.Append("单位 ").Append(entityKey).Append(" 状态不是 ");
                            foreach (RolDataState rds in dataStates)
                            {
                                proMsg.Append(GetUpLoadStatusStr(rds)).Append(",");
                            }
                            proMsg.Length = proMsg.Length - 1;
                            proMsg.Append("、");
                        }
                    }
                }
                if (proMsg.Length > 0)
                {
                    proMsg.Length = proMsg.Length - "、".Length;
                }
                WarningMsg = proMsg.ToString();
                return entityStateList;
            }
        }

        /// <summary>
        /// Maps a state to the Chinese text used in WarningMsg. Init and any unlisted state both
        /// map to "未上报".
        /// </summary>
        private string GetUpLoadStatusStr(RolDataState dataState)
        {
            switch (dataState)
            {
                case RolDataState.Affirmed:
                    return "已确认";
                case RolDataState.Init:
                    return "未上报";
                case RolDataState.NotAffirmed:
                    return "被退回";
                case RolDataState.Reported:
                    return "已上报";
                default:
                    return "未上报";
            }
        }
        /// <summary>
        /// 获得在指定实体集合中且数据状态为指定状态的实体集合。
        /// </summary>
        public List<string> GetEntityByUpLoadStatus(List<string> entityKeys, RolDataState dataState)
        {
            List<RolDataState> dataStates = new List<RolDataState>(1){dataState};
            var entityState = GetEntityByUpLoadStatus(entityKeys, dataStates);
            List<string> entityList = null;
            if (entityState == null || entityState.Count == 0 || !entityState.TryGetValue(dataState, out entityList))
            {
                return null;
            }
            return entityList;
        }
        /// <summary>
        ///  得到某中状态下所有实体，传入的实体集合中必须至少有一个在实体表（实体通用代码）中；否则返回null。
        /// </summary>
        public Dictionary<RolDataState, List<T>> GetEntityByUpLoadStatus<T>(List<T> entityObjs, List<RolDataState> dataStates, GetDwzdm<T> FunGetDwzdm)
        {
            StringBuilder proMsg = new StringBuilder();
            if (dataStates == null || dataStates.Count == 0)
            {
                return null;
            }

            using (var entityTable = XmlDataTransform.GetEntityTableWithAllRow(TaskId, this.RolContext))
            {
                if (entityTable == null || entityTable.Count == 0)
                {
                    return null;
                }
                Dictionary<RolDataState, List<T>> entityStateList = new Dictionary<RolDataState, List<T>>(dataStates.Count);
                foreach (var dataState in dataStates)
                {
                    entityStateList.Add(dataState, new List<T>());
                }

                List<T> currEntityList = null;

                foreach (var entityObj in entityObjs)
                {
                    // The delegate turns each object into the entity key used for the table lookup
                    // and the state query. The bucket then holds the object itself, not the key.
                    var entityKey = FunGetDwzdm(entityObj);
                    if (entityTable.FindByEntityKey(entityKey) != null)
                    {
                        var dataState = DataUploadManager.Instance.GetEntityState(TaskId, Period, DataAreaCode, entityKey, null);
                        //根据状态调整
                        if (entityStateList.TryGetValue(dataState, out currEntityList))
                        {
                            currEntityList.Add(entityObj);
                        }
                        else
                        {
                            proMsg.Append("单位 ").Append(entityKey).Append(" 状态不是 ");
                            foreach (var rds in dataStates)
                            {
                                proMsg.Append(this.GetUpLoadStatusStr(rds)).Append(",");
                            }
                            proMsg.Length = proMsg.Length - 1;
                            proMsg.Append("、");
                        }
                    }
                }
                if (proMsg.Length > 0)
                {
                    proMsg.Length = proMsg.Length - "、".Length;
                }
                WarningMsg = proMsg.ToString();
                return entityStateList;
            }
        }
        public List<T> GetEntityByUpLoadStatus<T>(List<T> entityObjs, RolDataState dataState, GetDwzdm<T> FunGetDwzdm)
        {
            // Returns null for a null or empty object list before any table is loaded.
            if (entityObjs == null || entityObjs.Count == 0)
            {
                return null;
            }

            var dataStates = new List<RolDataState>(1) { dataState };
            var entityState = GetEntityByUpLoadStatus(entityObjs, dataStates, FunGetDwzdm);
            List<T> entityList = null;
            if (entityState == null || entityState.Count == 0 || !entityState.TryGetValue(dataState, out entityList))
            {

                return null;
            }
            return entityList;
        }
    }
}
