/*
 * Turns a range string into a list of tasks, and for the brace format also a tree of form groups,
 * forms and data regions under each task. Range is set first and AnalRange then rebuilds TaskList
 * from it; GetQTaskGroup does both steps in one call. BuildRange writes back only the task IDs, so
 * groups, forms and regions parsed from the brace format do not survive a round trip. AnalRange
 * resets Loaded to false, and nothing in this class sets it to true.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Query
{
    public class QTaskGroup
    {
        /// <summary>
        /// These separators are public static fields shared by all instances; the brace parser
        /// reads them, while the opening brace test and the plain-list branch use literal
        /// characters.
        /// </summary>
        public static char separator0 = ',';    //逗号,是高层次的子项分隔符
        public static char separator1 = ';';    //分号;单一层次的分隔符
        public static char separator2 = '{';    //大括弧开
        public static char separator3 = '}';    //大括弧闭

        public QTaskGroup()
        {
            _valuelist = new List<QTaskDefine>();
            _loaded = false;
        }

        private string _range;
        private bool _loaded;
        private IList<QTaskDefine> _valuelist;
        
        /// <summary>
        /// 数据列表
        /// </summary>
        public IList<QTaskDefine> TaskList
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
            for (int i = 0; i < _valuelist.Count; i++)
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
        /// 值域
        /// </summary>
        public string Range
        {
            get { return _range; }
            set { _range = value; }
        }

        public bool Loaded
        {
            get { return _loaded; }
            set { _loaded = value; }
        }

        /// <summary>
        /// TaskList is cleared before parsing, so earlier tasks are discarded even when Range is
        /// null or empty, which leaves the list empty.
        /// </summary>
        public void AnalRange()
        {
            _loaded = false;
            _valuelist.Clear();
            if (String.IsNullOrEmpty(_range))
            {
                return;
            }
            // Brace format: units are split by commas and each unit's items by semicolons, and
            // each item is a one-character level code ('0' task, '1' group, '2' form, '3' region)
            // followed by a numeric ID. For "{01;12;23;34},{01;25}", the first unit adds task 1,
            // group 2 under it, form 3 in that group and region 4 in that form; the second unit
            // reuses task 1, but its "25" is dropped because the current group is reset for each
            // unit and no '1' item came before it.
            if (_range.Length > 0 && _range.Substring(0, 1) == "{")
            {
                string range;
                range = _range.TrimEnd(separator0);
                foreach (var unit in range.Split(separator0))
                {
                    // The current task, group, form and region start as null for each unit, so a
                    // unit without a task item attaches nothing.
                    QTaskDefine tmptask = null;
                    QFormGroup tmpgroup = null;
                    QFormDefine tmpform = null;
                    QDataRegion tmpcell = null;

                    var tuple = unit.TrimStart(separator2).TrimEnd(separator3).TrimEnd(separator1);
                    var items = tuple.Split(separator1);
                    for (int i = 0; i < items.Length; i++)
                    {
                        string item = items[i];
                        // Items of zero or one character carry no ID and are skipped, such as an
                        // empty item from a doubled semicolon.
                        if (item.Length <= 1)
                        {
                            continue;
                        }
                        string idstr = item.Substring(1, item.Length - 1);
                        // int.Parse throws FormatException or OverflowException for a non-numeric
                        // or too large ID, and it runs before the level code is checked, so even
                        // an item with an unknown code must end in digits.
                        int id = int.Parse(idstr);
                        int index;
                       
                        switch (item[0])
                        {
                            case '0':
                                // A task ID that is already in the list is not added again. In
                                // that case the existing task is used for this unit's
                                // groups, forms and regions.
                                index = FormIndexOfById(id);
                                if (index < 0)
                                {
                                    tmptask = new QTaskDefine { ID = id };
                                    _valuelist.Add(tmptask);
                                }
                                else
                                {
                                    tmptask = _valuelist[index];
                                }
                                break;
                            case '1':
                                if (tmptask != null)
                                {
                                    // A unit's first group item always adds a new child to the
                                    // task's root group, without looking for an existing child
                                    // with that ID.
                                    if (tmpgroup == null)
                                    {
                                        tmpgroup = new QFormGroup { ID = id };
                                        tmptask.TaskFormGroup.ChildLIst.Add(tmpgroup);
                                    }
                                    else
                                    {
                                        // Later group items nest: a new ID becomes a child of the
                                        // current group and then the current group itself, so
                                        // "{01;12;15}" puts group 5 under group 2; an ID already
                                        // among the children leaves the current group unchanged.
                                        index = tmpgroup.GroupIndexOfId(id);
                                        if (index < 0)
                                        {
                                            var child = new QFormGroup { ID = id };
                                            tmpgroup.ChildLIst.Add(child);
                                            tmpgroup = child;
                                        }
                                    }
                                }
                                break;
                            case '2':
                                if (tmptask != null && tmpgroup != null)
                                {
                                    tmpform = new QFormDefine { ID = id };
                                    tmpgroup.FormList.Add(tmpform);
                                }
                                break;
                            case '3':
                                if (tmptask != null && tmpgroup != null && tmpform != null)
                                {
                                    // The region's Range receives the whole unit text as split,
                                    // braces included, e.g. "{01;12;23;34}" for region 4 above.
                                    tmpcell = new QDataRegion { ID = id ,Range = unit };
                                    tmpform.Add(tmpcell);
                                }
                                break;
                            default:
                                break;
                        }
                       
                    }
                }
            }
            else
            {
                // Plain format: semicolon-separated task IDs such as "5;8" give tasks 5 and 8 in
                // that order, with no duplicate check; an empty entry, as from a trailing
                // semicolon, makes int.Parse throw.
                string[] taskArr = _range.Split(';');
                foreach (var taskId in taskArr)
                {
                    int id = int.Parse(taskId);
                    _valuelist.Add(new QTaskDefine { ID = id });
                }
            }
        }

        /// <summary>
        /// Joins task IDs with semicolons in list order, e.g. tasks 5 and 8 give "5;8", and an
        /// empty list gives an empty string; the result is in the plain format that AnalRange
        /// accepts.
        /// </summary>
        public string BuildRange()
        {
            System.Text.StringBuilder range = new System.Text.StringBuilder();
            //拼接range
            for (int i = 0; i < _valuelist.Count; i++)
            {
                if (i > 0)
                {
                    range.Append(";");
                }
                range.Append(_valuelist[i].ID.ToString());
            }
            return range.ToString();
        }

        public static QTaskGroup GetQTaskGroup(string range)
        {
            QTaskGroup result = new QTaskGroup();
            result.Range = range;
            result.AnalRange();
            return result;
        }
    }
}
