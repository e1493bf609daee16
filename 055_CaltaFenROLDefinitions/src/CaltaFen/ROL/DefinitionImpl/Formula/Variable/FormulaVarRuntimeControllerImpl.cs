/*
 * Loads every formula variable once, when the object is built, through a separate FormulaVarDao.
 * It keeps two in-memory views: a flat collection and an index by task id. Lookups read only these
 * views and never go back to the dao. DeleteByTask and InsertFormulaVars update both views first
 * and then forward the change to a new dao. The other insert and delete overloads throw
 * NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CaltaFen.ROL.Definitions.Formula.Variable;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DefinitionImpl.Formula.Variable
{
    /// <summary>
    /// 公式变量管理，运行时
    /// </summary>
    internal class FormulaVarRuntimeControllerImpl:FormulaVarDao, IFormulaVarRuntimeController
    {
        /// <summary>
        /// Flat cache of all variables. It must hold the same items as taskData, so any change has
        /// to touch both.
        /// </summary>
        private ICollection<FormulaVarDefine> allData = new System.Collections.ObjectModel.Collection<FormulaVarDefine>();
        /// <summary>
        /// Maps a task id to that task's variables. It is filled in the constructor and extended by
        /// InsertFormulaVars.
        /// </summary>
        private IDictionary<int, ICollection<FormulaVarDefine>> taskData = new Dictionary<int, ICollection<FormulaVarDefine>>();

        public FormulaVarRuntimeControllerImpl()
            : base(ParamType.缺省)
        {
            // If this load returns null, both views stay empty, so lookups return an empty list or
            // null.
            FormulaVarDao dao = new FormulaVarDao();
            var vars = dao.GetAllVars();
            if (vars == null)
                return;
            allData = vars;

            if (allData != null)
            {
                ICollection<FormulaVarDefine> temp;
                // Groups variables by TaskId. For example, items with TaskId 5, 5 and 7 give two
                // entries: 5 holds two items and 7 holds one.
                foreach (var item in allData)
                {
                    if (!this.taskData.TryGetValue(item.TaskId, out temp))
                    {
                        temp = new List<FormulaVarDefine>();
                        taskData.Add(item.TaskId, temp);
                    }
                    temp.Add(item);
                }
            }
        }

        public override ICollection<FormulaVarDefine> GetVarByCode(string varCode)
        {
            if (string.IsNullOrEmpty(varCode))
                throw new ArgumentNullException("varCode");
            if (allData.Count > 0)
            {
                // Linear scan. The same code can sit under several tasks, so every match is
                // returned as a new list.
                var query = from t in allData where t.VarCode == varCode select t;
                if (query.Count() > 0)
                    return query.ToList();
            }
            return new List<FormulaVarDefine>(0);
        }

        public override FormulaVarDefine GetVar(string varCode, int taskid)
        {
            if (string.IsNullOrEmpty(varCode))
                throw new ArgumentNullException("varCode");
            ICollection<FormulaVarDefine> taskvars;
            // An unknown task id returns null instead of throwing.
            if (!taskData.TryGetValue(taskid, out taskvars))
                return null;
            var query = from t in taskvars where t.VarCode == varCode select t;
            return query.FirstOrDefault();
        }

        public override FormulaVarDefine GetVarById(int varid)
        {
            if (allData.Count > 0)
            {
                // Linear scan by ID. If more than one item matches, the first one in load order is
                // returned.
                var query = from t in allData where t.ID == varid select t;
                return query.FirstOrDefault();
            }
            return null;
        }

        public override ICollection<FormulaVarDefine> GetAllVars()
        {
            // Returns the cached collection itself, so a caller that changes it changes the cache.
            if (allData.Count > 0)
                return allData;
            return new List<FormulaVarDefine>(0);
        }

        public override ICollection<FormulaVarDefine> GetVarByTask(int taskid)
        {
            ICollection<FormulaVarDefine> result;
            // Also returns the task's cached collection, not a copy.
            if (taskData.TryGetValue(taskid, out result))
                return result;
            return new List<FormulaVarDefine>(0);
        }

        public override int DeleteFormulaVar(FormulaVarDefine formulaVar)
        {
            throw new NotImplementedException("不提供删除公式变量。");
        }

        public override int DeleteFormulaVar(string varcode, int taskid)
        {
            throw new NotImplementedException("不提供删除功能的实现。");
        }

        public override int DeleteByVarId(int varid)
        {
            throw new NotImplementedException("不提供删除功能的实现。");
        }

        public override int DeleteByTask(int taskid)
        {
            FormulaVarDao tempDao = new FormulaVarDao();
            if (taskData.ContainsKey(taskid))
                taskData.Remove(taskid);
            // ToList takes a snapshot first, because removing from allData while the Where query
            // is still enumerating it would break the enumeration.
            foreach (var item in allData.Where(t => t.TaskId == taskid).ToList())
                allData.Remove(item);
            return tempDao.DeleteByTask(taskid);
        }

        public override bool InsertFormulaVar(FormulaVarDefine vatitem)
        {
            throw new NotImplementedException("不提供的插入功能。");
        }

        public override int DeleteFormulaVars(ICollection<FormulaVarDefine> vars)
        {
            throw new NotImplementedException("不提供的删除功能。");
        }

        public override int InsertFormulaVars(ICollection<FormulaVarDefine> vars)
        {
            FormulaVarDao tempDao = new FormulaVarDao();
            ICollection<FormulaVarDefine> temp;
            // Items are added without checking for duplicates. The cache is updated before the dao
            // call, so the items are cached even if that call throws.
            foreach (var item in vars)
            {
                allData.Add(item);
                if (taskData.TryGetValue(item.TaskId, out temp))
                {
                    temp.Add(item);
                    continue;
                }
                // First item for a task id that has no entry yet: a new bucket is created for it.
                temp = new System.Collections.ObjectModel.Collection<FormulaVarDefine>();
                temp.Add(item);
                taskData.Add(item.TaskId, temp);
            }
            // The result is the dao's return value, not a count taken from the cache.
            return tempDao.InsertFormulaVars(vars);
        }
    }
}
