/*
 * Form definition holding an ordered list of data regions, with access by position and by region
 * ID. Add, the indexer, Delete and Clear all work on the same list that Valuelist exposes, so a
 * change made through either path is seen by both.
 */
using CaltaFen.ROL.Definitions;
using System.Collections.Generic;

namespace CaltaFen.ROL.Query
{
    public class QFormDefine : FormDefine
    {
        public QFormDefine()
        {
            _valuelist = new List<QDataRegion>();
        }

        private IList<QDataRegion> _valuelist;

        /// <summary>
        /// Replacing the list swaps the storage used by every other member; setting it to null
        /// makes them throw NullReferenceException.
        /// </summary>
        public IList<QDataRegion> Valuelist
        {
            get { return _valuelist; }
            set { _valuelist = value; }
        }

        /// <summary>
        /// 索引器
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public QDataRegion this[int index]
        {
            get
            {
                return _valuelist[index];
            }
            set
            {
                _valuelist[index] = value;
            }
        }

        /// <summary>
        /// 添加成员
        /// </summary>
        /// <param name="value"></param>
        public int Add(QDataRegion value)
        {
            _valuelist.Add(value);
            // Returns the index of the appended region, e.g. 2 when the list held two items
            // before.
            return _valuelist.Count - 1;
        }

        /// <summary>
        /// Linear scan returning the position of the first region whose ID matches, or -1 when none
        /// does or the list is empty.
        /// </summary>
        public int IndexOfid(int id)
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

        /// <summary>
        /// 删除单个成员
        /// </summary>
        /// <param name="index">要删除成员的索引</param>
        public  void Delete(int index)
        {
            _valuelist.RemoveAt(index);
        }

        /// <summary>
        /// 清除所有成员
        /// </summary>
        public  void Clear()
        {
            _valuelist.Clear();
        }
    }
}
