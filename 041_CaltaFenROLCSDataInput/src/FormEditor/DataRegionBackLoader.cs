/*
 * Tracks one data region's row window in the grid and splits the region's remaining records into
 * fixed 100-record pages for background loading. The page list is built once, from the form's
 * page-count tag, on the first call to GetAllLoadInfo or GetLoadInfos, and is then reused, so tags
 * passed later are ignored. GetAllLoadInfo returns every unloaded page, while GetLoadInfos returns
 * only the pages that reach a requested row span. FixDelRows and FixAddRows shift RowStart,
 * RowCount and LastRowIdx when grid rows are removed or inserted, so GetLoadInfos keeps mapping
 * rows to the right pages.
 */
using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls.Grid;
using com.miletra.grid;
using System;

namespace CaltaFen.ROL.CS.DataInput.FormEditor
{
    /// <summary>
    /// 数据区域后台数据加载器
    /// </summary>
    internal class DataRegionBackLoader
    {
        /// <summary>
        /// 数据区域id
        /// </summary>
        public int RegionId
        {
            get;
            set;
        }
        /// <summary>
        /// 当前显示的页码
        /// </summary>
        public int CurPageIdx
        {
            get;
            set;
        }
        /// <summary>
        /// 总页码
        /// </summary>
        public int PageCount
        {
            get;
            set;
        }

        /// <summary>
        /// 起始行
        /// </summary>
        public int RowStart
        {
            get;
            set;
        }
        /// <summary>
        /// 数据区域行数
        /// </summary>
        public int RowCount
        {
            get;
            set;
        }

        /// <summary>
        /// Records per background page; both RegionDataLoadInfo constructions here receive this
        /// size, and all page-to-row arithmetic divides by it.
        /// </summary>
        private int _pageSize = 100;

        public int LastRowIdx
        {
            get;
            set;
        }
        /// <summary>
        /// 修正加载范围中的删除行
        /// 提供删除行和插入行的修正支持
        /// </summary>
        /// <param name="delRows">删除的行</param>
        public void FixDelRows(int[] delRows)
        {

            if (delRows == null || delRows.Length == 0)
                return;
            // Works on a sorted copy so the caller's array is untouched, then walks it from the
            // largest index down. Example: RowStart 10, RowCount 5, deletes {3, 12, 20}: 20 lies
            // past the window and is ignored, 12 makes RowCount 4, and 3 moves RowStart to 9 and
            // LastRowIdx down one. A duplicated index is counted once per occurrence.
            List<int> sortRows = new List<int>(delRows.Length);
            sortRows.AddRange(delRows);
            sortRows.Sort();

            for (int i = sortRows.Count - 1; i >= 0; i--)
            {
                int delRow = sortRows[i];
                if (delRow < RowStart)
                {
                    RowStart -= 1;
                    LastRowIdx -= 1;
                    continue;
                }
                if (delRow < RowStart + RowCount)
                {
                    RowCount -= 1;
                    continue;
                }
            }
        }
        /// <summary>
        /// 修正加载范围内的插入行
        /// 提供删除行和插入行的修正支持
        /// </summary>
        /// <param name="rowStartIdx">插入行的位置</param>
        /// <param name="rowCount">插入的行数</param>
        public void FixAddRows(int rowStartIdx, int rowCount)
        {
            // Rows inserted above the window push it down; rows inserted at RowStart or inside the
            // window widen RowCount; rows at or past RowStart + RowCount change nothing. Example:
            // RowStart 10, RowCount 5, three rows inserted at 12 give RowCount 8.
            if (rowStartIdx < RowStart)
            {
                RowStart += rowCount;
                LastRowIdx += rowCount;
                return;
            }
            if (rowStartIdx < RowStart + RowCount)
            {
                RowCount += rowCount;
            }
        }

        private List<RegionDataLoadInfo> _loadInfos;

        public List<RegionDataLoadInfo> GetAllLoadInfo(FormDataFixed formPageTag)
        {

            InitAllRegionLoadInfo(formPageTag);
            List<RegionDataLoadInfo> loadInfos = new List<RegionDataLoadInfo>();
            foreach (var info in _loadInfos)
            {
                if (!info.PagesLoaded)
                    loadInfos.Add(info);
            }
            // Returns only the pages that have not been loaded yet.
            return loadInfos;
        }

        public List<RegionDataLoadInfo> GetLoadInfos(int curRowId, int rowCount, FormDataFixed formPageTag)
        {
            InitAllRegionLoadInfo(formPageTag);
            List<RegionDataLoadInfo> loadInfos = new List<RegionDataLoadInfo>();
            int startLoadPageIdx = 0;
            // Only spans ending past RowStart touch this region. Example: RowStart 10, curRowId
            // 250, rowCount 50: startLoadPageIdx is 240 / 100 = 2, and a page is kept when
            // CurPageIdx * 100 + 10 <= 300, so only an unloaded page 2 is returned.
            if (curRowId + rowCount > RowStart)
            {
                startLoadPageIdx = (Math.Max(curRowId, RowStart) - RowStart) / _pageSize;
                foreach (var info in _loadInfos)
                {
                    if (!info.PagesLoaded && info.CurPageIdx >= startLoadPageIdx)
                    {
                        if ((info.CurPageIdx * _pageSize + RowStart) <= (curRowId + rowCount))
                            loadInfos.Add(info);
                    }
                }
            }
            return loadInfos;
        }


        private RegionDataLoadInfo GetRegionLoadInfo(FormDataFixed formPageTag)
        {
            RegionDataLoadInfo loadInfo = new RegionDataLoadInfo(_pageSize);
            PageCountTag pCountInfo = (PageCountTag)formPageTag[RegionId.ToString()];
            // A region with fewer than two pages gets no background pages. Example: tag PageSize
            // 250 and RecCount 1030 give PageStart 2, RecRemain 50 and PageCount 11; PageSize 30
            // gives PageStart 0 and RecRemain 30.
            if (int.Parse(pCountInfo.PageCount) < 2)
                return null;
            int pageSize = int.Parse(pCountInfo.PageSize);
            int newPageSize = this._pageSize;
            if (pageSize < newPageSize)
            {
                loadInfo.PageStart = 0;
                loadInfo.RecRemain = pageSize % newPageSize;
            }
            else
            {
                loadInfo.PageStart = pageSize / newPageSize;
                loadInfo.RecRemain = pageSize % newPageSize;
            }

            loadInfo.PageCount = int.Parse(pCountInfo.RecCount) / newPageSize + ((int.Parse(pCountInfo.RecCount) % newPageSize) == 0 ? 0 : 1);
            loadInfo.CurPageIdx = loadInfo.PageStart;
            loadInfo.RegionId = RegionId;
            return loadInfo;
        }

        private void InitAllRegionLoadInfo(FormDataFixed formPageTag)
        {
            // A region whose tag yields null keeps an empty but non-null list, so its pages are
            // never rebuilt.
            if (this._loadInfos != null)
            {
                return;
            }
            _loadInfos = new List<RegionDataLoadInfo>();
            RegionDataLoadInfo loadInfo = GetRegionLoadInfo(formPageTag);
            if (loadInfo == null)
                return;
            //起始页面
            _loadInfos.Add(loadInfo);
            // Adds one entry per page after the start page, up to PageCount - 1, each copying the
            // start page's settings; for PageStart 2 and PageCount 11 these are pages 3 through
            // 10.
            for (int i = loadInfo.CurPageIdx + 1; i < loadInfo.PageCount; i++)
            {
                RegionDataLoadInfo pageInfo = new RegionDataLoadInfo(_pageSize);
                pageInfo.CurPageIdx = i;
                pageInfo.PageCount = loadInfo.PageCount;
                pageInfo.PageStart = loadInfo.PageStart;
                pageInfo.RecRemain = loadInfo.RecRemain;
                pageInfo.RegionId = loadInfo.RegionId;
                _loadInfos.Add(pageInfo);
            }

        }

    }
}
