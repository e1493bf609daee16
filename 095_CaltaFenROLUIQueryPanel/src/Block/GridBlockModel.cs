/*
 * Declares the grid block's provider contract and state, plus the grid-block model. The model
 * reads its block number on first load and initialises a QueryBlockModelManager on every load. It
 * turns the manager's query result into the page grid, and Calculate and Check both rerun the
 * block's query.
 */
using System.Web;
using com.miletra.grid;
using CaltaFen.ROL.Query.DataAccess.Common;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.QueryPanel.Block
{
    /// <summary>
    /// 表格块的数据提供器：网格的值（FormStyle 为查询结果的网格）与查询块的值。
    /// </summary>
    [ModelProvider(typeof(GridBlockProvider))]
    public interface IGridBlockProvider : IGridProvider, IQueryBlockProvider
    {
    }

    public class GridBlockProvider : GridProvider, IGridBlockProvider
    {
        private ActiveDim _activeDim = new ActiveDim();
        private DigInfo _digInfo = new DigInfo();

        public int BlockId { get; set; }

        public string PageBarData { get; set; }

        public ActiveDim ActiveDim
        {
            get { return _activeDim; }
            // Assigning null stores a fresh instance, so the getter never returns null; the same
            // holds for DigInfo.
            set { _activeDim = value ?? new ActiveDim(); }
        }

        public DigInfo DigInfo
        {
            get { return _digInfo; }
            set { _digInfo = value ?? new DigInfo(); }
        }
    }

    /// <summary>
    /// 表格块（块类型 grid）的模型：域中名为 "Block_" + 块号（QueryWorkspace.QueryAllBlockModels 以此名找它），
    /// 块号取自块的地址（QueryWorkspace.CreatePanelDefine 所给的 BlockId）。加载时由 QueryBlockModelManager
    /// 初始化并执行查询，执行所得的网格交给页面的表格。
    /// </summary>
    public class GridBlockModel : GridForm<IGridBlockProvider>, IQueryBlockModel
    {
        private QueryBlockModelManager _blockModelManager;

        public int BlockId
        {
            get { return Provider.BlockId; }
        }

        public QueryBlockModelManager BlockModelManager
        {
            get
            {
                // The manager is created on first use and reused for the rest of the model's life.
                if (_blockModelManager == null)
                {
                    _blockModelManager = new QueryBlockModelManager(this);
                }
                return _blockModelManager;
            }
        }

        public override void OnLoad(HttpContext context)
        {
            base.OnLoad(context);
            if (!IsPostBack)
            {
                int blockId;
                // A missing or non-numeric BlockId leaves 0. Postbacks skip this and keep the
                // number already held by the provider.
                int.TryParse(context.Request.QueryString["BlockId"], out blockId);
                Provider.BlockId = blockId;
            }
            // Runs on every request, after BlockId has been set on first load.
            BlockModelManager.Init();
        }

        /// <summary>
        /// 载入模型数据：查询所得的网格交给页面，分页栏随之更新。
        /// </summary>
        public void Execute()
        {
            GridData grid = BlockModelManager.QueryData.GridData;
            // When the query gives no grid, FormStyle is cleared to null rather than keeping an
            // older grid.
            Provider.FormStyle = grid == null ? null : GridData.gridToBase64(grid);
            BlockModelManager.RefreshPageInfo();
        }

        /// <summary>
        /// 保存页面送回的表格数据（表格块本身不保存数据，同 GridForm）。
        /// </summary>
        public void SaveData()
        {
            // Without form data the result is false and SaveFormData is never called.
            Provider.CommandResult = Provider.FormData != null && SaveFormData((FormData)Provider.FormData);
        }

        /// <summary>运算：重新执行块的查询。</summary>
        public void Calculate()
        {
            BlockModelManager.CallExecute(false);
        }

        /// <summary>审核：重新执行块的查询。</summary>
        public void Check()
        {
            BlockModelManager.CallExecute(false);
        }
    }
}
