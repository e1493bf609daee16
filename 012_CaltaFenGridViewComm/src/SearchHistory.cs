/*
 * Keeps an ordered list of points, each paired with a text code, and looks entries up by
 * coordinates. Insert places a new entry right after the first element it is at or beyond in both
 * X and Y, or at the front if none fits. It never checks for an existing point, so duplicates can
 * occur. Contains and IndexOf match on X and Y only and ignore the code, while PointStringSet
 * equality also compares the code.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace CaltaFen.GridViewComm
{
    class SearchHistory
    {
        #region 属性

        public List<PointStringSet> dataSet = new List<PointStringSet>();
        public bool Clear()
        {
            dataSet.Clear();
            return dataSet.Count==0;
        }
        public int Count
        {
            get { return dataSet.Count; }
        }

        #endregion

        #region 插入

        /// <summary>
        /// Returns true on every path. Example: with [(1,1),(5,5)], inserting (3,3) fits between
        /// index 0 and 1 and lands at index 1, while (2,0) fails every test and goes to index 0.
        /// </summary>
        public bool Insert(Point newPoint,string codeText)
        {
            for (int i = 0; i < dataSet.Count; i++)
            {
                if (i + 1 < dataSet.Count)
                {
                    if (dataSet[i].X <= newPoint.X && dataSet[i].Y <= newPoint.Y && dataSet[i + 1].X >= newPoint.X && dataSet[i + 1].Y >= newPoint.Y)
                    {
                        dataSet.Insert(i + 1, new PointStringSet(newPoint,codeText));
                        return true;
                    }
                }
                else
                {
                    // The last element has no upper neighbour, so only the lower bound is tested
                    // and a pass appends to the end.
                    if (dataSet[i].X <= newPoint.X && dataSet[i].Y <= newPoint.Y)
                    {
                        dataSet.Insert(i + 1, new PointStringSet(newPoint,codeText));
                        return true;
                    }
                }
            }
            dataSet.Insert(0, new PointStringSet(newPoint,codeText));
            return true;
        }

        #endregion

        #region 查找

        public bool Contains(Point newPoint)
        {
            for (int i = 0; i < dataSet.Count; i++)
            {
                if (dataSet[i].X == newPoint.X && dataSet[i].Y == newPoint.Y)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This returns the live list rather than a copy, so callers can reorder it and break the
        /// ordering that Insert scans.
        /// </summary>
        public IList<PointStringSet> Items
        {
            get { return dataSet; }
        }

        /// <summary>
        /// Returns the index of the first entry with matching coordinates, or -1 when there is
        /// none.
        /// </summary>
        public int IndexOf(Point point)
        {
            for (int i = 0; i < dataSet.Count; i++)
            {
                if (dataSet[i].X == point.X && dataSet[i].Y == point.Y)
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion
    }

    class PointStringSet
    {
        private Point _point;
        private string _code;
        public PointStringSet(Point point, string codeText)
        {
            _point = point;
            _code = codeText;
        }

        public Point Point
        {
            get { return _point; }
            set { _point = value; }
        }
        public string Code 
        {
            get { return _code; }
            set { _code = value; }
        }
        public int X
        {
            get { return _point.X; }
        }
        public int Y
        {
            get { return _point.Y; }
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type check means an instance of a derived type never compares equal.
            if (obj.GetType() != typeof(PointStringSet)) return false;
            return Equals((PointStringSet)obj);
        }

        public bool Equals(PointStringSet other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;

            return other._point.Equals(_point) && Equals(other._code, _code);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply by 397 wrap on overflow instead of throwing in a checked
            // build.
            unchecked
            {
                return (_point.GetHashCode() * 397) ^ (_code != null ? _code.GetHashCode() : 0);
            }
        }


    }

}
