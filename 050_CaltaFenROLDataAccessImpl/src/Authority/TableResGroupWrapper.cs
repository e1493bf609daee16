/*
 * Represents a table as an authority resource group and item. It is keyed by the bitwise
 * complement of its id, so tables with non-negative ids get negative keys. GetTableIdByResKey
 * reverses this encoding. Title loads the table definition through the runtime controller only
 * when it is first needed.
 */
using System;
using com.miletra.authority.resources;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Authority
{
    /// <summary>
    /// 封装了table实体
    /// </summary>
    [Serializable]
    public class TableResGroupWrapper : IResourceGroup, IResItem
    {
        private readonly int _tableId;
        private TableDefine _tableDefine;

        private TableDefine Table
        {
            get
            {
                // Loads again when nothing is cached or the cached definition has ID 0, so an
                // empty result is tried again on the next access.
                if (_tableDefine == null || (_tableDefine != null && _tableDefine.ID == 0))
                    _tableDefine = GetTableById(_tableId);
                return _tableDefine;
            }
        }

        public static TableDefine GetTableById(int tableId)
        {
            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            IDataDefinitionsRuntimeController runtimeController = manager.GetRuntimeController();
            return runtimeController.QueryTableDefine(tableId);
        }

        public static int GetTableIdByResKey(Object resKey)
        {
            int result;
            // A key that does not parse leaves result at 0 and so returns -1. For example, key -6
            // gives 5, the reverse of ResKey.
            int.TryParse(resKey.ToString(), out result);
            return ~result;
        }

        public TableResGroupWrapper(int tableId)
        {
            _tableId = tableId;
        }

        public object ResKey
        {
            get
            {
                return ~_tableId;
            }
        }

        public string Title
        {
            get { return Table.Title; }
        }

        /// <summary>
        /// No parent, no condition and no virtual children, so table groups form one flat level.
        /// </summary>
        public Object ParentGroupKey
        {
            get { return null; }
        }

        public bool IsConditional
        {
            get { return false; }
        }

        public string ConditionExpression
        {
            get { return null; }
        }

        public Object VirtualChildrenRootKey
        {
            get { return null; }
        }
    }
}
