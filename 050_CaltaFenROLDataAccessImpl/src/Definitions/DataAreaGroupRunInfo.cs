/*
 * Holds the runtime view of a data area group: its data areas indexed by code and its child groups
 * indexed by group ID. Together these form a tree that callers edit through the add, delete and
 * clear methods.
 */
using System.Collections.Generic;
namespace CaltaFen.ROL.DataAccess.Impl.Definitions
{
    using com.miletra.expression.parsing;
    using com.miletra.authority.resources;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.Nep.MiscUtil;
    using CaltaFen.ROL.DataAccess;
    using CaltaFen.ROL.DataAccess.Impl.Analyze;
    using com.miletra.authority.engine;

    #region DataAreaGroupRunInfo
    public class DataAreaGroupRunInfo
    {
        /// <summary>
        /// Data areas keyed by Code; adding one whose Code is null throws.
        /// </summary>
        private Dictionary<string, DataAreaDefine> _modalsarch;
        private Dictionary<int, DataAreaGroupRunInfo> _subModalgroups;
        public Dictionary<int, DataAreaGroupRunInfo> SubModalGroups
        {
            get { return _subModalgroups; }
        }

        public DataAreaGroup ModalGroup { get; internal set; }

        public DataAreaGroupRunInfo(DataAreaGroup group)
        {
            ModalGroup = group;
            _modalsarch = new Dictionary<string, DataAreaDefine>();
            _subModalgroups = new Dictionary<int, DataAreaGroupRunInfo>();
        }


        /// <summary>
        /// 增加模态
        /// </summary>
        public void AddModal(DataAreaDefine runInfo)
        {
            // The first data area added for a code is kept, and later ones with the same code are
            // ignored.
            if (!_modalsarch.ContainsKey(runInfo.Code))
                _modalsarch.Add(runInfo.Code, runInfo);
        }
        /// <summary>
        /// 删除模态
        /// </summary>
        public void DeleteModal(string modalCode)
        {
            // Removing a code that is not present does nothing.
            _modalsarch.Remove(modalCode);
        }
        /// <summary>
        /// 清除所有模态
        /// </summary>
        public void ClearModal()
        {
            _modalsarch.Clear();
        }
        /// <summary>
        /// 增加分组
        /// </summary>
        /// <param name="subGroup"></param>
        public void AddSubGroup(DataAreaGroupRunInfo subGroup)
        {
            // Unlike AddModal, a sub-group whose ID is already present replaces the earlier one.
            _subModalgroups[subGroup.ModalGroup.ID] = subGroup;
        }
        /// <summary>
        /// 删除子组
        /// </summary>
        public void DeleteSubGroup(int groupid)
        {
            _subModalgroups.Remove(groupid);
        }
        /// <summary>
        /// 清除所有子组
        /// </summary>
        public void ClearSubGroup() 
        {
            _subModalgroups.Clear();
        }
    }
    #endregion DataAreaGroupRunInfo
}
