/*
 * Manages SynchSchemeGroup records: create, update, delete, and fetch by id or code. It also lists
 * all groups, searches them by substring, lists roots or the children of a parent id, swaps two
 * groups and hands out the next group id. Groups can also be run by hand, with or without an
 * operator id.
 */
using System.Collections.Generic;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;

namespace CaltaFen.ROL.MultiStageDeploy.DataManage
{
    public interface ISynchSchemeGroupManager
    {

        #region 同步方案组的CRUD

        /// <summary>
        /// Insert is the one write here without an operator key parameter.
        /// </summary>
        bool InsertSynchronizationGroup(SynchSchemeGroup group);
        bool UpdateSynchronizationGroup(SynchSchemeGroup group, int operatorKey);
        bool DeleteSynchronizationGroup(int id, int operatorKey);
        SynchSchemeGroup QuerySynchronizationGroup(int id, int operatorKey);
        SynchSchemeGroup FindSynchronizationGroup(string code, int operatorKey);
        #endregion

        #region 查询同步方案组的方法

        void GetAllSynchronizationGroups(List<SynchSchemeGroup> groups, int operatorKey);
        void GetAllSynchronizationGroupsId(List<int> groupIds, int operatorKey);
        void SearchSynchronizationGroups(List<SynchSchemeGroup> groups, int operatorKey, string subString);
        void GetRootGroups(List<SynchSchemeGroup> groups, int operatorKey);
        void GetChildGroups(List<SynchSchemeGroup> groups, int parentGroupId, int operatorKey);
        bool ExchangeSynchronizationGroups(int id1, int id2, int operatorKey);
        bool ExistGroup(int groupId);
        int DeleteAll();
        int GetNextGroupId();
        #endregion

        #region 手动执行方案组

        void Run(SynchSchemeGroup schemeGroup, int operatorId);
        void RunWithoutAuth(SynchSchemeGroup schemeGroup);
        #endregion
    }
}
