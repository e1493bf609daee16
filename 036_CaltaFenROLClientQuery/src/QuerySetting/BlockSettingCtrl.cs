/*
 * Edits the display, alignment, condition and relation settings of one query block, chosen from a
 * list of blocks, in a modal dialog. The caller sets QueryItems, CurrentQueryIndex and TaskId
 * before showing it. OnLoad fills the combos from three static label dictionaries and copies the
 * chosen block's values into the controls. On submit, each combo position is mapped back to an
 * enum key by index into the same dictionary, so loading and saving share one ordering. Submit
 * writes the controls back onto the block and closes with OK, or with Cancel if a conversion
 * fails. The relation button edits a clone in a sub-dialog and replaces the block only if that
 * dialog returns OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CaltaFen.CommonControl;
using CaltaFen.ROL.BM.BusinessInterface;
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.ROL.CS.Formula;
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.Client.Query.Properties;
using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.Client.Query.QuerySetting
{
    public partial class BlockSettingCtrl : UIForm
    {
        #region Private Filed
        /// <summary>
        /// Label tables keyed by enum; their enumeration order defines the combo item order, and
        /// btnSubmit_Click maps selected indexes back with ElementAt, so entries are only ever
        /// added here.
        /// </summary>
        private static Dictionary<QueryHorzAlign, string> HorzItems = new Dictionary<QueryHorzAlign, string>();
        private static Dictionary<QueryConditionShowType, string> ConditionShowItems = new Dictionary<QueryConditionShowType, string>();
        private static Dictionary<BlockRelationType, string> RelationType = new Dictionary<BlockRelationType, string>();

        /// <summary>
        /// Layout sizes captured in OnLoad so SetControlVisible can restore the full layout after
        /// collapsing it.
        /// </summary>
        private int ConstPanelHeight;
        private int ConstHideHeight;
        private Point ConstRelationLocation;
        #endregion

        #region Common Filed
        /// <summary>
        /// These three must be assigned before the form loads; OnLoad and CurrentQueryItem read
        /// them immediately.
        /// </summary>
        public List<QueryBlockItem> QueryItems;
        public int CurrentQueryIndex;
        public int TaskId;

        /// <summary>
        /// Reads and replaces the list element at CurrentQueryIndex, so assigning it swaps the
        /// object stored in QueryItems rather than editing a copy.
        /// </summary>
        public QueryBlockItem CurrentQueryItem
        {
            get
            {
                return this.QueryItems[this.CurrentQueryIndex];
            }
            set
            {
                this.QueryItems[this.CurrentQueryIndex] = value;
            }
        }
        #endregion

        static BlockSettingCtrl()
        {
            //Init Horzzion Align Items
            HorzItems.Add(QueryHorzAlign.HAlignGeneral, "常规");
            HorzItems.Add(QueryHorzAlign.HAlignLeft, "靠左边(缩进)");
            HorzItems.Add(QueryHorzAlign.HAlignCenter, "居中");
            HorzItems.Add(QueryHorzAlign.HAlignRight, "靠右(缩进)");
            HorzItems.Add(QueryHorzAlign.HAlignJustify, "两端对齐");

            //Init Condition Show Item
            ConditionShowItems.Add(QueryConditionShowType.ConditionShowInLine, "在同一行显示");
            // Position matters: cmbDisplayType shows these after a leading default entry, so combo
            // index n maps to the key at n-1.
            ConditionShowItems.Add(QueryConditionShowType.ConditionShowNewLine, "单独一行");
            ConditionShowItems.Add(QueryConditionShowType.ConditionShowSameLine, "同类型在一行");

            //Init Relation Type Items
            RelationType.Add(BlockRelationType.NO_RELATE, "不关联");
            // The relation handler compares the combo index against these enum values cast to int,
            // so each value must equal its position here: 0, 1, 2.
            RelationType.Add(BlockRelationType.ALL_RELATE, "完全关联");
            RelationType.Add(BlockRelationType.CONDITION_RELATE, "条件关联");
        }

        public BlockSettingCtrl()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Captured before InitRelationBloack runs, because setting the relation text raises
            // SelectedIndexChanged, which calls SetControlVisible with these values.
            this.ConstPanelHeight = this.panel1.Height;
            this.ConstHideHeight = this.panel4.Height;
            this.ConstRelationLocation = grpRelation.Location;

            this.cmbRelationType.SelectedIndexChanged += new EventHandler(cmbRelationType_SelectedIndexChanged);

            this.AcceptButton = this.btnSubmit;
            this.CancelButton = this.btnCancle;
            this.Text = string.Format("块设置--{0}", this.CurrentQueryItem.BlockTitle);
            
            //Init ComboBox
            this.InitComboBox();

            //Init Basic Property
            this.InitBasicProperty();

            //Init Alignment Property
            this.InitAlignmentProperty();

            //Init  Condition Block
            InitConditionBlock();

            //Init Relation Block
            this.InitRelationBloack();
        }

        /// <summary>
        /// Treats the combo index as a BlockRelationType value. Both relating types reset the
        /// relation drag and field-item lists to empty, so earlier relation details must be rebuilt
        /// through btnRelation. A full relation also collapses the basic-property and condition
        /// areas.
        /// </summary>
        private void cmbRelationType_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (this.cmbRelationType.SelectedIndex)
            {
                default:
                    break;
                case (int)BlockRelationType.NO_RELATE:
                    {
                        this.SetControlVisible(true);
                        this.cmbRelationBlock.Visible = false;
                        this.btnRelation.Visible = false;
                        break;
                    }
                case ((int)BlockRelationType.ALL_RELATE):
                    {
                        this.CurrentQueryItem.RelationOptions.Drags = new int[] { };
                        this.CurrentQueryItem.RelationOptions.FieldItemIds = new int[] { };
                        this.cmbRelationBlock.Visible = true;
                        this.btnRelation.Visible = true;
                        this.SetControlVisible(false);
                        break;
                    }
                case ((int)BlockRelationType.CONDITION_RELATE):
                    {
                        this.CurrentQueryItem.RelationOptions.Drags = new int[] { };
                        this.CurrentQueryItem.RelationOptions.FieldItemIds = new int[] { };
                        this.cmbRelationBlock.Visible = true;
                        this.btnRelation.Visible = true;
                        this.SetControlVisible(true);
                        break;
                    }
            }
        }

        /// <summary>
        /// Collapsing example with the designer sizes: panel1 is 140 high and panel4 is 86, so
        /// panel1 shrinks to 140 - 86 + 5 = 59. grpRelation then moves to grpCondition's spot at
        /// (5,86).
        /// </summary>
        private void SetControlVisible(bool visible)
        {
            if (visible)
            {
                this.panel4.Visible = true;
                this.panel1.Height = ConstPanelHeight;
                this.grpCondition.Visible = true;
                this.grpRelation.Location = ConstRelationLocation;
            }
            else
            {
                this.panel4.Visible = false;
                this.panel1.Height = ConstPanelHeight - ConstHideHeight + 5;
                this.grpCondition.Visible = false;
                this.grpRelation.Location = this.grpCondition.Location;
            }
        }

        private void InitComboBox()
        {
            //Init Horizon Align
            this.cmbHorzAlign.Items.Clear();
            foreach (var item in HorzItems)
            {
                this.cmbHorzAlign.Items.Add(item.Value);
            }

            //Init Display Type
            this.cmbDisplayType.Items.Clear();
            this.cmbDisplayType.Items.Add("默认");
            foreach (var item in ConditionShowItems)
            {
                this.cmbDisplayType.Items.Add(item.Value);
            }

            //Init Relation Type and Block
            this.cmbRelationType.Items.Clear();
            // Relating needs another block. With a single block, only the no-relation label is
            // offered, and index 0 still maps to NO_RELATE on submit.
            if (this.QueryItems.Count > 1)
            {
                foreach (var item in RelationType)
                {
                    this.cmbRelationType.Items.Add(item.Value);
                }
                this.cmbRelationBlock.Items.Clear();
                for (int i = 0; i < this.QueryItems.Count; i++)
                {
                    // The block being edited is left out, so it can never relate to itself. The
                    // item whose BlockId equals OwnerId becomes the preselected choice.
                    if (i != this.CurrentQueryIndex)
                    {
                        this.cmbRelationBlock.Items.Add(new ListBoxItem(this.QueryItems[i].BlockId.ToString(), this.QueryItems[i].BlockTitle));
                        if (this.CurrentQueryItem.OwnerId == this.QueryItems[i].BlockId)
                        {
                            this.cmbRelationBlock.Text = this.QueryItems[i].BlockTitle;
                        }
                    }
                }
                // If no owner matched, the first other block is chosen. At least one exists here,
                // because Count is greater than 1.
                if (string.IsNullOrEmpty(this.cmbRelationBlock.Text))
                {
                    this.cmbRelationBlock.SelectedIndex = 0;
                }
            }
            else
            {
                this.cmbRelationType.Items.Add("不关联");
                this.cmbRelationBlock.Visible = false;
                this.btnRelation.Visible = false;
            }
        }

        private void InitRelationBloack()
        {
            // Selects by label text; this also raises the relation-type handler, which adjusts
            // visibility and resets the relation lists.
            this.cmbRelationType.Text = RelationType[this.CurrentQueryItem.RelationType];
        }

        private void InitConditionBlock()
        {
            // Values with no label, such as the default show type, fall back to index 0, the
            // leading default entry.
            if (!ConditionShowItems.ContainsKey(this.CurrentQueryItem.ConditionShow))
            {
                this.cmbDisplayType.SelectedIndex = 0;
            }
            else
            {
                this.cmbDisplayType.Text = ConditionShowItems[this.CurrentQueryItem.ConditionShow];
            }
            this.chkAutoWrapLine.Checked = this.CurrentQueryItem.AutoRow;
            this.txtAutoWrapLine.Text = this.CurrentQueryItem.Distance.ToString();
        }

        private void InitAlignmentProperty()
        {
            this.cmbHorzAlign.Text = HorzItems[this.CurrentQueryItem.HorzAlign];
            this.txtHorzIndentation.Text = this.CurrentQueryItem.HorzIndent.ToString();
        }

        private void InitBasicProperty()
        {
            //设置基础属性值
            this.txtTitle.Text = this.CurrentQueryItem.BlockTitle;
            this.txtFormula.Text = this.CurrentQueryItem.BlockCondition;
            this.chkPerPage.Checked = this.CurrentQueryItem.IsShowPage;
            this.txtPerPage.Text = this.CurrentQueryItem.PageRowCount.ToString();
            this.txtRowNum.Text = this.CurrentQueryItem.ViewRowCount.ToString();
            this.chkEmpty.Checked = this.CurrentQueryItem.ShowZero;
            this.chkTotal.Checked = this.CurrentQueryItem.ShowSum;
        }

        /// <summary>
        /// Convert.ToInt32 throws on non-numeric or out-of-range text, for example "abc" in
        /// txtRowNum. The catch then closes with Cancel. Properties already assigned before the
        /// failing line keep their new values on the block.
        /// </summary>
        private void btnSubmit_Click(object sender,EventArgs e)
        {
            try
            {
                //获得基础信息
                this.CurrentQueryItem.BlockTitle = this.txtTitle.Text.Trim();
                this.CurrentQueryItem.BlockCondition = this.txtFormula.Text.Trim();
                this.CurrentQueryItem.IsShowPage = this.chkPerPage.Checked;
                this.CurrentQueryItem.PageRowCount = Convert.ToInt32(this.txtPerPage.Text.Trim());
                this.CurrentQueryItem.ViewRowCount = Convert.ToInt32(this.txtRowNum.Text.Trim());
                this.CurrentQueryItem.ShowZero = this.chkEmpty.Checked;
                this.CurrentQueryItem.ShowSum = this.chkTotal.Checked;

                //获得对齐方式
                this.CurrentQueryItem.HorzAlign = HorzItems.Keys.ElementAt(this.cmbHorzAlign.SelectedIndex);
                this.CurrentQueryItem.HorzIndent = Convert.ToInt32(this.txtHorzIndentation.Text.Trim());

                //获得条件块设置
                if (this.cmbDisplayType.SelectedIndex == 0)
                {
                    this.CurrentQueryItem.ConditionShow = QueryConditionShowType.ConditionShowDefault;
                }
                else
                {
                    this.CurrentQueryItem.ConditionShow = ConditionShowItems.Keys.ElementAt(this.cmbDisplayType.SelectedIndex - 1);
                }
                this.CurrentQueryItem.Distance = Convert.ToInt32(this.txtAutoWrapLine.Text.Trim());
                this.CurrentQueryItem.AutoRow = this.chkAutoWrapLine.Checked;

                this.CurrentQueryItem.RelationType = RelationType.Keys.ElementAt(this.cmbRelationType.SelectedIndex);
                // OwnerId is taken from the chosen block's id, stored in ListBoxItem.Name, only
                // when relating. With no relation, the previous OwnerId is kept.
                if (this.CurrentQueryItem.RelationType != BlockRelationType.NO_RELATE)
                {
                    this.CurrentQueryItem.OwnerId = Convert.ToInt32(((ListBoxItem)this.cmbRelationBlock.SelectedItem).Name);
                }

                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception)
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
            }
        }

        private void btnCancle_Click(object sender,EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void btnRelation_Click(object sender, EventArgs e)
        {
            // Finds the related block by comparing the selected item's Name with each BlockId as a
            // string, and passes a clone of the current block. Cancelling the sub-dialog therefore
            // leaves the list unchanged.
            ListBoxItem item = (ListBoxItem)this.cmbRelationBlock.SelectedItem;
            RelationBlockSet relationBlockSet = new RelationBlockSet();
            relationBlockSet.CurrentBlockItem = this.CurrentQueryItem.Clone();
            for (int i = 0; i < this.QueryItems.Count; i++)
            {
                if (item.Name.Equals(this.QueryItems[i].BlockId.ToString()))
                {
                    relationBlockSet.RelationBlock = this.QueryItems[i];
                    break;
                }
            }
            if (relationBlockSet.RelationBlock == null)
            {
                CommonMsgDlg.MsgDlg("加载关联维度设置窗口失败，请重新尝试。");
                return;
            }
            // Index 1 is a full relation and 2 a condition relation, per the RelationType order.
            // At index 0 IsAllRelation is left at its default.
            if (this.cmbRelationType.SelectedIndex == 1)
            {
                relationBlockSet.IsAllRelation = true;
            }
            else if (this.cmbRelationType.SelectedIndex == 2)
            {
                relationBlockSet.IsAllRelation = false;
            }
            if (relationBlockSet.ShowDialog() == DialogResult.OK)
            {
                // Replaces the list entry through the CurrentQueryItem setter with the clone
                // edited in the sub-dialog.
                this.CurrentQueryItem = relationBlockSet.CurrentBlockItem;
            }
        }

        /// <summary>
        /// 选择条件块的公式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFormula_Click(object sender , EventArgs e)
        {
            FormulaBuilder fb = new FormulaBuilder();
            // Opens the builder with the task id and the current text as the starting condition.
            // Only a true result writes back its first returned string.
            if (fb.getFormulaForm(this.TaskId, CheckExprType.CONDITION, this.txtFormula.Text.Trim()))
            {
                this.txtFormula.Text = fb.GetReturn()[0];
            }
        }
    }
}
