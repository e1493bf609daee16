/*
 * A growable two-dimensional grid stored as an outer ArrayList indexed by x, whose slots hold
 * inner ArrayLists indexed by y. xCount and yCount give the logical size. An inner list may be
 * shorter than yCount or missing altogether, and readers treat any cell past the end of a list, or
 * in a slot holding no list, as null. setSize and the insert, delete, exchange and copy methods
 * reshape the grid, while getElement and setElement give per-cell access.
 */
using System;
using System.Collections;

namespace CaltaFen.ROL.Survey
{
    /// <summary>
    /// 矩阵
    /// </summary>
    [Serializable]
    public class Matrix
    {
        #region 成员属性

        /// <summary>
        /// 矩阵的元素
        /// </summary>
        readonly IList list;
        /// <summary>
        /// x长度
        /// </summary>
        int xCount;
        /// <summary>
        /// y长度
        /// </summary>
        int yCount;

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public Matrix()
        {
            // The outer list is always an ArrayList, which xInsert(int, int) relies on when it
            // casts.
            list = new ArrayList();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="xSize">X范围</param>
        /// <param name="ySize">Y范围</param>
        public Matrix(int xSize, int ySize)
        {
            list = new ArrayList();
            // Starting from 0 by 0, new Matrix(2, 3) adds two inner lists and then three nulls to
            // each.
            this.setSize(xSize, ySize);
        }
        /// <summary>
        /// X的元素数量
        /// </summary>
        public int XCount
        {
            get { return this.xCount; }
        }


        /// <summary>
        /// y元素数量
        /// </summary>
        public int YCount
        {
            get { return this.yCount; }
        }

        #region 方法

        /// <summary>
        /// 设置元素个数
        /// </summary>
        /// <param name="xSize">X值</param>
        /// <param name="ySize">Y值</param>
        public void setSize(int xSize, int ySize)
        {
            // 返回
            if (xSize < 0 || ySize < 0)
            {
                // Negative sizes leave the matrix unchanged.
                return;
            }

            // 临时变量
            int i = 0;

            // 设置X个数
            if (xCount != xSize)
            {
                // Growing x appends empty inner lists; these are padded only if yCount also grows
                // below, and are otherwise filled later by setElement.
                for (i = xCount; i < xSize; i++)
                {
                    list.Add(new ArrayList());
                }

                // Shrinking trims from the end: going from 4 to 2 with list.Count 4 removes index
                // 3 and then index 2.
                i = list.Count;
                for (int index = i; index > xSize; index--)
                {
                    list.RemoveAt(index - 1);
                }

                xCount = xSize;
            }

            // 设置Y个数 和X成比例
            if (yCount < ySize)
            {
                // Only slots that hold a list are padded; a slot holding anything else is left as
                // it is and reads as null.
                for (int index = 0; index < xCount; index++)
                {
                    IList rowList = list[index] as IList;
                    if (rowList != null)
                    {
                        for (int indey = yCount; indey < ySize; indey++)
                        {
                            rowList.Add(null);
                        }
                    }
                }
                yCount = ySize;
            }
            // The growth branch has already set yCount to ySize, so at most one of these two
            // branches changes anything.
            if (yCount > ySize)
            {
                for (int index = 0; index < xCount; index++)
                {
                    IList rowList = list[index] as IList;
                    if (rowList != null)
                    {
                        // Removal counts down from each list's actual length, so lists already
                        // shorter than ySize are left alone.
                        i = rowList.Count;
                        for (int indey = i; indey > ySize; indey--)
                        {
                            rowList.RemoveAt(indey - 1);
                        }
                    }
                }
                yCount = ySize;
            }
        }

        /// <summary>
        /// 重新设置尺寸大小并初始化
        /// </summary>
        /// <param name="xSize">宽度</param>
        /// <param name="ySize">高度</param>
        public void resetSize(int xSize, int ySize)
        {
            // After resizing, every cell in range is written with null, which clears old contents
            // and pads each existing list to yCount.
            this.setSize(xSize, ySize);

            for (int i = 0; i < this.XCount; i++)
            {
                for (int j = 0; j < this.YCount; j++)
                {
                    this.setElement(i, j, null);
                }
            }
        }

        /// <summary>
        /// 获取某个元素
        /// </summary>
        /// <param name="x">列数</param>
        /// <param name="y">行数</param>
        /// <returns>返回值</returns>
        public object getElement(int x, int y)
        {
            // Out-of-range coordinates return null, the same as an empty cell, so the result
            // cannot tell the two apart.
            if (x < 0 || y < 0 || x >= xCount || y >= yCount)
            {
                return null;
            }
            IList rowList = list[x] as IList;
            // A list shorter than yCount reads as null for its missing tail.
            if (rowList != null && y < rowList.Count)
            {
                return rowList[y];
            }
            return null;
        }

        /// <summary>
        /// 设置其中的一个值
        /// </summary>
        /// <param name="x">列</param>
        /// <param name="y">行</param>
        /// <param name="obj">elements object</param>
        public void setElement(int x, int y, object obj)
        {
            if (x < 0 || y < 0 || x >= xCount || y >= yCount)
            {
                return;
            }

            IList rowList = list[x] as IList;
            // A slot holding no list, such as one made by xInsert, gets a new ArrayList only when
            // there is a non-null value to store.
            if (rowList == null && obj != null)
            {
                rowList = new ArrayList();
                list[x] = rowList;
            }

            if (rowList != null)
            {
                // Padding to yCount first makes index y valid: with yCount 3 and an empty list,
                // three nulls are added before rowList[y] is set.
                for (int i = rowList.Count; i < yCount; i++)
                {
                    rowList.Add(null);
                }
                rowList[y] = obj;
            }
        }

        /// <summary>
        /// 判定Matrix is a objectz 是否包含指定的元素
        /// </summary>
        /// <param name="o">对象</param>
        /// <returns>存在返回,不存在返回false</returns>
        public bool hasElement(object o)
        {
            // IndexOf compares with Equals, and padded cells are null, so searching for null
            // returns true whenever any list holds a null cell.
            for (int index = 0; index < list.Count; index++)
            {
                IList rowList = list[index] as IList;
                if ((rowList != null) && rowList.IndexOf(o) >= 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 删除指定列
        /// </summary>
        /// <param name="x">x索引</param>
        public void xDelete(int x)
        {
            // ArrayList.RemoveAt throws ArgumentOutOfRangeException for an x outside the outer
            // list, before xCount changes.
            list.RemoveAt(x);
            xCount--;
        }

        /// <summary>
        /// 删除列
        /// </summary>
        /// <param name="x"> x索引 </param>
        /// <param name="count">count</param>
        public void xDelete(int x, int count)
        {
            // Each removal shifts the next slot into x, so this removes count consecutive slots: x
            // 1 with count 2 on four slots removes the original slots 1 and 2.
            for (int i = 0; i < count; i++)
            {
                this.xDelete(x);
            }
        }

        /// <summary>
        /// 删除指定行
        /// </summary>
        /// <param name="y"> Y索引 </param>
        public void yDelete(int y)
        {
            // Only lists long enough to have index y lose an element, since shorter lists already
            // read as null there.
            int count = list.Count;

            for (int i = 0; i < count; i++)
            {
                IList rowList = list[i] as IList;
                if (rowList != null && y < rowList.Count)
                {
                    rowList.RemoveAt(y);
                }
            }

            yCount--;
        }

        /// <summary>
        /// 行删除
        /// </summary>
        /// <param name="y"> y索引 </param>
        /// <param name="count">count </param>
        public void yDelete(int y, int count)
        {
            // As with xDelete(int, int), repeated removal at the same y removes count consecutive
            // positions.
            for (int i = 0; i < count; i++)
            {
                this.yDelete(y);
            }
        }

        /// <summary>
        /// 插入列
        /// </summary>
        /// <param name="x"> x索引 </param>
        public void xInsert(int x)
        {
            if (x < 0 || x > xCount)
            {
                return;
            }

            // The inserted slot holds a plain object rather than a list, so its cells read as null
            // until setElement puts a new ArrayList there.
            list.Insert(x, new object());
            xCount++;
        }

        /// <summary>
        /// 插入列
        /// </summary>
        /// <param name="x"> x索引 </param>
        /// <param name="count">count</param>
        public void xInsert(int x, int count)
        {
            ((ArrayList)list).InsertRange(x, new object[count]);
            // xCount rises only once InsertRange succeeds; the new slots are nulls that read as
            // empty cells and get lists from setElement, as with xInsert(int).
            xCount += count;
        }

        /// <summary>
        /// 插入行
        /// </summary>
        /// <param name="y">y索引</param>
        public void yInsert(int y)
        {
            if (y < 0 || y > yCount)
            {
                return;
            }

            // Lists shorter than y are skipped, because their cells at and past y already read as
            // null and need no shifting.
            for (int index = 0; index < list.Count; index++)
            {
                IList rowList = list[index] as IList;
                if (rowList != null)
                {
                    if (y <= rowList.Count)
                    {
                        if (rowList is ArrayList)
                        {
                            ((ArrayList)rowList).Insert(y, null);
                        }
                    }
                }
            }

            yCount++;
        }

        /// <summary>
        /// 插入行
        /// </summary>
        /// <param name="y"> Y 索引 </param>
        /// <param name="count">count</param>
        public void yInsert(int y, int count)
        {
            if (y < 0 || y > yCount)
            {
                return;
            }

            // Works like yInsert(int), but inserts count nulls at once into each list long enough
            // to reach y.
            for (int index = 0; index < list.Count; index++)
            {
                IList rowList = list[index] as IList;
                if (rowList != null)
                {
                    if (y <= rowList.Count)
                    {
                        if (rowList is ArrayList)
                        {
                            ((ArrayList)rowList).InsertRange(y, new object[count]);
                        }
                    }
                }
            }
            yCount += count;
        }

        /// <summary>
        /// 行点交换
        /// </summary>
        /// <param name="x1">x1</param>
        /// <param name="x2">x2</param>
        public void xExchange(int x1, int x2)
        {
            if (x1 < 0 || x2 < 0 || x1 >= xCount || x2 >= xCount)
            {
                return;
            }

            // Whole inner lists are swapped by reference, so no cell is copied.
            object tempObject = list[x1];
            list[x1] = list[x2];
            list[x2] = tempObject;
        }

        /// <summary>
        /// 列点交换
        /// </summary>
        /// <param name="y1"> Y1数组 </param>
        /// <param name="y2">y2 </param>
        public void yExchange(int y1, int y2)
        {
            // Equal indexes are skipped, since swapping them would change nothing.
            if (y1 < 0 || y2 < 0 || y1 >= yCount || y2 >= yCount || y1 == y2)
            {
                return;
            }

            for (int index = 0; index < list.Count; index++)
            {
                IList rowList = list[index] as IList;
                if (rowList != null)
                {
                    // A list too short to hold either index has null at both, so no swap is
                    // needed; any other list is first padded to yCount so that both indexes exist.
                    if (y1 < rowList.Count || y2 < rowList.Count)
                    {
                        for (int i = rowList.Count; i < yCount; i++)
                        {
                            rowList.Add(null);
                        }

                        object tempObject = rowList[y1];
                        rowList[y1] = rowList[y2];
                        rowList[y2] = tempObject;
                    }
                }
            }
        }

        /// <summary>
        /// 行复制
        /// </summary>
        /// <param name="fromIndex"> From索引 </param>
        /// <param name="toIndex">To索引</param>
        public void xCopy(int fromIndex, int toIndex)
        {
            // There is no range check here, so ArrayList indexing throws
            // ArgumentOutOfRangeException for a bad fromIndex or toIndex; a source slot without a
            // list sets the target slot to null.
            IList rowList = list[fromIndex] as IList;
            if (rowList == null)
            {
                list[toIndex] = null;
                return;
            }

            // The copy is a new list holding the same element references, so later setElement
            // calls on one slot leave the other alone, while shared objects stay shared.
            IList tempList = new ArrayList();
            IEnumerator enumerator = rowList.GetEnumerator();
            while (enumerator.MoveNext())
            {
                tempList.Add(enumerator.Current);
            }

            list[toIndex] = tempList;
        }

        /// <summary>
        /// 列复制
        /// </summary>
        /// <param name="fromIndex">来自索引</param>
        /// <param name="toIndex">tO索引</param>
        public void yCopy(int fromIndex, int toIndex)
        {
            for (int index = 0; index < list.Count; index++)
            {
                IList rowList = list[index] as IList;

                if (rowList != null)
                {
                    // As in yExchange, lists too short for both indexes are left alone, and the
                    // others are padded so both indexes are valid before copying.
                    if (fromIndex < rowList.Count || toIndex < rowList.Count)
                    {
                        for (int indey = rowList.Count; indey < yCount; indey++)
                        {
                            rowList.Add(null);
                        }

                        rowList[toIndex] = rowList[fromIndex];
                    }
                }
            }
        }
        #endregion
    }
}
