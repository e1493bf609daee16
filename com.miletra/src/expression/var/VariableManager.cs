/*
 * Keeps expression variables in a dictionary keyed by the upper-cased name. As a result, add,
 * remove and find treat names case-insensitively, and a later add under the same name replaces the
 * earlier variable. As a DynamicDataFinder it answers only plain item lookups with no task tag and
 * no group, wrapping the found variable in a new VariableDataNode. Row, column and coordinate
 * queries always return null.
 */
using System.Collections.Generic;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.lists;

namespace com.miletra.expression.var
{
    /// <summary>
    /// 变量表。名称不区分大小写（按大写保存）；作为数据查找器时，只解析不带任务与分组的名称。
    /// </summary>
    public class VariableManager : DynamicDataFinder, IEnumerable<Variable>
    {
        /// <summary>
        /// The key is VarName.ToUpper(); the stored Variable keeps its name as originally written.
        /// </summary>
        protected readonly Dictionary<string, Variable> _variables = new Dictionary<string, Variable>();

        public int Count
        {
            get { return _variables.Count; }
        }

        /// <summary>
        /// This is a live view of the dictionary values, not a copy, so it reflects later add and
        /// remove calls.
        /// </summary>
        public ICollection<Variable> Variables
        {
            get { return _variables.Values; }
        }

        /// <summary>加入变量，同名的变量被替换</summary>
        /// <summary>逐个取出全部变量</summary>
        public IEnumerator<Variable> GetEnumerator()
        {
            return _variables.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public virtual void add(Variable variable)
        {
            _variables[variable.VarName.ToUpper()] = variable;
        }

        /// <summary>
        /// Returns null when no variable has this name, and nothing is changed in that case.
        /// </summary>
        public virtual Variable remove(string varName)
        {
            string key = varName.ToUpper();
            Variable v;
            if (_variables.TryGetValue(key, out v))
                _variables.Remove(key);
            return v;
        }

        public virtual Variable find(string varName)
        {
            Variable v;
            _variables.TryGetValue(varName.ToUpper(), out v);
            return v;
        }

        /// <summary>找到变量，没有时建立一个任意类型的变量</summary>
        public virtual Variable findOrCreate(string varName)
        {
            Variable v = find(varName);
            if (v == null)
            {
                // A new name gets a variable of type UNKNOWN that is registered at once, so a
                // second call with any letter case returns the same object.
                v = new Variable(varName, data.DataType.UNKNOWN);
                add(v);
            }
            return v;
        }

        public virtual DynamicDataNode findItem(int taskTag, string groupName, string itemName, string defaultGroupName)
        {
            if (taskTag != 0 || groupName != null)
                return null;
            Variable v = find(itemName);
            return v == null ? null : new VariableDataNode(v);
        }

        public virtual DynamicDataNode findItem(int taskTag, string groupName, int rowCoord, int colCoord)
        {
            return null;
        }

        public virtual IntList[] findAllColRows(int taskTag, string groupName)
        {
            return null;
        }

        public virtual IntList findMatchRows(int taskTag, string groupName, int colCoord)
        {
            return null;
        }

        public virtual IntList findMatchCols(int taskTag, string groupName, int rowCoord)
        {
            return null;
        }
    }
}
