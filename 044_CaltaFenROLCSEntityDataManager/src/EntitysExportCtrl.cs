/*
 * Runs a two-step wizard: the user picks entities, then fields, and the selection is exported to a
 * text or Excel file. The selectGuide step event drives everything, swapping the reused
 * entitySelectGuide and fieldSelect pages into the guide. Before each move, the page's choices are
 * copied into the bound properties. On submit, the form runs the ModelNEntitysExport.Submit action
 * and writes ExportData to the chosen file, unless AlertMessage came back non-empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using CaltaFen.CommonControl;
using CaltaFen.ROL.Client.GuideCommon;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.DataBind;

namespace CaltaFen.ROL.CS.EntityDataManager
{
    /// <summary>
    /// 实体导入导出控件
    /// </summary>
    public partial class EntitysExportCtrl : UIForm
    {
        public EntitysExportCtrl()
        {
            InitializeComponent();
        }

        #region 内嵌的实体分类与实体选择
        /// <summary>
        /// Both pages are created once and re-added on each step, so their selections survive
        /// moving back and forth.
        /// </summary>
        EntitySelectGuide entitySelectGuide = new EntitySelectGuide();
        FieldSelect fieldSelect = new FieldSelect(); 
        #endregion

        #region 绑定属性
        /// <summary>
        /// 表编号
        /// </summary>
        public int EntityViewId;

        public int TableId
        { get; set; }

        public long QueryVersionDate
        { get; set; }

        public List<String> SelectedEntityKeyDatas
        { get; set; }

        public string FileType
        { get; set; }

        public List<Int32> FieldIds
        { get; set; }

        public Byte[] ExportData
        { get; set; }

        public string AlertMessage
        { get; set; }

        public string FileName;

        #endregion

        protected override void OnLoad(EventArgs e)
        {
            // EntityViewId is copied only here, so the caller must set it before the form is
            // shown.
            entitySelectGuide.EntityViewId = EntityViewId;
            entitySelectGuide.TaskId = 0;
            entitySelectGuide.PeriodStr = string.Empty;
            entitySelectGuide.DataArea = string.Empty;

            //兼容快速上报无第一步的情况
            selectGuide.TotalStep = 2;
            // The wizard always starts at step 1 of 2.
            selectGuide.CurStep = 1;
            SetBtnState(selectGuide.CurStep);
            entitySelectGuide.Dock = DockStyle.Fill;
            selectGuide.AddControlToGuide(entitySelectGuide);
        }

        /// <summary>
        /// Step 1 enables only Next and step 2 enables Back and Submit. Any other value changes
        /// nothing except Cancel.
        /// </summary>
        private void SetBtnState(int step)
        {
            //所有页面都可取消            
            selectGuide.BtnCancleEnabled = true;
            switch (step)
            {
                case 1:
                    selectGuide.BtnNextEnabled = true;
                    selectGuide.BtnBackEnabled = false;
                    selectGuide.BtnSubmitEnabled = false;
                    break;
                case 2:
                    selectGuide.BtnBackEnabled = true;
                    selectGuide.BtnNextEnabled = false;
                    selectGuide.BtnSubmitEnabled = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 选择了引导步骤
        /// </summary>
        /// <param name="curIndex">当前操作后的界面循环索引</param>
        /// <param name="oldIndex">操作前的界面循环索引</param>
        /// <param name="isCancle">是否取消操作</param>
        /// <param name="isSubmit">是否提交操作</param>
        private void selectGuide_GuideSelectStep(int curIndex, int oldIndex, bool isCancle, bool isSubmit)
        {
            // Cancelling closes the form without exporting.
            if (isCancle)
            {
                this.Close();
            }
            else
            {
                if (isSubmit)
                {
                    // The field choice is read again here because FieldIds is otherwise refreshed
                    // only when leaving step 2 backwards.
                    SetFieldSelectData();
                    SaveFileDialog dialog = new SaveFileDialog();
                    dialog.Filter = "文本文件(*.txt)|*.txt|Excel文件(*.xls)|*.xls";
                    dialog.FileName = "实体导出";
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        // FilterIndex is 1-based and follows the filter order: 1 gives "txt" and 2
                        // gives "excel". Any other value leaves FileType as it was.
                        switch (dialog.FilterIndex)
                        {
                            case 1:
                                FileType = "txt";
                                break;
                            case 2:
                                FileType = "excel";
                                break;
                        }

                        // Cleared before the action so a message left from an earlier run cannot
                        // be taken as this run's failure.
                        AlertMessage = string.Empty;
                        Action("ModelNEntitysExport.Submit");

                        if (string.IsNullOrEmpty(AlertMessage))
                        {
                            File.WriteAllBytes(dialog.FileName, ExportData);
                            CommonMsgDlg.MsgDlg("导出成功！");
                        }
                        else
                        {
                            CommonMsgDlg.WarnDlg(AlertMessage);
                            AlertMessage = string.Empty;
                        }
                    }
                    // The form closes after submit whether the user saved, cancelled the dialog,
                    // or got a warning.
                    this.Close();
                    return;
                }

                // Buttons follow the new index first; step 2 with no entities resets them again
                // below.
                SetBtnState(curIndex);

                switch (curIndex)
                {
                    case 1:
                        {
                            // Returning from step 2 saves the field choice before the entity page
                            // is shown again.
                            if (oldIndex == 2)
                            {
                                SetFieldSelectData();
                            }
                            SetBtnState(curIndex);
                            entitySelectGuide.Dock = DockStyle.Fill;
                            selectGuide.AddControlToGuide(entitySelectGuide);
                            break;
                        }
                    case 2:
                        {
                            // With nothing selected, the guide is moved back: curIndex 2 sets
                            // CurStep to 1, the step-1 buttons are restored and an error is shown.
                            if (entitySelectGuide.entitySelect.CurrentSelectCount == 0)
                            {
                                selectGuide.CurStep -= 1;
                                SetBtnState(selectGuide.CurStep);
                                CommonMsgDlg.ErrorDlg("错误", "请选择实体。");
                            }
                            else
                            {
                                // Entity keys are captured only when advancing from step 1, not on
                                // other transitions into step 2.
                                if (oldIndex == 1)
                                {
                                    SetEntitySelectData();
                                }
                                fieldSelect.Dock = DockStyle.Fill;
                                // The field page gets the current TableId before it is shown in
                                // the guide.
                                fieldSelect.TableId = TableId;
                                selectGuide.AddControlToGuide(fieldSelect);
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// 更改内容后 设置窗口显示内容
        /// </summary>
        private void SetEntitySelectData()
        {
            SelectedEntityKeyDatas = entitySelectGuide.entitySelect.SelectedEntityKeyDatasMember;
        }

        /// <summary>
        /// 设置字段选择数据
        /// </summary>
        private void SetFieldSelectData()
        {
            FieldIds = fieldSelect.FieldIds;
        }

        /// <summary>
        /// 清除所有使用的资源
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components owns the provider source created in InitializeComponent, so disposing it
            // also disposes the bindings container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
