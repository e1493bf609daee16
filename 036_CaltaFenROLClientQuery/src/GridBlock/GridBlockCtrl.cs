/*
 * Hosts an ActiveX grid view filled from XML, framed by four stacked title areas (top, up, down,
 * bottom), a condition-tree strip docked at the top and a paging bar docked at the bottom.
 * AddTitle puts each title into the first row in the matching panel list whose left, middle or
 * right slot is free, and adds a new PanelCtrl row when none is free, growing the title panel as
 * it goes. DeleteTitle empties all four lists and panels at once. AddGridData loads the grid and
 * then calls SetPageSelect, which shows the paging bar. The grid event callbacks and the paging
 * forwarder are attached only in the Load handler, and grid mouse-up selects this block in its
 * parent DragContainer using the id from SetBlockID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AxJQGridViewControl;
using JQGridViewControl;
using IJQGridViewEvents_OnSetCellDataEventHandler = AxJQGridViewControl.IJQGridViewEvents_OnSetCellDataEventHandler;
using IJQGridViewEvents_AfterSelectCellEventHandler = AxJQGridViewControl.IJQGridViewEvents_AfterSelectCellEventHandler;
using IJQGridViewEvents_OnGetCellDataEventHandler = AxJQGridViewControl.IJQGridViewEvents_OnGetCellDataEventHandler;
using IJQGridViewEvents_OnConvertShowTextEventHandler = AxJQGridViewControl.IJQGridViewEvents_OnConvertShowTextEventHandler;
using IJQGridViewEvents_OnMouseUpEventHandler = AxJQGridViewControl.IJQGridViewEvents_OnMouseUpEventHandler;
using FontStyle = System.Drawing.FontStyle;
using CaltaFen.CommonControl;
using CaltaFen.CommonControl.Control.DragPanel;
using CaltaFen.ROL.CS.EntityDataManager;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.Common;

namespace CaltaFen.ROL.Client.Query.GridBlock
{
    public partial class GridBlockCtrl : UserControl
    {
        int ConditionLeft = 5;
        int ConditionTop = 8;
        ///<summary>生成列表控件</summary>
        private AxJQGridView _gridView;
        ///<summary>列表</summary>
        public AxJQGridView GridView
        {
            // The same ActiveX instance the designer docks inside Gridpanel; callers configure it
            // directly, and AddGridData overwrites its content and several of its options.
            get { return _gridView; }
        }
        //用于显示条件列表框控件
        private List<ComboBox> _comboBox;
        ///<summary>输出单元格数据回调函数</summary>
        public IJQGridViewEvents_OnSetCellDataEventHandler OnSetCellData { get; set; }
        ///<summary>获取单元格数据后回调函数</summary>
        public IJQGridViewEvents_AfterSelectCellEventHandler AfterSelectCell { get; set; }
        ///<summary>获取单元格数据回调函数</summary>
        public IJQGridViewEvents_OnGetCellDataEventHandler OnGetCellData { get; set; }
        ///<summary>单元格文本转换回调函数</summary>
        public IJQGridViewEvents_OnConvertShowTextEventHandler OnConvertShowText { get; set; }

        /// <summary>
        /// Height in pixels used two ways in AddTitle: a label taller than this makes its row 10
        /// pixels taller than the label, and each new row with a label no taller than this grows
        /// its title panel by exactly this amount.
        /// </summary>
        private const int PanelHeight = 26;
        private const int ComboxHeight = 121;

        /// <summary>
        /// 增加标题
        /// </summary>
        /// <param name="titleDefine"></param>
        /// <param name="title"></param>
        public void AddTitle(QueryTitleDefine titleDefine, string title)
        {
            // True means no existing row has the requested slot free, so a new PanelCtrl row must
            // be created; the loops below set it to false as soon as they fill a free slot.
            bool isoprationSuccessful = true;
            // Every case runs the same two steps for one of the four panel lists and one of the
            // three label slots: fill the first row with a free slot, otherwise create a new row.
            // Any Align value not listed leaves the control unchanged.
            switch (titleDefine.Align)
            {
                // Top area, left slot: uses topPanelList and TopTitlePanel.
                case QueryTitleAlign.TopLeft:
                    //为空就在里面增加，不为空就创建新Panel
                    foreach (PanelCtrl ctrl in topPanelList)
                    {
                        // Rows are checked in the order they were added, so a second TopLeft title
                        // goes into the first row's left slot only if it is still empty, otherwise
                        // into the next row with an empty left slot.
                        if (!ctrl.LeftHasText)
                        {
                            Font font = GetFont(titleDefine);
                            ctrl.LeftLbl.Font = font;
                            ctrl.LeftLblText = title;
                            Color fontColor = GetColor(titleDefine.FontColor);
                            ctrl.LeftLbl.ForeColor = fontColor;
                            // Only a label taller than PanelHeight resizes an existing row. For
                            // example, a 30-pixel label gives a 40-pixel row, the title panel is
                            // set (not increased) to 40, and the label sits at (40 - 30) / 2 = 5.
                            if (ctrl.LeftLbl.Height > PanelHeight)
                            {
                                // Setting the row height here can change the label's own height
                                // only if the label resizes with its parent; the Top formula below
                                // reads both heights after this assignment.
                                ctrl.Height = ctrl.LeftLbl.Height+10;
                                TopTitlePanel.Height = ctrl.Height;
                                ctrl.LeftLbl.Top = (ctrl.Height - ctrl.LeftLbl.Height) / 2;
                            }
                            // Clearing the flag before break stops the new-row branch below from
                            // also running for this title.
                            isoprationSuccessful = false;
                            break;
                        }
                    }
                    // No free left slot in any existing row, including the case where topPanelList
                    // is still empty.
                    if (isoprationSuccessful)
                    {
                        TopTitlePanel.Visible = true;
                        // Existing PanelCtrl rows are collected so the panel can be cleared and
                        // they can be re-added after the new row; any other kind of child in
                        // TopTitlePanel is dropped by the Clear below.
                        List<Control> list = new List<Control>();
                        foreach (Control ctrl in TopTitlePanel.Controls)
                        {
                            if (ctrl is PanelCtrl)
                            {
                                list.Add(ctrl);
                            }
                        }
                        // Clearing and re-adding puts the new row first in the Controls
                        // collection; WinForms docks children from the last index to the first, so
                        // this ordering decides where the new row lands among the docked rows.
                        TopTitlePanel.Controls.Clear();
                        PanelCtrl panel = new PanelCtrl();
                        // Clicks on a title row select the enclosing GridBlockCtrl, the same as
                        // clicks on the paging control.
                        panel.Click += OnCellClick; 
                        TopTitlePanel.Controls.Add(panel);
                        // The row is docked only after it has been added to its parent, so it
                        // takes the parent's width before RightLbl positions are computed in the
                        // right-aligned cases.
                        panel.Dock = DockStyle.Top;
                        Font font = GetFont(titleDefine);
                        panel.LeftLbl.Font = font;
                        panel.LeftLblText = title;
                        Color fontColor = GetColor(titleDefine.FontColor);
                        panel.LeftLbl.ForeColor = fontColor;
                        // A tall label makes the whole title panel as tall as this one row,
                        // replacing any height built up from earlier rows; a normal label adds
                        // PanelHeight to the panel's current height.
                        if (panel.LeftLbl.Height > PanelHeight)
                        {
                            panel.Height = panel.LeftLbl.Height+10;
                            TopTitlePanel.Height = panel.Height;
                            panel.LeftLbl.Top = (panel.Height - panel.LeftLbl.Height) / 2;
                        }
                        else
                        {
                            // Starting from the designer height of 0, one normal-height row gives
                            // TopTitlePanel a height of 26, two rows give 52.
                            TopTitlePanel.Height += PanelHeight;
                            panel.LeftLbl.Top = (panel.Height - panel.LeftLbl.Height) / 2;
                        }
                        // Recording the row in topPanelList is what lets later TopLeft, TopMid and
                        // TopRight titles find its free slots.
                        topPanelList.Add(panel);
                        // Earlier rows are re-attached in their original order and given the same
                        // Top docking as the new row.
                        foreach (Control ctrl in list)
                        {
                            TopTitlePanel.Controls.Add(ctrl);
                            ctrl.Dock = DockStyle.Top;
                        }
                    }
                    break;
                // Top area, middle slot: same two steps as TopLeft, but checks MidHasText and
                // fills MidLbl.
                case QueryTitleAlign.TopMid:
                    //为空就在里面增加，不为空就创建新Panel
                    foreach (PanelCtrl ctrl in topPanelList)
                    {
                        if (!ctrl.MidHasText)
                        {
                            Font font = GetFont(titleDefine);
                            ctrl.MidLbl.Font = font;
                            ctrl.MidLblText = title;
                            Color fontColor = GetColor(titleDefine.FontColor);
                            ctrl.MidLbl.ForeColor = fontColor;
                            // Same resize rule as the left slot: only a label taller than 26
                            // pixels changes the row and TopTitlePanel heights.
                            if (ctrl.MidLbl.Height > PanelHeight)
                            {
                                ctrl.Height = ctrl.MidLbl.Height+10;
                                TopTitlePanel.Height = ctrl.Height;
                                ctrl.MidLbl.Top = (ctrl.Height - ctrl.MidLbl.Height) / 2;
                            }
                            isoprationSuccessful = false;
                            break;
                        }
                    }
                    // No row in topPanelList has a free middle slot, so a new row is built with
                    // only its middle label filled.
                    if (isoprationSuccessful)
                    {
                        TopTitlePanel.Visible = true;
                        List<Control> list = new List<Control>();
                        foreach (Control ctrl in TopTitlePanel.Controls)
                        {
                            if (ctrl is PanelCtrl)
                            {
                                list.Add(ctrl);
                            }
                        }
                        TopTitlePanel.Controls.Clear();
                        PanelCtrl panel = new PanelCtrl();
                        panel.Click += OnCellClick; 
                        TopTitlePanel.Controls.Add(panel);
                        panel.Dock = DockStyle.Top;
                        Font font = GetFont(titleDefine);
                        panel.MidLbl.Font = font;
                        panel.MidLblText = title;
                        Color fontColor = GetColor(titleDefine.FontColor);
                        panel.MidLbl.ForeColor = fontColor;
                        if (panel.MidLbl.Height > PanelHeight)
                        {
                            panel.Height = panel.MidLbl.Height+10;
                            TopTitlePanel.Height = panel.Height;
                            panel.MidLbl.Top = (panel.Height - panel.MidLbl.Height) / 2;
                        }
                        else
                        {
                            TopTitlePanel.Height += PanelHeight;
                            panel.MidLbl.Top = (panel.Height - panel.MidLbl.Height) / 2;
                        }
                        topPanelList.Add(panel);
                        foreach (Control ctrl in list)
                        {
                            TopTitlePanel.Controls.Add(ctrl);
                            ctrl.Dock = DockStyle.Top;
                        }
                    }
                    break;
                // Top area, right slot: same two steps, plus the right label is pushed against the
                // row's right edge after its text and font are set.
                case QueryTitleAlign.TopRight:
                    //为空就在里面增加，不为空就创建新Panel
                    foreach (PanelCtrl ctrl in topPanelList)
                    {
                        if (!ctrl.RightHasText)
                        {
                            Font font = GetFont(titleDefine);
                            ctrl.RightLbl.Font = font;
                            ctrl.RigthLblText = title;
                            Color fontColor = GetColor(titleDefine.FontColor);
                            ctrl.RightLbl.ForeColor = fontColor;
                            // Left = row width minus label width aligns the label's right edge
                            // with the row's right edge; for a 399-pixel row and a 60-pixel label,
                            // Left becomes 339. It must follow the font and text assignments,
                            // which can change the label's width.
                            ctrl.RightLbl.Left = ctrl.Width - ctrl.RightLbl.Width;
                            if (ctrl.RightLbl.Height > PanelHeight)
                            {
                                ctrl.Height = ctrl.RightLbl.Height+10;
                                TopTitlePanel.Height = ctrl.Height;
                                ctrl.RightLbl.Top = (ctrl.Height - ctrl.RightLbl.Height) / 2;
                            }
                            isoprationSuccessful = false;
                            break;
                        }
                    }
                    if (isoprationSuccessful)
                    {
                        TopTitlePanel.Visible = true;
                        List<Control> list = new List<Control>();
                        foreach (Control ctrl in TopTitlePanel.Controls)
                        {
                            if (ctrl is PanelCtrl)
                            {
                                list.Add(ctrl);
                            }
                        }
                        TopTitlePanel.Controls.Clear();
                        PanelCtrl panel = new PanelCtrl();
                        panel.Click += OnCellClick; 
                        TopTitlePanel.Controls.Add(panel);
                        panel.Dock = DockStyle.Top;
                        Font font = GetFont(titleDefine);
                        panel.RightLbl.Font = font;
                        panel.RigthLblText = title;
                        Color fontColor = GetColor(titleDefine.FontColor);
                        panel.RightLbl.ForeColor = fontColor;
                        // Only this branch refreshes the label before reading its width for right
                        // alignment.
                        panel.RightLbl.Refresh();
                        panel.RightLbl.Left = panel.Width - panel.RightLbl.Width;
                        if (panel.RightLbl.Height > PanelHeight)
                        {
                            panel.Height = panel.RightLbl.Height+10;
                            TopTitlePanel.Height = panel.Height;
                            panel.RightLbl.Top = (panel.Height - panel.RightLbl.Height) / 2;
                        }
                        else
                        {
                            // Only in this branch is a new row with a normal-height label resized,
                            // to 5 pixels taller than its label, before the title panel grows by
                            // PanelHeight.
                            panel.Height = panel.RightLbl.Height+5;
                            TopTitlePanel.Height += PanelHeight;
                            panel.RightLbl.Top = (panel.Height - panel.RightLbl.Height) / 2;
                        }
                        topPanelList.Add(panel);
                        foreach (Control ctrl in list)
                        {
                            TopTitlePanel.Controls.Add(ctrl);
                            ctrl.Dock = DockStyle.Top;
                        }
                    }
                    break;
                // Up area, left slot: the same steps as TopLeft, applied to upPanelList and
                // UpTitlePanel.
                case QueryTitleAlign.UpLeft:
                    //为空就在里面增加，不为空就创建新Panel
                    foreach (PanelCtrl ctrl in upPanelList)
                    {
                        if (!ctrl.LeftHasText)
                        {
                            Font font = GetFont(titleDefine);
                            ctrl.LeftLbl.Font = font;
                            ctrl.LeftLblText = title;
                            Color fontColor = GetColor(titleDefine.FontColor);
                            ctrl.LeftLbl.ForeColor = fontColor;
                            // A tall label sets UpTitlePanel's height to this row's height rather
                            // than adding to it.
                            if (ctrl.LeftLbl.Height > PanelHeight)
                            {
                                ctrl.Height = ctrl.LeftLbl.Height+10;
                                UpTitlePanel.Height = ctrl.Height;
                                ctrl.LeftLbl.Top = (ctrl.Height - ctrl.LeftLbl.Height) / 2;
                            }
                            isoprationSuccessful = false;
                            break;
                        }
                    }
                    // No free left slot in upPanelList: the Up panel is made visible and a new row
                    // is created.
                    if (isoprationSuccessful)
                    {
                        UpTitlePanel.Visible = true;
                        List<Control> list = new List<Control>();
                        foreach (Control ctrl in UpTitlePanel.Controls)
                        {
                            if (ctrl is PanelCtrl)
                            {
                                list.Add(ctrl);
                            }
                        }
                        UpTitlePanel.Controls.Clear();
                        PanelCtrl panel = new PanelCtrl();
                        panel.Click += OnCellClick; 
                        UpTitlePanel.Controls.Add(panel);
                        panel.Dock = DockStyle.Top;
                        Font font = GetFont(titleDefine);
                        panel.LeftLbl.Font = font;
                        panel.LeftLblText = title;
                        Color fontColor = GetColor(titleDefine.FontColor);
                        panel.LeftLbl.ForeColor = fontColor;
                        if (panel.LeftLbl.Height > PanelHeight)
                        {
                            panel.Height = panel.LeftLbl.Height+10;
                            UpTitlePanel.Height = panel.Height;
                            panel.LeftLbl.Top = (panel.Height - panel.LeftLbl.Height) / 2;
                        }
                        else
                        {
                            UpTitlePanel.Height += PanelHeight;
                            panel.LeftLbl.Top = (panel.Height - panel.LeftLbl.Height) / 2;
                        }
                        upPanelList.Add(panel);
                        foreach (Control ctrl in list)
                        {
                            UpTitlePanel.Controls.Add(ctrl);
                            ctrl.Dock = DockStyle.Top;
                        }
                    }
                    break;
                // Up area, middle slot: uses upPanelList and UpTitlePanel with the middle label.
                case QueryTitleAlign.UpMid:
                    //为空就在里面增加，不为空就创建新Panel
                    foreach (PanelCtrl ctrl in upPanelList)
                    {
                        if (!ctrl.MidHasText)
                        {
                            Font font = GetFont(titleDefine);
                            ctrl.MidLbl.Font = font;
                            ctrl.MidLblText = title;
                            Color fontColor = GetColor(titleDefine.FontColor);
                            ctrl.MidLbl.ForeColor = fontColor;
                            if (ctrl.MidLbl.Height > PanelHeight)
                            {
                                ctrl.Height = ctrl.MidLbl.Height+10;
                                UpTitlePanel.Height = ctrl.Height;
                                ctrl.MidLbl.Top = (ctrl.Height - ctrl.MidLbl.Height) / 2;
                            }
                            isoprationSuccessful = false;
                            break;
                        }
                    }
                    // No free middle slot in upPanelList: a new row is created with only its
                    // middle label filled.
                    if (isoprationSuccessful)
                    {
                        UpTitlePanel.Visible = true;
                        List<Control> list = new List<Control>();
                        foreach (Control ctrl in UpTitlePanel.Controls)
                        {
                            if (ctrl is PanelCtrl)
                            {
                                list.Add(ctrl);
                            }
                        }
                        UpTitlePanel.Controls.Clear();
                        PanelCtrl panel = new PanelCtrl();
                        panel.Click += OnCellClick; 
                        UpTitlePanel.Controls.Add(panel);
                        panel.Dock = DockStyle.Top;
                        Font font = GetFont(titleDefine);
                        panel.MidLbl.Font = font;
                        panel.MidLblText = title;
                        Color fontColor = GetColor(titleDefine.FontColor);
                        panel.MidLbl.ForeColor = fontColor;
                        if (panel.MidLbl.Height > PanelHeight)
                        {
                            panel.Height = panel.MidLbl.Height+10;
                            UpTitlePanel.Height = panel.Height;
                            panel.MidLbl.Top = (panel.Height - panel.MidLbl.Height) / 2;
                        }
                        else
                        {
                            UpTitlePanel.Height += PanelHeight;
                            panel.MidLbl.Top = (panel.Height - panel.MidLbl.Height) / 2;
                        }
                        upPanelList.Add(panel);
                        foreach (Control ctrl in list)
                        {
                            UpTitlePanel.Controls.Add(ctrl);
                            ctrl.Dock = DockStyle.Top;
                        }
                    }
                    break;
                // Up area, right slot: the right label is aligned to the row's right edge, using
                // the row width at that moment.
                case QueryTitleAlign.UpRight:
                    //为空就在里面增加，不为空就创建新Panel
                    foreach (PanelCtrl ctrl in upPanelList)
                    {
                        if (!ctrl.RightHasText)
                        {
                            Font font = GetFont(titleDefine);
                            ctrl.RightLbl.Font = font;
                            ctrl.RigthLblText = title;
                            Color fontColor = GetColor(titleDefine.FontColor);
                            ctrl.RightLbl.ForeColor = fontColor;
                            ctrl.RightLbl.Left = ctrl.Width - ctrl.RightLbl.Width;
                            if (ctrl.RightLbl.Height > PanelHeight)
                            {
                                ctrl.Height = ctrl.RightLbl.Height+10;
                                UpTitlePanel.Height = ctrl.Height;
                                ctrl.RightLbl.Top = (ctrl.Height - ctrl.RightLbl.Height) / 2;
                            }
                            isoprationSuccessful = false;
                            break;
                        }
                    }
                    // No free right slot in upPanelList: a new row is created and its right label
                    // is aligned after the row is docked.
                    if (isoprationSuccessful)
                    {
                        UpTitlePanel.Visible = true;
                        List<Control> list = new List<Control>();
                        foreach (Control ctrl in UpTitlePanel.Controls)
                        {
                            if (ctrl is PanelCtrl)
                            {
                                list.Add(ctrl);
                            }
                        }
                        UpTitlePanel.Controls.Clear();
                        PanelCtrl panel = new PanelCtrl();
                        panel.Click += OnCellClick; 
                        UpTitlePanel.Controls.Add(panel);
                        panel.Dock = DockStyle.Top;
                        Font font = GetFont(titleDefine);
                        panel.RightLbl.Font = font;
                        panel.RigthLblText = title;
                        Color fontColor = GetColor(titleDefine.FontColor);
                        panel.RightLbl.ForeColor = fontColor;
                        panel.RightLbl.Left = panel.Width - panel.RightLbl.Width;
                        if (panel.RightLbl.Height > PanelHeight)
                        {
                            panel.Height = panel.RightLbl.Height+10;
                            UpTitlePanel.Height = panel.Height;
                            panel.RightLbl.Top = (panel.Height - panel.RightLbl.Height) / 2;
                        }
                        else
                        {
                            UpTitlePanel.Height += PanelHeight;
                            panel.RightLbl.Top = (panel.Height - panel.RightLbl.Height) / 2;
                        }
                        upPanelList.Add(panel);
                        foreach (Control ctrl in list)
                        {
                            UpTitlePanel.Controls.Add(ctrl);
                            ctrl.Dock = DockStyle.Top;
                        }
                    }
                    break;
                // Down area, left slot: uses downPanelList and DownTitlepanel, which is docked at
                // the bottom of the control above the paging bar.
                case QueryTitleAlign.DownLeft:
                    //为空就在里面增加，不为空就创建新Panel
                    foreach (PanelCtrl ctrl in downPanelList)
                    {
                        if (!ctrl.LeftHasText)
                        {
                            Font font = GetFont(titleDefine);
                            ctrl.LeftLbl.Font = font;
                            ctrl.LeftLblText = title;
                            Color fontColor = GetColor(titleDefine.FontColor);
                            ctrl.LeftLbl.ForeColor = fontColor;
                            if (ctrl.LeftLbl.Height > PanelHeight)
                            {
                                ctrl.Height = ctrl.LeftLbl.Height + 10;
                                DownTitlepanel.Height = ctrl.Height;
                                ctrl.LeftLbl.Top = (ctrl.Height - ctrl.LeftLbl.Height) / 2;
                            }
                            isoprationSuccessful = false;
                            break;
                        }
                    }
                    // No free left slot in downPanelList: a new row is created. Here the new row
                    // is docked Top while the re-added earlier rows are docked Bottom.
                    if (isoprationSuccessful)
                    {
                        DownTitlepanel.Visible = true;
                        List<Control> list = new List<Control>();
                        foreach (Control ctrl in DownTitlepanel.Controls)
                        {
                            if (ctrl is PanelCtrl)
                            {
                                list.Add(ctrl);
                            }
                        }
                        DownTitlepanel.Controls.Clear();
                        PanelCtrl panel = new PanelCtrl();
                        panel.Click += OnCellClick; 
                        DownTitlepanel.Controls.Add(panel);
                        panel.Dock = DockStyle.Top;
                        Font font = GetFont(titleDefine);
                        panel.LeftLbl.Font = font;
                        panel.LeftLblText = title;
                        Color fontColor = GetColor(titleDefine.FontColor);
                        panel.LeftLbl.ForeColor = fontColor;
                        if (panel.LeftLbl.Height > PanelHeight)
                        {
                            panel.Height = panel.LeftLbl.Height+10;
                            DownTitlepanel.Height = panel.Height;
                            panel.LeftLbl.Top = (panel.Height - panel.LeftLbl.Height) / 2;
                        }
                        else
                        {
                            DownTitlepanel.Height += PanelHeight;
                            panel.LeftLbl.Top = (panel.Height - panel.LeftLbl.Height) / 2;
                        }
                        downPanelList.Add(panel);
                        foreach (Control ctrl in list)
                        {
                            DownTitlepanel.Controls.Add(ctrl);
                            // Earlier rows in the down and bottom areas are re-docked to the
                            // bottom edge of their title panel.
                            ctrl.Dock = DockStyle.Bottom;
                        }
                    }
                    break;
                // Down area, middle slot: uses downPanelList and DownTitlepanel.
                case QueryTitleAlign.DownMid:
                    //为空就在里面增加，不为空就创建新Panel
                    foreach (PanelCtrl ctrl in downPanelList)
                    {
                        if (!ctrl.MidHasText)
                        {
                            Font font = GetFont(titleDefine);
                            ctrl.MidLbl.Font = font;
                            ctrl.MidLblText = title;
                            Color fontColor = GetColor(titleDefine.FontColor);
                            ctrl.MidLbl.ForeColor = fontColor;
                            if (ctrl.MidLbl.Height > PanelHeight)
                            {
                                ctrl.Height = ctrl.MidLbl.Height+10;
                                DownTitlepanel.Height = ctrl.Height;
                                ctrl.MidLbl.Top = (ctrl.Height - ctrl.MidLbl.Height) / 2;
                            }
                            isoprationSuccessful = false;
                            break;
                        }
                    }
                    // No free middle slot in downPanelList: a new row is created.
                    if (isoprationSuccessful)
                    {
                        DownTitlepanel.Visible = true;
                        List<Control> list = new List<Control>();
                        foreach (Control ctrl in DownTitlepanel.Controls)
                        {
                            if (ctrl is PanelCtrl)
                            {
                                list.Add(ctrl);
                            }
                        }
                        DownTitlepanel.Controls.Clear();
                        PanelCtrl panel = new PanelCtrl();
                        panel.Click += OnCellClick; 
                        DownTitlepanel.Controls.Add(panel);
                        panel.Dock = DockStyle.Top;
                        Font font = GetFont(titleDefine);
                        panel.MidLbl.Font = font;
                        panel.MidLblText = title;
                        Color fontColor = GetColor(titleDefine.FontColor);
                        panel.MidLbl.ForeColor = fontColor;
                        if (panel.MidLbl.Height > PanelHeight)
                        {
                            panel.Height = panel.MidLbl.Height+10;
                            DownTitlepanel.Height = panel.Height;
                            panel.MidLbl.Top = (panel.Height - panel.MidLbl.Height) / 2;
                        }
                        else
                        {
                            DownTitlepanel.Height += PanelHeight;
                            panel.MidLbl.Top = (panel.Height - panel.MidLbl.Height) / 2;
                        }
                        downPanelList.Add(panel);
                        foreach (Control ctrl in list)
                        {
                            DownTitlepanel.Controls.Add(ctrl);
                            ctrl.Dock = DockStyle.Bottom;
                        }
                    }
                    break;
                // Down area, right slot: the right label is aligned to the row's right edge.
                case QueryTitleAlign.DownRight:
                    //为空就在里面增加，不为空就创建新Panel
                    foreach (PanelCtrl ctrl in downPanelList)
                    {
                        if (!ctrl.RightHasText)
                        {
                            Font font = GetFont(titleDefine);
                            ctrl.RightLbl.Font = font;
                            ctrl.RigthLblText = title;
                            Color fontColor = GetColor(titleDefine.FontColor);
                            ctrl.RightLbl.ForeColor = fontColor;
                            ctrl.RightLbl.Left = ctrl.Width - ctrl.RightLbl.Width;
                            if (ctrl.RightLbl.Height > PanelHeight)
                            {
                                ctrl.Height = ctrl.RightLbl.Height+10;
                                DownTitlepanel.Height = ctrl.Height;
                                ctrl.RightLbl.Top = (ctrl.Height - ctrl.RightLbl.Height) / 2;
                            }
                            isoprationSuccessful = false;
                            break;
                        }
                    }
                    // No free right slot in downPanelList: a new row is created and its right
                    // label is aligned.
                    if (isoprationSuccessful)
                    {
                        DownTitlepanel.Visible = true;
                        List<Control> list = new List<Control>();
                        foreach (Control ctrl in DownTitlepanel.Controls)
                        {
                            if (ctrl is PanelCtrl)
                            {
                                list.Add(ctrl);
                            }
                        }
                        DownTitlepanel.Controls.Clear();
                        PanelCtrl panel = new PanelCtrl();
                        panel.Click += OnCellClick; 
                        DownTitlepanel.Controls.Add(panel);
                        panel.Dock = DockStyle.Top;
                        Font font = GetFont(titleDefine);
                        panel.RightLbl.Font = font;
                        panel.RigthLblText = title;
                        Color fontColor = GetColor(titleDefine.FontColor);
                        panel.RightLbl.ForeColor = fontColor;
                        panel.RightLbl.Left =  panel.Width - panel.RightLbl.Width;
                        if (panel.RightLbl.Height > PanelHeight)
                        {
                            panel.Height = panel.RightLbl.Height+10;
                            DownTitlepanel.Height = panel.Height;
                            panel.RightLbl.Top = (panel.Height - panel.RightLbl.Height) / 2;
                        }
                        else
                        {
                            DownTitlepanel.Height += PanelHeight;
                            panel.RightLbl.Top = (panel.Height - panel.RightLbl.Height) / 2;
                        }
                        downPanelList.Add(panel);
                        foreach (Control ctrl in list)
                        {
                            DownTitlepanel.Controls.Add(ctrl);
                            ctrl.Dock = DockStyle.Bottom;
                        }
                    }
                    break;
                // Bottom area, left slot: uses bottonPanelList and BottomTitlepanel, the lowest
                // title area.
                case QueryTitleAlign.BottomLeft:
                    //为空就在里面增加，不为空就创建新Panel
                    foreach (PanelCtrl ctrl in bottonPanelList)
                    {
                        if (!ctrl.LeftHasText)
                        {
                            Font font = GetFont(titleDefine);
                            ctrl.LeftLbl.Font = font;
                            ctrl.LeftLblText = title;
                            Color fontColor = GetColor(titleDefine.FontColor);
                            ctrl.LeftLbl.ForeColor = fontColor;
                            if (ctrl.LeftLbl.Height > PanelHeight)
                            {
                                ctrl.Height = ctrl.LeftLbl.Height+10;
                                BottomTitlepanel.Height = ctrl.Height;
                                ctrl.LeftLbl.Top = (ctrl.Height - ctrl.LeftLbl.Height) / 2;
                            }
                            isoprationSuccessful = false;
                            break;
                        }
                    }
                    if (isoprationSuccessful)
                    {
                        BottomTitlepanel.Visible = true;
                        List<Control> list = new List<Control>();
                        foreach (Control ctrl in BottomTitlepanel.Controls)
                        {
                            if (ctrl is PanelCtrl)
                            {
                                list.Add(ctrl);
                            }
                        }
                        BottomTitlepanel.Controls.Clear();
                        PanelCtrl panel = new PanelCtrl();
                        panel.Click += OnCellClick; 
                        BottomTitlepanel.Controls.Add(panel);
                        // Unlike the other areas, a new bottom row is itself docked Bottom, the
                        // same as the earlier rows re-added after it.
                        panel.Dock = DockStyle.Bottom;
                        Font font = GetFont(titleDefine);
                        panel.LeftLbl.Font = font;
                        panel.LeftLblText = title;
                        Color fontColor = GetColor(titleDefine.FontColor);
                        panel.LeftLbl.ForeColor = fontColor;
                        if (panel.LeftLbl.Height > PanelHeight)
                        {
                            panel.Height = panel.LeftLbl.Height+10;
                            BottomTitlepanel.Height = panel.Height;
                            panel.LeftLbl.Top = (panel.Height - panel.LeftLbl.Height) / 2;
                        }
                        else
                        {
                            BottomTitlepanel.Height += PanelHeight;
                            panel.LeftLbl.Top = (panel.Height - panel.LeftLbl.Height) / 2;
                        }
                        bottonPanelList.Add(panel);
                        foreach (Control ctrl in list)
                        {
                            BottomTitlepanel.Controls.Add(ctrl);
                            ctrl.Dock = DockStyle.Bottom;
                        }
                    }
                    break;
                // Bottom area, middle slot: uses bottonPanelList and BottomTitlepanel.
                case QueryTitleAlign.BottomMid:
                    //为空就在里面增加，不为空就创建新Panel
                    foreach (PanelCtrl ctrl in bottonPanelList)
                    {
                        if (!ctrl.MidHasText)
                        {
                            Font font = GetFont(titleDefine);
                            ctrl.MidLbl.Font = font;
                            ctrl.MidLblText = title;
                            Color fontColor = GetColor(titleDefine.FontColor);
                            ctrl.MidLbl.ForeColor = fontColor;
                            if (ctrl.MidLbl.Height > PanelHeight)
                            {
                                ctrl.Height = ctrl.MidLbl.Height+10;
                                BottomTitlepanel.Height = ctrl.Height;
                                ctrl.MidLbl.Top = (ctrl.Height - ctrl.MidLbl.Height) / 2;
                            }
                            isoprationSuccessful = false;
                            break;
                        }
                    }
                    // No free middle slot in bottonPanelList: a new row is created and docked to
                    // the bottom.
                    if (isoprationSuccessful)
                    {
                        BottomTitlepanel.Visible = true;
                        List<Control> list = new List<Control>();
                        foreach (Control ctrl in BottomTitlepanel.Controls)
                        {
                            if (ctrl is PanelCtrl)
                            {
                                list.Add(ctrl);
                            }
                        }
                        BottomTitlepanel.Controls.Clear();
                        PanelCtrl panel = new PanelCtrl();
                        panel.Click += OnCellClick; 
                        BottomTitlepanel.Controls.Add(panel);
                        panel.Dock = DockStyle.Bottom;
                        Font font = GetFont(titleDefine);
                        panel.MidLbl.Font = font;
                        panel.MidLblText = title;
                        Color fontColor = GetColor(titleDefine.FontColor);
                        panel.MidLbl.ForeColor = fontColor;
                        if (panel.MidLbl.Height > PanelHeight)
                        {
                            panel.Height = panel.MidLbl.Height+10;
                            BottomTitlepanel.Height = panel.Height;
                            panel.MidLbl.Top = (panel.Height - panel.MidLbl.Height) / 2;
                        }
                        else
                        {
                            BottomTitlepanel.Height += PanelHeight;
                            panel.MidLbl.Top = (panel.Height - panel.MidLbl.Height) / 2;
                        }
                        bottonPanelList.Add(panel);
                        foreach (Control ctrl in list)
                        {
                            BottomTitlepanel.Controls.Add(ctrl);
                            ctrl.Dock = DockStyle.Bottom;
                        }
                    }
                    break;
                // Bottom area, right slot: the right label is aligned to the row's right edge.
                case QueryTitleAlign.BottomRight:
                    //为空就在里面增加，不为空就创建新Panel
                    foreach (PanelCtrl ctrl in bottonPanelList)
                    {
                        if (!ctrl.RightHasText)
                        {
                            Font font = GetFont(titleDefine);
                            ctrl.RightLbl.Font = font;
                            ctrl.RigthLblText = title;
                            Color fontColor = GetColor(titleDefine.FontColor);
                            ctrl.RightLbl.ForeColor = fontColor;
                            ctrl.RightLbl.Left = ctrl.Width - ctrl.RightLbl.Width;
                            if (ctrl.RightLbl.Height > PanelHeight)
                            {
                                ctrl.Height = ctrl.RightLbl.Height+10;
                                BottomTitlepanel.Height = ctrl.Height;
                                ctrl.RightLbl.Top = (ctrl.Height - ctrl.RightLbl.Height) / 2;
                            }
                            isoprationSuccessful = false;
                            break;
                        }
                    }
                    // No free right slot in bottonPanelList: a new row is created and docked to
                    // the bottom.
                    if (isoprationSuccessful)
                    {
                        BottomTitlepanel.Visible = true;
                        List<Control> list = new List<Control>();
                        foreach (Control ctrl in BottomTitlepanel.Controls)
                        {
                            if (ctrl is PanelCtrl)
                            {
                                list.Add(ctrl);
                            }
                        }
                        BottomTitlepanel.Controls.Clear();
                        PanelCtrl panel = new PanelCtrl();
                        panel.Click += OnCellClick; 
                        // Only this branch also grows the whole GridBlockCtrl by PanelHeight when
                        // a new row is created; every other branch resizes only its title panel.
                        Height = Height + PanelHeight;
                        BottomTitlepanel.Controls.Add(panel);
                        panel.Dock = DockStyle.Bottom;
                        Font font = GetFont(titleDefine);
                        panel.RightLbl.Font = font;
                        panel.RigthLblText = title;
                        Color fontColor = GetColor(titleDefine.FontColor);
                        panel.RightLbl.ForeColor = fontColor;
                        panel.RightLbl.Left = panel.Width - panel.RightLbl.Width;
                        if (panel.RightLbl.Height > PanelHeight)
                        {
                            panel.Height = panel.RightLbl.Height+10;
                            BottomTitlepanel.Height = panel.Height;
                            panel.RightLbl.Top = (panel.Height - panel.RightLbl.Height) / 2;
                        }
                        else
                        {
                            BottomTitlepanel.Height += PanelHeight;
                            panel.RightLbl.Top = (panel.Height - panel.RightLbl.Height) / 2;
                        }
                        bottonPanelList.Add(panel);
                        foreach (Control ctrl in list)
                        {
                            BottomTitlepanel.Controls.Add(ctrl);
                            ctrl.Dock = DockStyle.Bottom;
                        }
                    }
                    break;
            }
        }

        //Color类型转换
        private Color GetColor(string fontColor)
        {
            // Black is returned only as the starting value; both branches below overwrite it.
            Color color=Color.Black;
            // Any '#' anywhere in the string selects HTML parsing by ColorTranslator.FromHtml, for
            // example "#FF0000" for red.
            if (fontColor.IndexOf('#') > -1)
            {
                color = ColorTranslator.FromHtml(fontColor);
            }
            else
            {
                // Takes the text after the first '(' and up to the next ')'. For "rgb(255, 128,
                // 0)" this gives "255, 128, 0". With no '(' at all, IndexOf returns -1, so the
                // substring starts at position 0.
                string strColor =fontColor.Substring(fontColor.IndexOf('(') + 1);
                string strColorValue = strColor.Substring(0, strColor.IndexOf(')'));
                string[] p =strColorValue.Split(new char[]{','});
                // Only the first three comma-separated parts are used, as red, green and blue, so
                // alpha is always 255. A non-numeric part makes Convert.ToInt32 throw, and fewer
                // than three parts make the index lookup throw.
                color = Color.FromArgb(System.Convert.ToInt32(p[0].Trim()), System.Convert.ToInt32(p[1].Trim()), System.Convert.ToInt32(p[2].Trim()));
            }
            return color;
        }
        //Font类型转换
        private Font GetFont(QueryTitleDefine titleDefine)
        {
            // Each true flag on the title definition adds one style bit, so bold plus italic gives
            // Bold | Italic; with no flags set the style stays Regular.
            FontStyle fontStyle= FontStyle.Regular;
            if (titleDefine.FontBold)
            {
                fontStyle = fontStyle | FontStyle.Bold;
            }
            if (titleDefine.FontItalic)
            {
                fontStyle = fontStyle | FontStyle.Italic;
            }
            if (titleDefine.FontUnderline)
            {
                fontStyle = fontStyle | FontStyle.Underline;
            }
            if (titleDefine.FontStrikeOut)
            {
                fontStyle = fontStyle | FontStyle.Strikeout;
            }
            // A new Font is created on every call, so each label that receives a title gets its
            // own Font instance.
            Font font = new Font(titleDefine.FontName, titleDefine.FontSize, fontStyle);
            return font;
        }
        //用于存放 顶部标题 Panel
        private List<PanelCtrl> topPanelList;
        //用于存放 上方标题 Panel
        private List<PanelCtrl> upPanelList;
        //用于存放 下方标题 Panel
        private List<PanelCtrl> downPanelList;
        //用于存放 底部标题 Panel
        private List<PanelCtrl> bottonPanelList;
        /// <summary>
        /// The four title lists are created after InitializeComponent and before any AddTitle call,
        /// which reads them.
        /// </summary>
        public GridBlockCtrl()
        {
            InitializeComponent();
            topPanelList = new List<PanelCtrl>();
            upPanelList = new List<PanelCtrl>();
            downPanelList = new List<PanelCtrl>();
            bottonPanelList = new List<PanelCtrl>();
            // The condition strip and the paging bar start at zero height, so they take no space
            // until AddCondition fills the strip or SetPageSelect gives the bar its 37 pixels.
            conditionTreeCtrl.Height = 0;
            panel1.Height = 0;
            // The child condition tree's change notification is relayed through this control's own
            // ConditionSelectedValueChanged event.
            conditionTreeCtrl.ConditionSelectedValueChanged += new ConditionTreeCtrl.ConditionSelectedValueChangedEventHandler(conditionTreeCtrl_ConditionSelectedValueChanged);
        }

        /// <summary>
        /// Forwards the original sender, which is conditionTreeCtrl, not this control; nothing is
        /// raised when no handler is attached.
        /// </summary>
        void conditionTreeCtrl_ConditionSelectedValueChanged(object sender, EventArgs e)
        {
            if (ConditionSelectedValueChanged != null)
            {
                ConditionSelectedValueChanged(sender,e);
            }
        }

        //删除所有标题
        public void DeleteTitle()
        {
            // Gridpanel is docked Fill, so its height is whatever the title panels leave free.
            // Adding the condition strip, grid and paging heights before the title panels are
            // zeroed shrinks the control by exactly the title height. For example 26 + 200 + 37
            // gives 263.
            Height = conditionTreeCtrl.Height + Gridpanel.Height+panel1.Height;
            topPanelList.Clear();
            upPanelList.Clear();
            downPanelList.Clear();
            bottonPanelList.Clear();
            TopTitlePanel.Controls.Clear();
            TopTitlePanel.Height = 0;
            UpTitlePanel.Controls.Clear();
            UpTitlePanel.Height = 0;
            DownTitlepanel.Controls.Clear();
            DownTitlepanel.Height = 0;
            BottomTitlepanel.Controls.Clear();
            BottomTitlepanel.Height = 0;
            // After this, every title panel is hidden with height 0 and every list is empty, so
            // the next AddTitle of any alignment starts a fresh first row.
            if(TopTitlePanel.Visible)
            {
                TopTitlePanel.Visible = false;
            }
            if (UpTitlePanel.Visible)
            {
                UpTitlePanel.Visible = false;
            }
            if (DownTitlepanel.Visible)
            {
                DownTitlepanel.Visible = false;
            }
            if (BottomTitlepanel.Visible)
            {
                BottomTitlepanel.Visible = false;
            }
        }

        // 用于判断是否正在加载数据
        internal bool IsLoading { get; private set; }

        /// <summary>
        /// 加载生成列表，
        /// </summary>
        /// <param name="funType">显示方式(0:选择 1:新增 2:编辑 3:查看)</param>
        /// <param name="gridData">生成列表编辑XML数据</param>
        /// <param name="pageCount"></param>
        /// <param name="totalCount"></param>
        /// <param name="pageIndex"></param>
        public void AddGridData(int funType, string gridData, int pageCount, int totalCount,int pageIndex)
        {
            //禁止输出数据刷新
            _gridView.BeginUpdate();
            // Set before any grid option changes and reset in finally, so it reads true for the
            // whole load even if SetWebGrid or a later step throws.
            IsLoading = true;
            try
            {
                //如果是选择或查看，则不选中表格所有内容
                if (funType == 0 || funType == 3)
                {
                    // Choose (0) and view (3) clear the multi-cell selection flag; add (1) and
                    // edit (2) leave that flag unchanged.
                    _gridView.ActOptions = _gridView.ActOptions & ~ActOption.ENABLE_SELECT_MULTI_CELL;
                }
                //允许复制
                _gridView.ActOptions = _gridView.ActOptions | ActOption.ENABLE_EXPORT_ALL;
                //编辑框允许复制
                _gridView.ActOptions = _gridView.ActOptions | ActOption.ENABLE_EDIT_COPY;
                //设置滚动条样式
                _gridView.ScrollBars = TxScrollStyle.ssBothV;
                //加载生成列表编辑XML数据
                _gridView.SetWebGrid(gridData);
                //表格的线框设置成灰色细边框
                QueryGridEditor.SetGridBorderStyle(_gridView, TxCellEdgeStyle.csClassic, 0xE0E0E0);
                //设置生成列表不显示多余的行和列
                _gridView.set_ColVisible(0, false);
                // Row 0 and column 0 are hidden after SetWebGrid because the loaded XML would
                // otherwise show them again.
                _gridView.set_RowVisible(0, false);
                //设置每列宽不超过400像素
                for (int col = 0; col < _gridView.GridData.ColCount; col++)
                {
                    // The check runs over every column, including the hidden column 0, and is
                    // applied after the XML load; a 650-pixel column becomes 400, a 120-pixel one
                    // is unchanged.
                    if (_gridView.GridData.get_ColWidths(col) > 400)
                    {
                        _gridView.GridData.set_ColWidths(col, 400);
                    }
                }
                // Paging is set inside the try, so it is skipped if the grid load throws, while
                // EndUpdate still runs.
                SetPageSelect(pageCount, totalCount, pageIndex);
            }
            finally
            {
                //恢复数据刷新
                _gridView.EndUpdate();
                // The grid takes focus after every load, even a failed one, because this sits in
                // the finally block.
                _gridView.Focus();
                IsLoading = false;
            }
        }
        //Panel 被点击后 被选中
        void OnCellClick(object sender, EventArgs e)
        {
            // Walks up from the clicked control's parent until it meets a control named
            // "GridBlockCtrl", the Name set by the designer, and selects that control; nothing
            // happens if no ancestor has that name.
            for (Control ctrl = ((Control)sender).Parent; ctrl != null; ctrl = ctrl.Parent)
            {
                // The match is by Name only, so the cast assumes every control with that name is a
                // GridBlockCtrl.
                if (ctrl.Name == "GridBlockCtrl")
                {
                    ((GridBlockCtrl)ctrl).Select();
                    return;
                }
            }
        }

        //Grid 鼠标停止按下时 选中Block
        void OnMouserUP(object sender, IJQGridViewEvents_OnMouseUpEvent e)
        {
            // Finds the ancestor named "GridBlockCtrl" and asks its parent, which must be a
            // DragContainer for the cast to succeed, to select the block whose id was stored by
            // SetBlockID.
            for (Control ctrl = ((Control)sender).Parent; ctrl != null; ctrl = ctrl.Parent)
            {
                if (ctrl.Name == "GridBlockCtrl")
                {
                    ((DragContainer)ctrl.Parent).SelectBlockById(_blockID);
                    return;
                }
            }
        }

        private void SetPageSelect(int pageCount, int totalCount,int pageIndex)
        {
            // A page index is meaningless with no rows, so it is reset: totalCount 0 with
            // pageIndex 2 becomes pageIndex 0. A positive total keeps the index as given.
            if (totalCount <= 0 && pageIndex > 0)
            {
                pageIndex = 0;
            }
            pageSelect.PageCount = pageCount;
            pageSelect.TotalCount = totalCount;
            pageSelect.PageIndex = pageIndex;
            // The total is shown as formatted text, for example 35 rows gives "共35项".
            string strTotalCount = string.Format("共{0}项",totalCount);
            pageSelect.SetTotalCount(strTotalCount);
            // Runs after PageCount, TotalCount and PageIndex are all assigned, so the paging state
            // it checks uses the new values.
            pageSelect.CheckPageState();//检查页面状态
            // The parent is panel1 from the designer; the code assumes pageSelect has a parent
            // when this runs.
            System.Windows.Forms.Control controlBar = pageSelect.Parent;
            pageSelect.Visible = true;
            // Restores the designer height of 37 that the constructor set to 0, so the paging bar
            // becomes visible only after the first data load.
            controlBar.Height = 37; 
            controlBar.Visible = true;
        }

        private bool isFirstAdd=true;

        public event ConditionSelectedValueChangedEventHandler ConditionSelectedValueChanged;

        public delegate void ConditionSelectedValueChangedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Rebuilds the condition strip from the block's Condition items. Each item's tree data
        /// comes from conditionItems keyed by ViewId. An empty string means the tree is built from
        /// the item's own select data; a non-empty string is XML for StaticEntityTree.
        /// </summary>
        public void AddCondition(UI.QueryPanel.Common.QueryBlockItem block, Dictionary<int, string> conditionItems)
        {
            // All existing conditions are removed first, so calling this again replaces the strip
            // rather than adding to it.
            conditionTreeCtrl.RemoveAll();

            int index = 0;

            // The first pass finds the widest "title：" caption among Condition items; only the
            // Double layout uses it.
            int maxWidth = 0;
            foreach (var item in block.QueryDrags)
            {
                if (item.LayoutType == QueryLayoutType.Condition)
                {
                    Label labelQueryTitle = new Label();
                    labelQueryTitle.Text = item.Title + "：";
                    // Measured in SimSun at the label's default size, not at the font the
                    // condition strip later uses for the caption.
                    Font font1 = new Font("SimSun", labelQueryTitle.Font.Size);
                    Size tS1 = TextRenderer.MeasureText(labelQueryTitle.Text, font1);
                    // Five pixels of padding: a caption measuring 60 pixels counts as 65.
                    tS1.Width = tS1.Width + 5;
                    if (tS1.Width > maxWidth)
                    {
                        maxWidth = tS1.Width;
                    }
                }
            }

            // The second pass builds one tree per Condition item. index counts every item in
            // QueryDrags, including non-condition ones, so the index passed on matches the item's
            // position in the block.
            foreach (var item in block.QueryDrags)
            {
                if (item.LayoutType == QueryLayoutType.Condition)
                {
                    string staticTreeXml = string.Empty;

                    // A Condition item with no entry in conditionItems is skipped, but index is
                    // still advanced for it.
                    if (!conditionItems.TryGetValue(item.ViewId, out staticTreeXml))
                    {
                        // Incremented here because continue skips the increment at the bottom of
                        // the loop.
                        index++;
                        continue;
                    }

                    TreeView tree = new TreeView();

                    // An empty or null value from conditionItems selects the locally built tree.
                    if (string.IsNullOrEmpty(staticTreeXml))
                    {
                        int maxNodesWidth = 0;

                        if (item.SelectItems.Length > 0)
                        {
                            foreach (var subItem in item.SelectItems)
                            {
                                // Each select item becomes one top-level node, with Code as the
                                // node key and Title as the shown text.
                                TreeNode node = tree.Nodes.Add(subItem.Code, subItem.Title);
                                Size size = TextRenderer.MeasureText(subItem.Title, node.NodeFont);
                                if (maxNodesWidth < size.Width)
                                {
                                    maxNodesWidth = size.Width;
                                }
                            }
                            // The tree is widened to 50 pixels past its widest node text: a
                            // 120-pixel title gives width 170, unless the tree is already wider.
                            if (tree.Width < maxNodesWidth + 50)
                            {
                                tree.Width = maxNodesWidth + 50;
                            }

                            // Sets a minimum height of 150 pixels; a taller tree keeps its height.
                            if (tree.Height < 150)
                            {
                                tree.Height = 150;
                            }
                        }
                        else if (!string.IsNullOrEmpty(item.SelectTitle) && !string.IsNullOrEmpty(item.SelectCode))
                        {
                            // With no select items, a single node is built from the current
                            // selection when both its title and code are non-empty.
                            TreeNode node = tree.Nodes.Add(item.SelectCode, item.SelectTitle);
                            Size size = TextRenderer.MeasureText(item.SelectTitle, node.NodeFont);
                            if (maxNodesWidth < size.Width)
                            {
                                maxNodesWidth = size.Width;
                            }
                        }
                        else
                        {
                            // With no local data at all, a message is shown and the item is
                            // skipped. This continue also skips the index increment at the end of
                            // the loop, so the next item is passed the same index.
                            CommonMsgDlg.MsgDlg("加载静态树失败，请更新静态树后再尝试。");
                            continue;
                        }

                        // The same width and height minimums apply to every locally built tree;
                        // for the single-node case this is where they are applied.
                        if (tree.Width < maxNodesWidth + 50)
                        {
                            tree.Width = maxNodesWidth + 50;
                        }
                        if (tree.Height < 150)
                        {
                            tree.Height = 150;
                        }
                    }
                    else
                    {
                        // A non-empty XML value builds the tree through StaticEntityTree, passing
                        // the item's SelectCode.
                        StaticEntityTree.GenerateTree(tree, staticTreeXml, Definitions.DataLinkEnumStyle.Static, true, item.SelectCode);
                    }


                    // Single and any value other than Double both call DimAdd; only Double uses
                    // DimAddLine with the shared caption width.
                    if (block.ConditionShow == QueryConditionShowType.Single)
                    {
                        conditionTreeCtrl.DimAdd(index, item.Title, item.DragType, block.Distance, block.AutoRow, item.SelectTitle, tree, item.SelectCode);
                    }
                    else if (block.ConditionShow == QueryConditionShowType.Double)
                    {
                        // maxWidth is the widest measured caption plus 5 pixels from the first
                        // pass, so all captions in this layout are given the same width.
                        conditionTreeCtrl.DimAddLine(index, item.Title, item.DragType, block.Distance, block.AutoRow, item.SelectTitle, tree, item.SelectCode,maxWidth);
                    }
                    else
                    {
                        conditionTreeCtrl.DimAdd(index, item.Title, item.DragType, block.Distance, block.AutoRow, item.SelectTitle, tree, item.SelectCode);
                    }
                }
                // Reached for every item that is not skipped, Condition or not, which keeps index
                // aligned with QueryDrags positions.
                index++;
            }
        }

        /// <summary>
        /// 分页
        /// </summary>
        /// <param name="index"></param>
        void pageSelect_SelectPage(int index)
        {
            // Relays the page index chosen in pageSelect to this control's PageSelectChanged
            // subscribers; nothing is raised when none are attached.
            if (PageSelectChanged != null)
            {
                PageSelectChanged(index);
            }
        }

        /// <summary>
        /// 分页事件
        /// </summary>
        public event PageSelectChangedEventHandler PageSelectChanged;

        /// <summary>
        /// Receives the page index chosen in the paging bar.
        /// </summary>
        public delegate void PageSelectChangedEventHandler(int index);
        /// <summary>
        /// 加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridBlockCtrl_Load(object sender, EventArgs e)
        {
            ((CaltaFen.CommonControl.Control.PageSelect.PageSelect)pageSelect).SelectPage += new CommonControl.Control.PageSelect.DelegatePageSelect(pageSelect_SelectPage);
            // Grid mouse-up is attached here, so clicking the grid selects this block in its
            // DragContainer only after the control has loaded.
            _gridView.OnMouseUp += new IJQGridViewEvents_OnMouseUpEventHandler(OnMouserUP);
            // The four callback properties are read once, when Load runs; a value assigned
            // afterwards is not attached to the grid.
            _gridView.OnSetCellData += new IJQGridViewEvents_OnSetCellDataEventHandler(OnSetCellData);
            _gridView.AfterSelectCell += new IJQGridViewEvents_AfterSelectCellEventHandler(AfterSelectCell);
            _gridView.OnGetCellData += new IJQGridViewEvents_OnGetCellDataEventHandler(OnGetCellData);
            _gridView.OnConvertShowText += new IJQGridViewEvents_OnConvertShowTextEventHandler(OnConvertShowText);
        }

        /// <summary>
        /// Id passed to DragContainer.SelectBlockById on grid mouse-up; it stays 0 until SetBlockID
        /// is called.
        /// </summary>
        private int _blockID;

        /// <summary>
        /// Should be called before the user clicks the grid, since OnMouserUP reads the stored id
        /// when it runs.
        /// </summary>
        public void SetBlockID(int blockID)
        {
            _blockID = blockID;
        }
    }
}
