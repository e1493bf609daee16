/*
 * Shows a gathered detail result in a grid and raises drill-through events from it. Init and
 * LoadData both go through FillData, which runs a model action and then either reports an alert or
 * loads GridData into the grid. After that it announces the current data links and colours the
 * financial cells. The first two rows and columns are headers, so a data cell maps to a FieldItems
 * entry by its column minus 2, or by its row minus 2 when GatherGridMember.IsTranspose is set.
 * Single and double clicks share CellClick, but only a double click collects dimension keys.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;

using CaltaFen.CommonControl;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.DataBind;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.Client.EntityTree;
using System.Drawing;
using CaltaFen.ROL.Query.ShowDetail.CS;
using CaltaFen.ROL.Portal.Modules.ShowGatherDetail;
namespace CaltaFen.ROL.CS.CWExtraction.PenetrateQuery
{
	public partial class PenetrateGrid : PenetrateBase
	{
		public PenetrateGrid()
		{
			// Both members are created before InitializeComponent registers the property bindings
			// named after them, so they are not null from the start.
			this.GatherEntityMember = new GatherEntityClass();
			this.GatherGridMember = new GatherGridClass();
			InitializeComponent();

			axJQGrid.OnCellClick += new AxJQGridViewControl.IJQGridViewEvents_OnCellClickEventHandler(axJQGrid_OnCellClick);
			axJQGrid.OnDblClick += new EventHandler(axJQGrid_OnDblClick);

			//冻结顶部一行
			axJQGrid.ActOptions = axJQGrid.ActOptions | 0x1000;
			//显示选择框
			axJQGrid.ActOptions = axJQGrid.ActOptions | 0x800;
			//只选择一行只内容
			axJQGrid.ActOptions = axJQGrid.ActOptions & ~0x100;
		}

		void axJQGrid_OnDblClick(object sender, EventArgs e)
		{
			CellClick(axJQGrid.CurRow, axJQGrid.CurCol, true);
		}
		public enum LoadAction { Init, ReLoad };
		//初次载入
		public override void Init()
		{
			FillData(LoadAction.Init);
		}

		//界面优化
		protected override void OnLoad()
		{
			base.OnLoad();

			pageSelect.Visible = false;
			pageSelect.BackColor = this.BackColor;
		}

		//重新载入
		public override void LoadData()
		{
			FillData(LoadAction.ReLoad);
		}

		//穿透过去，进行蓝色下滑显示
		protected override void SetCellBackColor()
		{
			try
			{
				Color color = Color.Blue;
				// Packs the colour with red in the low byte and blue in the high byte; Color.Blue
				// (0,0,255) gives 255*65536 = 16711680.
				int iColor = color.R + color.G * 256 + color.B * 256 * 256;

				Color color1 = ColorTranslator.FromHtml("#FFAAFF");
				// A set EfdcColor replaces the default #FFAAFF background; a string FromHtml
				// cannot parse throws, and the empty catch then skips all colouring.
				if (!string.IsNullOrEmpty(this.EfdcColor))
				{
					color1 = ColorTranslator.FromHtml(this.EfdcColor);
				}
				int iColor1 = color1.R + color1.G * 256 + color1.B * 256 * 256;

				if (axJQGrid.GridData != null && axJQGrid.GridData.RowCount >= 2 && axJQGrid.GridData.ColCount >= 2)
				{
					int j = -1;
					// Starts at 2 to skip the header rows and columns. For example, without
					// transpose the cell at row 5, column 3 uses field 1; with transpose it uses
					// field 3.
					for (int i = 2; i < axJQGrid.GridData.RowCount; i++)
					{
						for (int n = 2; n < axJQGrid.GridData.ColCount; n++)
						{
							if (!this.GatherGridMember.IsTranspose)
							{
								j = n - 2;
							}
							else
							{
								j = i - 2;
							}

							if (this.FieldItems.Values.ElementAt(j).IsFinancial)
							{
								axJQGrid.GridData.GetCell(n, i).FontColor = (uint)iColor;
								axJQGrid.GridData.GetCell(n, i).FontUnderLine = true;
								axJQGrid.GridData.GetCell(n, i).BackColor = (uint)iColor1;
							}
						}
					}
				}
			}
			catch { }


		}
		private void FillData(LoadAction loadAction)
		{
			try
			{
				// The indicator is ended in the finally block, so it also closes on the early
				// returns below.
				ShowGIFProc.Start("", "正在加载数据，请稍候");

				if (loadAction == LoadAction.Init)
				{
					// On the first load, one link is taken from each same-period entry, always the
					// first element of its list. An entry with an empty list is skipped.
					DataLinks = new List<int>();
					// DataLinks is rebuilt only on Init; a ReLoad keeps whatever CellClick last
					// stored.
					if (GatherEntityMember.SamePeriodLinks != null && GatherEntityMember.SamePeriodLinks.Count > 0)
						foreach (var item in GatherEntityMember.SamePeriodLinks)
						{
							if (item.Value != null && item.Value.Any())
								DataLinks.Add(item.Value[0].DataLinkId);
						}

					this.Action("ModelNGatherDetail.Init");
				}
				else
				{

					this.Action("ModelNGatherDetail.RefreshGridData");
				}

				// The alert is shown once and cleared so a later load does not repeat it, and the
				// grid keeps its old content.
				if (!string.IsNullOrEmpty(this.AlertMessage))
				{
					CommonMsgDlg.MsgDlg(this.AlertMessage);
					this.AlertMessage = "";
					return;
				}



				if (this.GridData == null)
				{
					return;
				}

				// EndUpdate sits in finally so the grid resumes drawing even if SetWebGrid throws.
				axJQGrid.BeginUpdate();
				try
				{
					this.axJQGrid.SetWebGrid(this.GridData);
					this.axJQGrid.set_ColVisible(0, false);
					this.axJQGrid.set_RowVisible(0, false);
				}
				finally
				{
					this.axJQGrid.EndUpdate();
				}

				AfterDataLoadDataLinkChanged();
			}
			finally
			{
				ShowGIFProc.End();

				// This runs even after an alert or a null GridData, relying on its own null and
				// size checks.
				SetCellBackColor();
			}
		}


		/// <summary>
		/// 穿透关系是什么呢？
		/// 	在第一次获取到数据时候，需要出发一次穿透链接的载入
		/// </summary>
		private void AfterDataLoadDataLinkChanged()
		{

			if (this.DataLinks != null && this.DataLinks.Count > 0)
			{
				PenetrateEventArgs args = new PenetrateEventArgs();
				args.DataLinks = new List<int>();
				args.DataLinks = this.DataLinks;
				args.IsFinancial = true;
				args.NeedPenetrate = true;

				// A count of 2 or less means only header rows (or header columns when transposed),
				// so links are announced without asking for penetration.
				if ((!this.GatherGridMember.IsTranspose && this.axJQGrid.GridData.RowCount <= 2) ||
					(this.GatherGridMember.IsTranspose && this.axJQGrid.GridData.ColCount <= 2))
				{
					args.NeedPenetrate = false;
				}

				OnDataLinkChanged(this, args);
			}
		}


		/// <summary>
		/// 表格点击的方法 以及 双击
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void axJQGrid_OnCellClick(object sender, AxJQGridViewControl.IJQGridViewEvents_OnCellClickEvent e)
		{
			CellClick(e.rowNum, e.colNum, false);
		}

		private void CellClick(int row, int col, bool isDouble)
		{
			PenetrateEventArgs args = new PenetrateEventArgs();
			args.DataLinks = new List<int>();
			//点击区域  数据区域当中的
			int index = -1;

			if (!this.GatherGridMember.IsTranspose)
			{
				// Clicks on header cells raise no event.
				if (row < 2 || col < 2)
				{
					return;
				}
				index = col - 2;
			}
			else
			{
				if (col < 2 || row < 2)
				{
					return;
				}
				index = row - 2;
			}

			if (index >= 0 && this.FieldItems != null && this.FieldItems.Count > 0)
			{
				FieldItemDefine field = this.FieldItems.Values.ElementAt(index);
				args.Expression = field.Expression;
				args.Description = field.Description;
				args.IsFinancial = field.IsFinancial;
				args.RowNum = row;
				args.ColNum = col;
				args.NeedPenetrate = isDouble;
				// On a double click, every field with ViewId > 0 along the clicked row (or column
				// when transposed) has its cell text turned into a dimension key, stored under
				// FiledCode.
				if (!field.IsFixed)
				{
					//只有在双击时候，才需要对形如   [$表名].东北地区 这样的进行穿透操作
					if (isDouble)
						if (!GatherGridMember.IsTranspose)
						{
							for (int i = 2; i < axJQGrid.GridData.ColCount; i++)//列变换
							{
								FieldItemDefine field1 = FieldItems.Values.ElementAt(i - 2);
								if (null != field1 && field1.ViewId > 0)
								{
									string key = GetKeyByValue(axJQGrid.GridData.get_CellData(i, row) ?? string.Empty, field1.ViewId);
									if (!string.IsNullOrEmpty(key))
									{
										args.DictString.Add(field1.FiledCode, key);
									}
								}
							}
						}
						else
						{
							for (int i = 2; i < axJQGrid.GridData.RowCount; i++)
							{
								FieldItemDefine field1 = FieldItems.Values.ElementAt(i - 2);
								if (null != field1 && field1.ViewId > 0)
								{
									string key = GetKeyByValue(axJQGrid.GridData.get_CellData(col, i) ?? string.Empty, field1.ViewId);
									if (!string.IsNullOrEmpty(key))
									{
										args.DictString.Add(field1.FiledCode, key);
									}

								}
							}
						}
				}

				// The event carries only the clicked field's DataLinkId. DataLinks takes
				// ReadDataLinks, which AfterDataLoadDataLinkChanged announces after the next
				// ReLoad.
				args.DataLinks = new List<int>() { field.DataLinkId };
				this.DataLinks = field.ReadDataLinks;
				OnDataLinkChanged(this.axJQGrid, args);
			}
		}


		/// <summary>
		/// 获fiedid映射的键值 [$维度].x 这个需要转换为x字符串
		/// </summary>
		/// <param name="title"></param>
		/// <param name="viewId"></param>
		/// <returns></returns>
		private string GetKeyByValue(string title, int viewId)
		{
			// Reverse lookup in the view's hash list: returns the key whose value equals title, or
			// an empty string when title is empty, the list is missing or empty, or nothing
			// matches.
			if (string.IsNullOrEmpty(title)) return string.Empty;
			HashList<string, string> hashList = StaticTreeClass.GetHashList(viewId);

			if (hashList == null || hashList.Count <= 0) return string.Empty;
			return hashList.KeyOf(title) ?? string.Empty;
		}

		/// <summary>
		///pageselect 逻辑
		/// </summary>
		private void SetPageSelect()
		{
			this.pageSelect.PageCount = this.PageCount;
			this.pageSelect.TotalCount = this.TotalCount;
			this.pageSelect.PageIndex = this.PageIndex;

			String strTotalCount = String.Format("共{0}项", this.TotalCount);
			this.pageSelect.SetTotalCount(strTotalCount);
			this.pageSelect.CheckPageState();

			// Only a count of exactly 1 hides the bar; any other count, including 0, shows it.
			if (this.PageCount == 1)
			{
				this.pageSelect.Visible = this.pageSelect.Visible = false;
			}
			else
			{
				this.pageSelect.Visible = this.pageSelect.Visible = true;
			}
		}
	}
}
