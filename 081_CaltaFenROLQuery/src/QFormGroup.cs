/*
 * Form group node in a tree that keeps child groups and forms in two separate lists, each with its
 * own linear ID lookup. QTaskGroup.AnalRange builds these trees, adding nested groups to ChildLIst
 * and forms to FormList.
 */
using CaltaFen.ROL.Definitions;
using System.Collections.Generic;

namespace CaltaFen.ROL.Query
{
    public class QFormGroup:FormGroup
    {
        private IList<QFormGroup> _childlist;
        private IList<QFormDefine> _valuelist;

        public QFormGroup()
        {
            _childlist = new List<QFormGroup>();
            _valuelist = new List<QFormDefine>();
        }

        /// <summary>
        /// 子组信息列表
        /// </summary>
        public IList<QFormGroup> ChildLIst
        {
            get { return _childlist; }
            set { _childlist = value; }
        }

        /// <summary>
        /// 通过编号，获取子组索引
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int GroupIndexOfId(int id)
        {
            int result = -1;
            for (int i = 0; i <= _childlist.Count - 1; i++)
            {
                if (_childlist[i].ID == id)
                {
                    result = i;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 指标数据列表
        /// </summary>
        public IList<QFormDefine> FormList
        {
            get { return _valuelist; }
            set { _valuelist = value; }
        }

       
        /// <summary>
        /// 通过指标编号，获取指标相应的索引
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int FormIndexOfById(int id)
        {
            int result = -1;
            for (int i = 0; i <= _valuelist.Count - 1; i++)
            {
                if (_valuelist[i].ID == id)
                {
                    result = i;
                    break;
                }
            }
            return result;
        }
    }
}
