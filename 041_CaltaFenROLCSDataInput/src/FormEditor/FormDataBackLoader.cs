/*
 * Loads the remaining pages of a form's data regions on a background thread, letting the rows the
 * user asks for jump the queue. Callers register regions with AddRegion and set CurFormSetting;
 * LoadByRow then builds one shared queue of unloaded pages from every region, moves the pages
 * covering the requested rows to its head, and starts the worker through BackLoad. The worker
 * fetches the head page through FormEditorHelper, caches it under a region-and-page key, dequeues
 * it and marks it loaded. The calling thread and the worker coordinate through the static counter
 * lock and the _cancelLoaded, Loading and _inited flags, and ReInit resets all of them.
 */
#region using

using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls.Grid;
using System.Threading;
using com.miletra.expression.common;
using System.IO;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.DataInput.New.FormEditor;
using CaltaFen.ROL.UI.Controls;
using System.Windows.Forms;

#endregion
namespace CaltaFen.ROL.CS.DataInput.FormEditor
{
    /// <summary>
    /// 表单数据后台加载器
    /// </summary>
    public class FormDataBackLoader
    {
        /// <summary>
        /// 是否已经加载全部数据
        /// </summary>
        private bool _allLoad = false;

        /// <summary>
        /// 是否有数据区域已经加载实际信息
        /// </summary>
        private bool _inited = false;

        /// <summary>
        /// 正初始化锁,初始化完成后去加载数据
        /// </summary>
        public bool Inited
        {
            get
            {
                return _inited;
            }
            set
            {
                // Only a true value with at least one registered region sets the flag; false is
                // ignored here. The flag is cleared only by the loader threads on exit and by
                // ReInit, and LoadDataStart stops inserting rows once it is false.
                if (value && _loadRegions.Count > 0)
                {
                    _inited = true;
                }
            }
        }

        /// <summary>
        /// 用在强制刷新   
        /// </summary>
        private string _guid;


        private FormGridEditor _formEditor;
        /// <summary>
        /// 当前后台加载的guid
        /// </summary>
        public string CurGuid
        {
            get
            {
                // Created on first read and replaced by every LoadData call, so it identifies the
                // current load run.
                if (string.IsNullOrEmpty(_guid))
                    _guid = Guid.NewGuid().ToString();
                return _guid;
            }
        }

        public FormDataBackLoader(FormGridEditor formGridEditor)
        {
            _formEditor = formGridEditor;
        }

        public int FormId { get; set; }

        /// <summary>
        /// 表单参数获取接口
        /// </summary>
        public IFormParaHelper FormParaHelper { get; set; }

        /// <summary>
        /// 地区代码
        /// </summary>
        public string AreaCode { get; set; }

        /// <summary>
        /// 任务id
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// 实体维度组合
        /// </summary>
        public NameValueSet EntityKeys { get; set; }

        public Dictionary<int, string> RowFilter { get; set; }
        private void InitLoadDatas()
        {
            // Always clears _allLoad so BackLoad may run again, but builds the queue only once,
            // from the regions registered at that moment; regions added later are not queued until
            // ReInit sets the queue back to null. The index i counts across all regions, and a
            // repeated region-and-page key would make Dictionary.Add throw.
            _allLoad = false;
            
            if (_loadDatas != null)
                return;

            _loadDatas = new List<RegionDataLoadInfo>();

            int i = 0;
            foreach (DataRegionBackLoader loader in _loadRegions)
            {
                foreach (var loadInfo in loader.GetAllLoadInfo(CurFormSetting))
                {
                    _loadDatas.Add(loadInfo);
                    //创建检索索引
                    _loadDataIdxFinder.Add(GetLoadDataInfoKey(loadInfo), i++);
                }
            }
        }

        private string GetLoadDataInfoKey(RegionDataLoadInfo loadInfo)
        {
            // Key shared by the index, the cache and the head-of-queue checks; region 7, page 3
            // gives "7-3".
            return loadInfo.RegionId + "-" + loadInfo.CurPageIdx;
        }

        #region 索引

        Dictionary<string, int> _loadDataIdxFinder = new Dictionary<string, int>();

        #endregion
        /// <summary>
        /// 设置数据优先加载
        /// </summary>
        /// <param name="loadInfo"></param>
        private void SetLoadPriority(RegionDataLoadInfo loadInfo)
        {
            Lock();
            try
            {
                if (loadInfo.PagesLoaded)
                    return;

                // LoadByRow calls this for each page in turn, and each call inserts at index 0, so
                // the last page passed ends up first: passing A then B leaves B, A at the front.
                string key = GetLoadDataInfoKey(loadInfo);

                // Already first in the queue; an empty queue has no head to compare.
                if (_loadDatas.Count > 0 && key == GetLoadDataInfoKey(_loadDatas[0]))
                    return;

                _loadDatas.Remove(loadInfo);
                _loadDatas.Insert(0, loadInfo);
            }
            finally
            {
                UnLock();
            }
        }
        /// <summary>
        /// 数据加载完毕后要处理的内容
        /// </summary>
        /// <param name="loadInfo"></param>
        private void AfterDataLoaded(RegionDataLoadInfo loadInfo)
        {
            // Called by the worker under Lock, so the removal does not interleave with
            // SetLoadPriority's remove-and-insert.
            _loadDatas.Remove(loadInfo);
        }

        #region 缓存
        /// <summary>
        /// 已加载的缓存数据,加载完毕后会清空_loadDatas,这是查找器
        /// </summary>
        Dictionary<string, FormDataFloadRegion> _dataFinder = new Dictionary<string, FormDataFloadRegion>();
        #endregion

        /// <summary>
        /// 要加载的前台数据区域列表
        /// </summary>
        private List<DataRegionBackLoader> _loadRegions = new List<DataRegionBackLoader>();

        /// <summary>
        /// Shared work queue whose index 0 is the next page the worker fetches; null until
        /// InitLoadDatas runs and set back to null by ReInit.
        /// </summary>
        List<RegionDataLoadInfo> _loadDatas = null;

        /// <summary>
        /// 添加要后台加载的数据区域
        /// </summary>
        /// <param name="regionId">数据区域id</param>
        /// <param name="curPageIdx">当前显示的页码</param>
        /// <param name="pageCount">总页码</param>
        /// <param name="rowStart">起始行</param>
        /// <param name="rowCount">数据区域行数</param>
        public void AddRegion(int regionId, int curPageIdx, int pageCount
            , int rowStart, int rowCount, int lastRowIdx)
        {
            _allLoad = false;
            // Inserted at the front, so the most recently added region is scanned first by
            // LoadByRow and LoadDataStart.
            _loadRegions.Insert(0, new DataRegionBackLoader()
            {
                RegionId = regionId,
                CurPageIdx = curPageIdx,
                PageCount = pageCount,
                RowStart = rowStart,
                RowCount = rowCount,
                LastRowIdx = lastRowIdx,
            });
        }

        public void DelRegion(int regionId)
        {
            // Touches only the region list; pages of the region already in _loadDatas or in the
            // cache stay there.
            for (int i = 0; i < _loadRegions.Count; i++)
            {
                if (_loadRegions[i].RegionId == regionId)
                    _loadRegions.RemoveAt(i);
            }
        }

        public FormDataFixed CurFormSetting { get; set; }

        /// <summary>
        /// 终止线程锁
        /// </summary>
        bool _cancelLoaded = false;

        private Thread _loadThread = null;
        public void LoadData()
        {
            // Starts a new load-run id, then starts the worker unless everything is loaded or a
            // load is already running.
            _guid = Guid.NewGuid().ToString();
            BackLoad();
        }

        public bool Loading { get; set; }

        public void CancelLoad()
        {
            // Only sets the flag; the worker returns at its next check and leaves unfinished pages
            // queued.
            _cancelLoaded = true;
        }

        /// <summary>
        /// 后台加载线程
        /// </summary>
        private void LoadDataStart()
        {
            // Walks every region and every unloaded page in order and feeds each record to
            // OnLoadRow, returning early when cancelled or when _inited is false; only a full pass
            // clears _loadRegions and sets _allLoad.
            Loading = true;
            try
            {
                try
                {
                    FormEditorHelper helper = new FormEditorHelper();
                    helper.EntityKeys = EntityKeys;
                    DataRegionDefine regionDefine;
                    List<RegionDataLoadInfo> loadInfos;
                    FormDataFloadRegion regionData;
                    DataRegionBackLoader regionInfo;
                    int addrowCount;
                    int rowStartLoad;
                    for (int i_regionInfo = 0; i_regionInfo < _loadRegions.Count; i_regionInfo++)
                    {
                        regionInfo = _loadRegions[i_regionInfo];
                        regionDefine = FormParaHelper.GetDataRegionDefine(regionInfo.RegionId);
                        loadInfos = regionInfo.GetAllLoadInfo(CurFormSetting);
                        for (int i_load = 0; i_load < loadInfos.Count; i_load++)
                        {
                            RegionDataLoadInfo loadInfo = loadInfos[i_load];
                            
                            if (!loadInfo.PagesLoaded)
                            {
                                regionData = helper.LoadData(AreaCode, TaskId, FormId, null, loadInfo, RowFilter);
                                // The start page's rows follow the RecRemain records already
                                // shown, so only that page is offset by RecRemain. Example with
                                // NewPageSize 100 and RowStart 10: start page 2 with RecRemain 50
                                // begins at 2 * 100 + 10 + 50 = 260, and page 3 begins at 310.
                                addrowCount = loadInfo.CurPageIdx == loadInfo.PageStart
                                    ? loadInfo.RecRemain
                                    : 0;
                                rowStartLoad = loadInfo.CurPageIdx * loadInfo.NewPageSize + regionInfo.RowStart + addrowCount;

                                for (int i_recordData = 0; i_recordData < regionData.Count; i_recordData++)
                                {
                                    if (_cancelLoaded || !_inited)
                                    {
                                        return;
                                    }
                                    // Stops this page once the other loader has marked it loaded.
                                    if (loadInfo.PagesLoaded)
                                    {
                                        break;
                                    }
                                    // Each record is inserted under Lock, and OnLoadRow's return
                                    // value becomes the grid position for the next record.
                                    if (this.OnLoadRow != null)
                                    {
                                        Lock();
                                        try
                                        {
                                            rowStartLoad = this.OnLoadRow(regionDefine
                                            , GridEditor.GridView
                                            , rowStartLoad
                                            , addrowCount + loadInfo.CurPageIdx * loadInfo.NewPageSize + i_recordData
                                            , (FormDataFloadRegionData)regionData[i_recordData]
                                            , true);
                                        }
                                        finally
                                        {
                                            UnLock();
                                        }
                                    }
                                }
                            }
                        }
                        if (_cancelLoaded)
                            return;
                    }
                    // Reached only after every region's pages were walked without cancellation.
                    _loadRegions.Clear();
                    _allLoad = true;
                }
                catch (Exception ex)
                {
                    WriteException(ex);
                }
            }
            finally
            {
                // Both loaders clear Loading and _inited on any exit, so Inited must be set true
                // again before another LoadDataStart pass inserts rows.
                Loading = false;
                _inited = false;
            }
        }

        private void WriteException(Exception ex)
        {
            StreamWriter sw;
            try
            {
                // Appends to err.log in the application base directory; if the file cannot be
                // opened the exception is dropped, and write errors are swallowed.
                sw = new StreamWriter(AppDomain.CurrentDomain.BaseDirectory + "err.log", true, System.Text.Encoding.UTF8);
            }
            catch
            {
                return;
            }
            try
            {
                sw.WriteLine("===============================" + DateTime.Now.ToString("M/d/yyyy hh:mm:ss tt") + "================================================");
                sw.WriteLine(ex.Message + "\n\nStack Trace:\n" + ex.StackTrace);
            }
            catch
            {

            }
            finally
            {
                sw.Close();
            }
        }

        private DataRegionBackLoader QueryDataLoadInfo(int regionId)
        {
            // Returns the first registered region with the id, or null.
            foreach (DataRegionBackLoader info in _loadRegions)
            {
                if (info.RegionId == regionId)
                {
                    return info;
                }
            }
            return null;
        }

        private void BackLoad()
        {
            // A thread is started only when work remains and none is running. Loading is set
            // before Start so that a second call in between is turned away, and it is reset if the
            // thread cannot be started.
            if (_allLoad)
                return;
            if (Loading) return;

            try
            {
                _cancelLoaded = false;
                Loading = true;
                _loadThread = new Thread(this.BackLoadDataStart);
                _loadThread.Start();
            }
            catch (Exception e)
            {
                Loading = false;
                WriteException(e);
            }
        }

        private void BackLoadDataStart()
        {
            Loading = true;
            try
            {
                try
                {
                    FormEditorHelper helper = new FormEditorHelper();
                    helper.EntityKeys = this.EntityKeys;
                    // Works on the queue head each pass, which the calling thread may change
                    // between passes through SetLoadPriority.
                    while (_loadDatas.Count > 0)
                    {
                        //终止并退出
                        if (_cancelLoaded)
                        {
                            return;
                        }
                        RegionDataLoadInfo loadInfo = _loadDatas[0];
                        QueryDataLoadInfo(loadInfo.RegionId);
                        string key = GetLoadDataInfoKey(loadInfo);
                        //如果没有缓存
                        FormDataFloadRegion regionData;
                        // A page fetched on an earlier pass is taken from the cache instead of
                        // being fetched again.
                        if (!_dataFinder.TryGetValue(key, out regionData))
                        {
                            regionData = helper.LoadData(AreaCode, TaskId, FormId, null, loadInfo, RowFilter);
                            //重复添加
                            if (_dataFinder.ContainsKey(key))
                                _dataFinder[key] = regionData;
                            _dataFinder.Add(key, regionData);
                            //线程任务被替换
                            if (key != GetLoadDataInfoKey(_loadDatas[0]))
                            {
                                // If another page was moved to the head during the fetch, the
                                // fetched page stays queued and the new head is served first; its
                                // data is already cached, so when it reaches the head again it is
                                // marked loaded without a second fetch.
                                continue;
                            }
                        }

                        // Dequeue and mark under Lock so this does not interleave with
                        // SetLoadPriority's reordering.
                        Lock();
                        try
                        {
                            AfterDataLoaded(loadInfo);
                            //设置已经加载
                            loadInfo.PagesLoaded = true;
                        }
                        finally
                        {
                            UnLock();
                        }
                    }
                    _allLoad = true;
                }
                catch (Exception ex)
                {
                    WriteException(ex);
                }
            }
            finally
            {
                Loading = false;
                _inited = false;
            }
        }

        /// <summary>
        /// 按行数加载
        /// </summary>
        /// <param name="rowStart">起始行</param>
        /// <param name="rowCount">总行数</param>
        public void LoadByRow(int rowStart, int rowCount)
        {
            // Gathers, from every registered region, the unloaded pages overlapping rows rowStart
            // to rowStart + rowCount, moves them to the head of the queue and makes sure the
            // worker runs. Example: rows 250 to 300 in a region starting at row 10 bring page 2
            // forward.
            InitLoadDatas();
            List<RegionDataLoadInfo> loadInfos = new List<RegionDataLoadInfo>();
            foreach (DataRegionBackLoader loader in _loadRegions)
            {
                List<RegionDataLoadInfo> rloadInfos = loader.GetLoadInfos(rowStart, rowCount, CurFormSetting);
                loadInfos.AddRange(rloadInfos);
            }
            foreach (var loadInfo in loadInfos)
            {
                SetLoadPriority(loadInfo);
            }
            BackLoad();
        }

        #region 临时解决方案

        /// <summary>
        /// 修正加载范围中的删除行
        /// 提供删除行和插入行的修正支持
        /// </summary>
        /// <param name="delRows">删除的行</param>
        public void FixDelRows(int[] delRows)
        {
            // Forwards the deleted grid rows to each region so that later LoadByRow row spans map
            // to the right pages.
            foreach (DataRegionBackLoader loader in _loadRegions)
            {
                loader.FixDelRows(delRows);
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
            // Same forwarding for inserted rows.
            foreach (var loader in _loadRegions)
            {
                loader.FixAddRows(rowStartIdx, rowCount);
            }
        }
        #endregion

        #region 锁机制
        /// <summary>
        /// Static, so this monitor and the _lock counter are shared by every FormDataBackLoader
        /// instance.
        /// </summary>
        static object _lockObj = new object();

        /// <summary>
        /// 用数字锁解决双重锁问题
        /// _cs写在loop里可以解决问题，但是由于Monitor的问题，_cs写在loop外在10万数据是可以解决，但一百万数据时会出现异常 
        /// </summary>
        private static int _lock = 0;

        /// <summary>
        /// 进入锁
        /// </summary>
        public void Lock()
        {
            // Holds the monitor while waiting for the counter to reach zero, so other Lock callers
            // wait on the monitor; Application.DoEvents keeps the calling thread's message loop
            // running during the wait. Each Lock must be matched by one UnLock, and a holder must
            // not call Lock again before releasing.
            lock (_lockObj)
            {
                while (_lock > 0)
                {
                    Application.DoEvents();
                }
                _lock++;
            }
        }

        /// <summary>
        /// 解锁
        /// </summary>
        public void UnLock()
        {
            // Releases without taking the monitor, which lets the holder release while another
            // caller waits inside Lock.
            _lock--;
        }


        #endregion
        /// <summary>
        /// Called by LoadDataStart for each record with the region definition, grid view, target
        /// row, the record's index among the region's loaded records, the record and a flag; the
        /// returned value is the next target row.
        /// </summary>
        public DeleteDataRegion OnLoadRow { get; set; }
        public FormGridEditor GridEditor { get; set; }

        internal void ReInit()
        {
            // Aborts the worker and waits for it to end before the shared state is cleared, so it
            // cannot touch the cleared collections afterwards.
            if(_loadThread!=null)
            {
                _loadThread.Abort();
                _loadThread.Join();
            }
            // Resets the shared counter so a lock left held by an aborted thread does not
            // block later callers.
            _lock = 0;
            Loading = false;
            _cancelLoaded = false;
            _inited = false;
            _loadRegions.Clear();
            _loadDatas = null;
            _loadDataIdxFinder.Clear();
            _dataFinder.Clear();
        }

        internal DataRegionBackLoader GetRegion(int regionId)
        {
            // Returns null if no region has the id, including after ReInit or a completed
            // LoadDataStart pass has cleared the list.
            foreach (DataRegionBackLoader region in _loadRegions)
            {
                if (region.RegionId == regionId)
                {
                    return region;
                }
            }
            return null;
        }
    }
}
