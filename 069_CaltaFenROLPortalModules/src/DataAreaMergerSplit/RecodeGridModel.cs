/*
 * Shows the duplicate-code entities held in the parameter cache as a grid, one page of 17 at a
 * time, in a single repeating region. The grid has a code column, target and source unit names,
 * and an editable load mode (do not load, merge, cover). `LoadGridData` builds a three-row
 * skeleton: headers on row 1 and a template data row 2. `GridExpend` maps row 2 to region and
 * data-link keys, and `LoadFormData` fills that region from the cache. A `ReloadEntityGrid`
 * message can force one merge type onto every shown row. `SaveFormData` writes the edited modes
 * back onto the cached entities by code, then sends `ProcessContinueMsg`.
 */
using System;
using System.Collections.Generic;
using System.Web;
using com.miletra.grid;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Controls.Grid;
using System.Collections;

namespace CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit
{
    /// <summary>
    /// 重码主实体表Grid模型
    /// </summary>
    [Model]
    public class RecodeGridModel : GridForm<IRecodeGridProvider>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public RecodeGridModel()
        {
        }

        /// <summary>
        /// 页面Load事件
        /// </summary>
        /// <param name="context"></param>
        public override void OnLoad(HttpContext context)
        {
            // The listener is registered on every load, postbacks included, so reload messages are
            // handled on any request after the base setup.
            base.OnLoad(context);
            this.Register<ReloadEntityGrid>(new MessageListener<ReloadEntityGrid>(OnReLoadGird));
            if (!this.IsPostBack)
            {
                // For example, an application at "/rol" gives "/rol/App_Themes/", and one at the
                // root gives "/App_Themes/".
                Provider.BaseUrl = (context.Request.ApplicationPath != "/" ? context.Request.ApplicationPath : "") + "/App_Themes/";
                // Starting with `IsMsgLoad` false means the first fill shows each entity's own
                // `OperateType`, not `MergerType`.
                Provider.MergerType = 0;
                Provider.IsMsgLoad = false;
                this.GridDataSource = new GridExpend();
                this.LoadForm((int)DateTime.Now.ToBinary());
                this.LoadData();
            }
        }
        /// <summary>
        /// 重新加载Grid消息的处理
        /// </summary>
        protected void OnReLoadGird(object sender, ReloadEntityGrid e)
        {
            // When `NoChange` is true, the previous `MergerType` is kept. Either way, `IsMsgLoad`
            // becomes true, so the next fill overwrites every shown entity's mode.
            if (!e.NoChange)
            {
                Provider.MergerType =e.MergerType;
            }
            Provider.IsMsgLoad = true;
            this.GridDataSource = new GridExpend();
            this.LoadForm((int)DateTime.Now.ToBinary());
            this.LoadData();
            this.LoadData();
        }

        /// <summary>
        /// 框架配置Model
        /// </summary>
        /// <returns></returns>
        private DataAreaMergerSplit.IDataAreaMegrAndSplitProvider GetFormProvider()
        {
            return ((WebForm<DataAreaMergerSplit.IDataAreaMegrAndSplitProvider>)Domain["DataAreaMegrAndSplit"]).Provider;
        }
        /// <summary>
        /// 重码实体Model
        /// </summary>
        /// <returns></returns>
        private RecodeEntitySet.IRecodeEntityProvider GetEntityProvider()
        {
            return ((WebForm<RecodeEntitySet.IRecodeEntityProvider>)Domain["RecodeEntity"]).Provider;
        }


        /// <summary>
        /// Looked up through `ParamCacheManager` on each access; the model keeps no reference of
        /// its own.
        /// </summary>
        public DataAreaParamCache ParamCacheController
        {
            get { return ParamCacheManager.GetCacheController(); }
        }
        
        #region GridModel接口实现
        /// <summary>
        /// GridModelLoad时初始化操作
        /// </summary>
        public override void Loaded()
        {
            base.Loaded();
        }

        /// <summary>
        /// Model的公共方法
        /// </summary>
        public override void Command()
        {
            base.Command();
        }

        /// <summary>
        /// 加载GridData数据,这里仅仅加载单元格文本数据
        /// 该方法只在第一次加载GridModel的时候调用
        /// </summary>
        /// <returns>需要加载的GridData数据</returns>
        public override GridData LoadGridData()
        {
            GridData grid = new GridData();//创建gridData对象
            // Row 0 and column 0 are header slots. Row 1 holds the header text and row 2 is the
            // single data row that the repeating region expands.
            grid.RowCount = 3;//RowCount和ColCount是初始化grid的大小，计算方法是单元格数+标头数
            grid.ColCount = 5;
            for (int i = 0; i < grid.RowCount; i++)//循环设置行高和行可见性
            {
                grid.setRowHeights(i, 20);//setRowHeights设置行高
                grid.setRowVisible(i, true);//setRowVisible设置行可见性
            }
            string[] strColHeaders = { "相同主代码", "目标数据分区单位名称", "源数据分区单位名称", "装入方式" };
            // Index 0 is never read because the loop starts at column 1, giving columns 1 to 4
            // widths of 200, 300, 360 and 100.
            int[] ints = { 0, 200, 300, 360, 100 };
            for (int i = 1; i < grid.ColCount; i++)//循环设置列宽
            {
                grid.setColWidths(i, ints[i]);
            }
            // The counter walks columns 1 to 4. An empty header string would be skipped without
            // using up a column.
            int ColHeaders = 1;
            for (int i = 0; i < strColHeaders.Length; i++)//循环设置标头
            {
                if (strColHeaders[i] != "")
                {
                    GridCell maincell = grid.getCellEx(ColHeaders++, 1);//getCellEx和getCell的区别是，getCellEx如果不存在该单元格，会自动创建一个并返回
                    maincell.ShowText = strColHeaders[i];//ShowText是单元格要显示的文本
                    maincell.CanWrite = false;//CanWrite代表单元格是否可写入
                    maincell.FontColor = 0;//FontColor设置文本颜色，为一个整数值，转换方法为(r+g*256+b*256*256)，0代表黑色
                    // The second header, the target unit name in column 2, is hidden.
                    if (i == 1)
                    {
                        maincell.Visible = false;
                    }
                    grid.setCell(maincell);
                }
            }
            // Only column 4, the load mode, is writable in the data row; the code and the two
            // names are read-only.
            for (int i = 1; i < grid.ColCount; i++)//循环添加数据
            {
                GridCell cell = grid.getCellEx(i, 2);
                cell.CanWrite = false;
                if (i == grid.ColCount-1)//最后一列可写
                {
                    cell.CanWrite = true; 
                }
                cell.FontColor = 0;
                cell.WrapLine = true;
                cell.BackColor = 0xFFFFFF;//BackColor设置文本的背景颜色
                grid.setCell(cell);
            }
            return grid;//返回gridData对象，由框架负责将对象返回并保存为json格式
        }

        /// <summary>
        /// 加载GridModel数据
        /// 前台GridModel会调用该方法装入数据，在后台是通过反射的方法调用的，
        /// 前台加载第二集等数据会调用该方法。实现时需要自己根据info的字段判断加载实
        /// 体数据操作集合，如果该实体操作集合Provider中不存在，需要调用LoadData(string info)
        /// 方法，判断需要加载实体操作集合可以采用 String.IsNullOrEmpty(info)判断
        /// XHR返回的是GridModel指定的实体字段集合。
        /// 异步返回数据 XHR换取数据 ， StaticData静态装入数据，如果返回空值则不装入任何数据
        /// </summary>
        /// <returns>需要加载的数据</returns>
        protected override FormData LoadFormData()
        {
            GetFormProvider();
            FormData fdata=new FormData();
            //新建的GridData对象，主要用于将模型返回的数据转换为grid需要的数据格式
            FormDataFload entityFlond = (FormDataFload)fdata.Fload;//获取实体数据，将返回实体数据，form存储grid数据都是一个字典，这个比较难理解
            // Key "2" is the region id that `GridExpend.GetFloadRegionId` returns for row 2.
            FormDataFloadRegion region = (FormDataFloadRegion)entityFlond["2"];
            if (this.ParamCacheController.SplitEntitys == null)
            {
                return fdata;
            }
            // Pages hold 17 entities each. For example, `RecodeEntityStart` 2 with 40 cached
            // entities gives `line` 34 and `max` min(51, 40) = 40, so indexes 34 to 39 are shown.
            int line = ParamCacheController.RecodeEntityStart*17;
            int max = (line + 17) > this.ParamCacheController.SplitEntitys.Count
                ? this.ParamCacheController.SplitEntitys.Count
                : line + 17;
            for (int i = line; i < max; i++)
            {
                CaltaFen.ROL.BLL.DuplicateDataDefine entity = this.ParamCacheController.SplitEntitys[i];
                
                FormDataFloadRegionData regionData = new FormDataFloadRegionData();//新建区域数据，
                // The row key is the entity code, which `SaveFormData` uses to find the entity
                // again.
                regionData.Key = entity.Code;//初始化Key
                regionData["1"].Value = entity.Code;//实体数据的Code
                regionData["2"].Value = entity.TargetTableName;//实体数据的Name
                regionData["3"].Value = entity.OriginalTableName;//实体数据的Name
                // After a reload message, `MergerType` overrides the entity's mode and is stored
                // back on the cached entity. A value matching none of the three cases below leaves
                // column 4 empty.
                DataMergeType r= Provider.IsMsgLoad?(DataMergeType)Provider.MergerType:entity.OperateType;
                entity.OperateType=r;
                switch (r)
                {
                        case DataMergeType.None:
                            regionData["4"].Value = "不装入";
                            break;
                        case DataMergeType.Merger:
                            regionData["4"].Value = "合并";
                            break;
                        case DataMergeType.Cover:
                            regionData["4"].Value = "覆盖";
                            break;
                
                }
                region.Add(regionData);
            }
            Domain.Remove("RecodeEntitys");
            return fdata;//返回数据
        }
        /// <summary>
        /// A linear scan that returns the index of the first entity with this code, or -1 when none
        /// matches.
        /// </summary>
        private int GetEntityIndex(string code, IList<DuplicateDataDefine> recodeEntitys)
        {
            for (int i = 0; i < recodeEntitys.Count; i++)
            {
                FormDataFloadRegionData region = new FormDataFloadRegionData();
                if (recodeEntitys[i].Code == code)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// 保存GridModel数据
        /// 前台GridModel会调用该方法保存数据，在后台是通过SaveData(object data)的方法调用的，
        /// 实现该方法保存实体数据，保存前判断data是否存在数据，不存在数据返回X，data存储的是FormData的类型
        /// </summary>
        /// <param name="data">需要保存的数据</param>
        /// <returns>如果返回false时站后台处理</returns>
        protected override bool SaveFormData(FormData formData)
        {
            RecodeEntitySet.IRecodeEntityProvider dedatails = GetEntityProvider();
            IList<DuplicateDataDefine> recodeEntitys=this.ParamCacheController.SplitEntitys;
            // With no cached entities or no posted data, the save reports success and sends no
            // message.
            if (recodeEntitys==null)
            {
                return true;
            }
            if (formData == null || ((Dictionary<string, object>)formData.Fload).Count == 0 )
            {
                return true;
            }
            try
            {
                // A missing "2" key or an unexpected shape throws an exception, which the catch
                // below turns into a false result.
                IList regionDatas = (IList)((Dictionary<string, object>)formData.Fload)["2"];
                if (regionDatas.Count != 0)
                {
                    for (int i = 0; i < regionDatas.Count; i++)
                    {
                        Dictionary<string, object> regionData = (Dictionary<string, object>)regionDatas[i];//每一行
                        if (regionData["Key"] != null)
                        {
                            int eIndex = GetEntityIndex(regionData["Key"].ToString(), recodeEntitys);
                            if (eIndex != -1)
                            {
                                Dictionary<string, object> datalinks = (Dictionary<string, object>)regionData["DataLinks"];//获取区域数据，这个区域数据的键和grid的区域数据是一样的
                                // Key "4" is the load-mode column, matching the data-link id that
                                // `GridExpend.GetDataLinkId` returns for column 4.
                                Dictionary<string, object> datalinks1 = (Dictionary<string, object>)datalinks["4"];//通过键获取数据链接，这里是通过grid中的数据链接的位置来获取的数据链接
                                if (datalinks1["Value"] != null)
                                {
                                    // Both the numeric code and the displayed text are accepted.
                                    // Any other value leaves the entity's `OperateType` unchanged.
                                    switch (datalinks1["Value"].ToString())
                                    {
                                        case "0":
                                        case "不装入":
                                            recodeEntitys[eIndex].OperateType = DataMergeType.None;
                                            break;
                                        case "1":
                                        case "合并":
                                            recodeEntitys[eIndex].OperateType = DataMergeType.Merger;
                                            break;
                                        case "2":
                                        case "覆盖":
                                            recodeEntitys[eIndex].OperateType = DataMergeType.Cover;
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
                // This is sent once after all rows are applied, even when the posted region has no
                // rows. The entity provider's `GroupStyle` is passed along.
                SendMessage(new ProcessContinueMsg( false,dedatails.GroupStyle));
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// The list is created on first use with three empty slots, so `key` must be 0, 1 or 2.
        /// </summary>
        private void AppendItem(IList<CaltaFen.ROL.BLL.DuplicateDataDefine> value,int key)
        {
            if (Provider.RecordDatas == null)
            {
                Provider.RecordDatas=new List<IList<DuplicateDataDefine>>{null,null,null};
            }
            Provider.RecordDatas[key]=value;
        } 
        #endregion
    }


    /// <summary>
    /// Supplies the grid with region and data-link ids and per-cell attributes. Only row 2 gets
    /// ids, which ties the grid cells to the "2" region and the column keys used when loading and
    /// saving.
    /// </summary>
    class GridExpend: IGridDataSource, ITDAttributeAdapter
    {
       

        #region IGridDataSource Members
        public string GetRegionKind(GridData gridData, int rowNum, int colNum)
        {
            return null;
        }

        public string GetRegionId(GridData gridData, int rowNum, int colNum)
        {
            // Every data cell in row 2 belongs to region "2".
            if (rowNum == 2 && colNum > 0)
            {
                return rowNum.ToString();
            }
            return null;
        }

        public string GetDataLinkId(GridData gridData, int rowNum, int colNum)
        {
            //这里表示数据表第二行，列数大于0的情况下，才有数据链接，返回第几列的数据链接，数据链接的作用是
            //提供一个键，在后台通过这个键来获取数据的
            if (rowNum == 2 && colNum > 0)
            {
                return colNum.ToString();
            }
            return null;
        }

        /// <summary>
        /// Only row 2, column 0 carries the repeating-region id "2", the key `LoadFormData` and
        /// `SaveFormData` read.
        /// </summary>
        public string GetFloadRegionId(GridData gridData, int rowNum, int colNum)
        {
            if (rowNum == 2 && colNum == 0)
            {
                return rowNum.ToString();
            }
            return null;
        }

        /// <summary>
        /// These are the attribute names that `GetAttrValue` answers for.
        /// </summary>
        public string[] AttributeNames
        {
            get
            {
                string[] result = { 
					"dF"
					, "iM"
                                        ,"roc"
				};
                return result;
            }
        }


        public GridData LoadGridData()
        {
            return null;
        }

        #endregion

        #region ITDAttributeAdapter Members

        public string GetAttrValue(GridData gridData, int rowNum, int colNum, string attrName)
        {
            // Rows below the header row get fixed "dF" and "iM" values in the last column, the
            // load mode.
            if (rowNum > 1 && colNum == gridData.ColCount - 1)
            {
                if (attrName == "dF")
                {
                    return "10002";
                }if (attrName == "iM")
                {
                    return "2";
                }
            }
            // Column 1, the code, gets "roc" set to "1" on every row, header included.
            if (colNum==1 && attrName=="roc")
            {
                return  "1";
            }
            return null;
        }

        /// <summary>
        /// Attribute writes from the grid are discarded; values come only from `GetAttrValue`.
        /// </summary>
        public void SetAttrValue(GridData gridData, int rowNum, int colNum, string attrName, string attrValue)
        {
        }


        /// <summary>
        /// Always reports false; assignments are ignored.
        /// </summary>
        public bool IsPermillage
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        #endregion
    }
}
