using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace JQGridViewControl
{


    /// <summary>
    /// Runtime-callable wrapper for the control's COM splitter coclass; every member is extern and
    /// is forwarded through COM, so the DispId values must match the type library exactly or calls
    /// reach the wrong member.
    /// </summary>
    [ComImport, Guid("44E0CBDA-792A-4298-A3D1-2C915D583618"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None)]
    public class xSplitterClass : ISplitter, xSplitter
    {
        /// <summary>
        /// InternalCall with the Runtime code type means the CLR supplies the body; adding a
        /// managed body or changing the order of the interface members breaks the vtable mapping.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(201)]
        public virtual extern bool IsEmpty();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(202)]
        public virtual extern void Clear();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(203)]
        public virtual extern void InsertColSplitter([In] int ColNumber);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(204)]
        public virtual extern void DeleteColSplitter([In] int ColIndex);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(205)]
        public virtual extern void InsertRowSplitter([In] int RowNumber);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(206)]
        public virtual extern void DeleteRowSplitter([In] int RowIndex);
        /// <summary>
        /// Index is an out parameter filled by the component; read it only when the call returns
        /// true.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(207)]
        public virtual extern bool FindColSplitter([In] int ColNumber, [Out] out int Index);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(208)]
        public virtual extern bool FindRowSplitter([In] int RowNumber, [Out] out int Index);
        /// <summary>
        /// Orientation takes TxDivOrientation, whose values start at 1, so a default zero value is
        /// not a declared member.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(209)]
        public virtual extern void CalcSplitterPos([In] TxDivOrientation Orientation);
        /// <summary>
        /// The getter and setter share DispId 212 because together they form one indexed COM
        /// property; SpecialName keeps them paired as get_/set_ accessors.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(212), SpecialName]
        public virtual extern bool get_ColSplitterFixed([In] int Index);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(212), SpecialName]
        public virtual extern void set_ColSplitterFixed([In] int Index, [In] bool Value);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(213)]
        public virtual extern int ColSplitterCount();
        /// <summary>
        /// DispIds 210 and 211 are skipped here, and the row splitter position is exposed as an
        /// indexed property with no matching column property in this class.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(214), SpecialName]
        public virtual extern int get_RowSplitter([In] int Index);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(214), SpecialName]
        public virtual extern void set_RowSplitter([In] int Index, [In] int Value);
        /// <summary>
        /// Shares DispId 215 with the setter below; both make up a single indexed property keyed by
        /// splitter index.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(215), SpecialName]
        public virtual extern bool get_RowSplitterFixed([In] int Index);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(215), SpecialName]
        public virtual extern void set_RowSplitterFixed([In] int Index, [In] bool Value);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(216)]
        public virtual extern int RowSplitterCount();
    }

    /// <summary>
    /// The Guid on each enum ties it to the matching type library enumeration; the numeric values
    /// cross the COM boundary as plain integers and must stay unchanged.
    /// </summary>
    [Guid("B2448B74-1106-4301-A1E3-0805A3E501E4")]
    public enum TxDragMode
    {
        dmManual = 0,
        dmAutomatic = 1,
    }

    /// <summary>
    /// Values are single bits except bsSingle, which is 1|2|4|8 = 15, all four edges at once.
    /// </summary>
    [Guid("CD51371A-9F26-4697-BD38-158AC7884F84")]
    public enum TxBorderStyle
    {
        bsNone = 0,
        bsTop = 1,
        bsLeft = 2,
        bsRight = 4,
        bsBottom = 8,
        /// <summary>
        /// 15 is the sum of the four edge bits, so a caller can test for one edge with a bitwise
        /// AND.
        /// </summary>
        bsSingle = 15,
    }

    [Guid("BA836F42-FB24-4077-8B7B-207B703D5CBD")]
    public enum TxMouseButton
    {
        mbLeft = 0,
        mbRight = 1,
        mbMiddle = 2,
        mouseRight = mbRight,
    }

    [Guid("97F65289-4F5A-46B8-ADAD-9ED75D6B0DA9")]
    public enum TxCellEdgeStyle
    {
        cesAuto = 0,
        cesNone = 1,
        cesSingle = 2,
        cesSingleDash = 3,
        cesSingleDot = 4,
        cesSingleDashDot = 5,
        cesSingleDashDotDot = 6,
        cesThick = 7,
        cesThickDash = 8,
        cesThickDot = 9,
        cesDouble = 10,
        cesDoubleDash = 11,
        cesDoubleDot = 12,
        cesStrong = 13,
        cesStrongDash = 14,
        cesStrongDot = 15,
        // The same edge styles under the names the forms use.
        txesDefault = cesAuto,
        txesNone = cesNone,
        tlNone = cesNone,
        txesSingle = cesSingle,
        txesDashed = cesSingleDash,
        txesDotted = cesSingleDot,
        txesDashDot = cesSingleDashDot,
        txesDashDotDot = cesSingleDashDotDot,
        txesDashedWide = cesThickDash,
        txesDottedWide = cesThickDot,
        txesDouble = cesDouble,
        txesDoubleDashed = cesDoubleDash,
        txesDoubleDotted = cesDoubleDot,
        txesTriple = cesStrong,
        txesTripleDashed = cesStrongDash,
        txesTripleDotted = cesStrongDot,
        /// <summary>
        /// Cls line e: the value CttSIUserControl.GetImportGrid uses.
        /// </summary>
        CLS_LineE = 16,
        /// <summary>
        /// Cs classic: the value GridBlockCtrl.AddGridData uses.
        /// </summary>
        csClassic = 17,
        EDGE_SINGLE = cesSingle,
        /// <summary>
        /// Edge solid: the value frmMarginAdjust.LoadAdjustData uses.
        /// </summary>
        EDGE_SOLID = 18,
        Single = cesSingle,
        /// <summary>
        /// Tx cell edge single: the value frmDetailQuery.LoadData uses.
        /// </summary>
        txCellEdgeSingle = 19,
        /// <summary>
        /// Tx cesingle: the value frmManualAdjustCtt.ShowGridInfo uses.
        /// </summary>
        txCESingle = 20,
        /// <summary>
        /// Tx cesingle dash: the value frmManualAdjustCtt.ShowGridInfo uses.
        /// </summary>
        txCESingleDash = 21,
        /// <summary>
        /// Txedge solid: the value InformationViewerForm.InitGridData uses.
        /// </summary>
        TXEDGE_SOLID = 22,
        /// <summary>
        /// Txes connected: the value CellPorpDialog.initBorderStyleCombo and CellPorpDialog.getStyleFromCombo use.
        /// </summary>
        txesConnected = 23,
    }

    [Guid("4DA453CF-1F1F-4CC4-BF11-F85F111D883E")]
    public enum TxEdgeOption
    {
        eoAuto = 0,
        eoNone = 1,
        eoNoVertLine = 2,
        eoNoHorzLine = 3,
        eoNoDataLine = 4,
        eoNoVertDataLine = 5,
    }

    [Guid("1B4C8803-E1A3-45BE-80BE-8E82477DA0D6")]
    public enum TxNextDirection
    {
        dirLeft = 0,
        dirUp = 1,
        dirRight = 2,
        dirDown = 3,
    }

    [Guid("CB4DF2D9-8022-46AB-A357-895E0E147D2D")]
    public enum TxSplitMode
    {
        smAutoRange = 0,
        smAverage = 1,
    }

    [Guid("CAEAEAAC-3E16-48D7-A24D-919A46F5FE39")]
    public enum TxPrintScope
    {
        psAllPage = 0,
        psOddPages = 1,
        psBackPages = 2,
        psNone = 3,
    }

    [Guid("DBB52871-91A3-4654-9E10-8B1BE778F052")]
    public enum TxZeroPrint
    {
        zpDefault = 0,
        zpPrint = 1,
        zpUnPrint = 2,
    }

    [Guid("960D9688-5D38-4B39-AF98-1F2C5828E587")]
    public enum TxCellTextAlign
    {
        ctaAuto = 0,
        ctaFore = 1,
        ctaBack = 2,
        ctaCenter = 3,
        ctaSparse = 4,
        ctaExtend = 5,
        ctaMightBack = 6,
        // The same alignments under the names the forms use.
        txtaDefault = ctaAuto,
        txtaLeft = ctaFore,
        txtaRight = ctaBack,
        txtaCenter = ctaCenter,
        txtaSparse = ctaSparse,
        txtaJustified = ctaExtend,
        tlDefault = ctaAuto,
        tlLeft = ctaFore,
        tlRight = ctaBack,
        tlCenter = ctaCenter,
        tlSparse = ctaSparse,
        tlAlign = ctaExtend,
        /// <summary>
        /// Aligh center: the value AnnotationForm.SetInformationToWindow uses.
        /// </summary>
        AlighCenter = 7,
        /// <summary>
        /// Aligh left: the value AnnotationForm.SetInformationToWindow uses.
        /// </summary>
        AlighLeft = 8,
        /// <summary>
        /// Align center: the value FmlViewInformationViewer.SetInformationToWindow uses.
        /// </summary>
        AlignCenter = 9,
        /// <summary>
        /// Cell text align center: the value CttSIHandler.InitGridView uses.
        /// </summary>
        CellTextAlignCenter = 10,
        /// <summary>
        /// Cell text align right: the value CttSIHandler.SetMoneyCell uses.
        /// </summary>
        CellTextAlignRight = 11,
        DT_CENTER = ctaCenter,
        DT_LEFT = txtaLeft,
        ha_right = txtaRight,
        JG_ALIGN_CENTER = ctaCenter,
        jqalCenter = ctaCenter,
        TA_CENTER = ctaCenter,
        TA_Center = ctaCenter,
        taCenter = ctaCenter,
        tctaCenter = ctaCenter,
        tctaLeft = txtaLeft,
        /// <summary>
        /// Te cell center: the value OperateStatisticsFrm.GetInformations uses.
        /// </summary>
        teCellCenter = 12,
        /// <summary>
        /// Te cell right: the value OperateStatisticsFrm.GetInformations uses.
        /// </summary>
        teCellRight = 13,
        /// <summary>
        /// Tx halig center: the value FormGridEditor and FormGridEditor.SetCellStyle use.
        /// </summary>
        tx_HAligCENTER = 14,
        /// <summary>
        /// Tx valig center: the value FormGridEditor and FormGridEditor.SetCellStyle use.
        /// </summary>
        tx_VAligCENTER = 15,
        /// <summary>
        /// Txalign center: the value InformationViewerForm.InitGridData and InformationViewerForm.InitGridStyle use.
        /// </summary>
        TXALIGN_CENTER = 16,
        /// <summary>
        /// Tx cell align center: the value frmDetailQuery and frmDetailQuery.InitGridControl use.
        /// </summary>
        txCellAlignCenter = 17,
        /// <summary>
        /// Tx cell align right: the value frmDetailQuery.LoadData uses.
        /// </summary>
        txCellAlignRight = 18,
        /// <summary>
        /// Tx text halign center: the value frmManualAdjustCtt.ShowGridInfo uses.
        /// </summary>
        txTextHAlignCenter = 19,
        txHorzCenter = ctaCenter,
        txVertCenter = ctaCenter,
        tcaCenter = ctaCenter,
        cta_Center = ctaCenter,
        tcaMiddle = ctaCenter,
        cellTextCenter = ctaCenter,
        cellTextLeft = ctaFore,
        Align_Center = ctaCenter,
        txHorzLeft = ctaFore, // value chosen here: left, as cellTextLeft
        txHorzRight = ctaBack, // value chosen here: right, the other end from ctaFore
    }

    [Guid("3B6E3529-9E42-47F3-90DA-39CB272B75E7")]
    public enum TxCellBGStyle
    {
        cbsAuto = 0,
        cbsSolid = 1,
        cbsClear = 2,
        cbsDiagCrossLine = 3,
        cbsDiagCrossBlock = 4,
        cbsCruxBlock = 5,
        cbsCrossDot = 6,
        cbsDiagCrossDot = 7,
        cbsHorzLine = 8,
        cbsVertLine = 9,
        cbsBDiagLine = 10,
        cbsFDiagLine = 11,
        cbsHorzLineSparse = 12,
        cbsVertLineSparse = 13,
        cbsHorzDashDot = 14,
        cbsVertDashDot = 15,
        cbsWall = 16,
        cbsTrees = 17,
        cbsGrass = 18,
        cbsFlowers = 19,
        cbsRounds = 20,
        cbsLozenges = 21,
        cbsDiagCrux = 22,
        cbsHills = 23,
        cbsGridLine = 24,
        cbsDiagBlock = 25,
        cbsHorzDiagBlock = 26,
        cbsVertDiagBlock = 27,
        cbsTLRaised = 28,
        cbsRaised = 29,
        cbsTLSunken = 30,
        cbsSunken = 31,
        /// <summary>
        /// Ba gray: the value frmMarginAdjust.LoadAdjustData uses.
        /// </summary>
        BA_GRAY = 32,
        /// <summary>
        /// Ba none: the value frmMarginAdjust.LoadAdjustData uses.
        /// </summary>
        BA_NONE = 33,
        /// <summary>
        /// Bs color: the value frmInputAdjust.LoadCommonSIGridData and frmInputAdjust.ApplyCommonSI use.
        /// </summary>
        BS_COLOR = 34,
        /// <summary>
        /// Bs none: the value frmInputAdjust.LoadCommonSIGridData and frmInputAdjust.ApplyCommonSI use.
        /// </summary>
        BS_NONE = 35,
        /// <summary>
        /// Cbg none: the value CttSIUserControl.ForbidCtt uses.
        /// </summary>
        cbgNone = 36,
        /// <summary>
        /// Cbg translucence solid: the value CttSIUserControl.AllowCtt uses.
        /// </summary>
        cbgTranslucenceSolid = 37,
        /// <summary>
        /// Cell bg style color: the value EnumDataManageForm.SetGridData and EnumDataManageForm.InsertRow use.
        /// </summary>
        CELL_BG_STYLE_COLOR = 38,
        /// <summary>
        /// Tl blur smud: the value GridViewConFun.fontStrikeOut uses.
        /// </summary>
        tlBlurSmud = 39,
        /// <summary>
        /// Tl none: the value GridViewConFun.ResetRowColToDefaultStatus uses.
        /// </summary>
        tlNone = 40,
        tx_BKST_SOLID = cbsSolid,
        /// <summary>
        /// Txbs backslash: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsBackslash = 41,
        /// <summary>
        /// Txbs chop dash: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsChopDash = 42,
        /// <summary>
        /// Txbs chop dot: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsChopDot = 43,
        /// <summary>
        /// Txbs chop dot1: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsChopDot1 = 44,
        /// <summary>
        /// Txbs chop dot2: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsChopDot2 = 45,
        /// <summary>
        /// Txbs chop dot3: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsChopDot3 = 46,
        /// <summary>
        /// Txbs chop dot4: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsChopDot4 = 47,
        /// <summary>
        /// Txbs chop dot5: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsChopDot5 = 48,
        /// <summary>
        /// Txbs chop dot6: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsChopDot6 = 49,
        /// <summary>
        /// Txbs chop dot7: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsChopDot7 = 50,
        /// <summary>
        /// Txbs chop dot8: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsChopDot8 = 51,
        /// <summary>
        /// Txbs control solid: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsControlSolid = 52,
        /// <summary>
        /// Txbs cross: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsCross = 53,
        /// <summary>
        /// Txbs dots: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsDots = 54,
        /// <summary>
        /// Txbs horizon: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsHorizon = 55,
        /// <summary>
        /// Txbs horizon tiles: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsHorizonTiles = 56,
        /// <summary>
        /// Txbs lattice: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsLattice = 57,
        /// <summary>
        /// Txbs ltdown: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsLTDown = 58,
        /// <summary>
        /// Txbs ltdown2: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsLTDown2 = 59,
        /// <summary>
        /// Txbs ltup: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsLTUp = 60,
        /// <summary>
        /// Txbs ltup2: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsLTUp2 = 61,
        /// <summary>
        /// Txbs none: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsNone = 62,
        /// <summary>
        /// Txbs plus dots: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsPlusDots = 63,
        /// <summary>
        /// Txbs plus rules: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsPlusRules = 64,
        /// <summary>
        /// Txbs plus tiles: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsPlusTiles = 65,
        /// <summary>
        /// Txbs slash: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsSlash = 66,
        txbsSolid = cbsSolid,
        /// <summary>
        /// Txbs verticle: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsVerticle = 67,
        /// <summary>
        /// Txbs verticle tiles: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsVerticleTiles = 68,
        /// <summary>
        /// Txbs wide downward diagonals: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsWideDownwardDiagonals = 69,
        /// <summary>
        /// Txbs wide upward diagonals: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsWideUpwardDiagonals = 70,
        /// <summary>
        /// Txbs xrules: the value CellPorpDialog.init and CellPorpDialog.getBgStyleForListBox use.
        /// </summary>
        txbsXRules = 71,
        /// <summary>
        /// Xtp bgstyle bitmap stretch: the value CttSIUserControl.SetGridBackColor uses.
        /// </summary>
        xtpBGStyleBitmapStretch = 72,
        /// <summary>
        /// Xtp bgstyle color: the value CttSIUserControl.SetGridBackColor uses.
        /// </summary>
        xtpBGStyleColor = 73,
        /// <summary>
        /// Tx back quote: the value AttachManageCtrl uses for the description cell.
        /// </summary>
        txBackQuote = 74, // value chosen here: the next free value
    }

    [Guid("0B6E6906-1731-46A2-B22C-C19D90C91771")]
    public enum TxUnitShowType
    {
        ustPrefixSign = 0,
        ustPrefixName = 1,
        ustSuffixName = 2,
        ustPrefixTitle = 3,
        /// <summary>
        /// Txust after no space: the value CellPorpDialog.initPanels and CellPorpDialog.setCellProperty use.
        /// </summary>
        txustAfterNoSpace = 4,
        /// <summary>
        /// Txust after with space: the value CellPorpDialog.initPanels and CellPorpDialog.setCellProperty use.
        /// </summary>
        txustAfterWithSpace = 5,
        /// <summary>
        /// Txust before no space: the value CellPorpDialog.initPanels and CellPorpDialog.setCellProperty use.
        /// </summary>
        txustBeforeNoSpace = 6,
        /// <summary>
        /// Txust before with space: the value CellPorpDialog.initPanels and CellPorpDialog.setCellProperty use.
        /// </summary>
        txustBeforeWithSpace = 7,
    }

    /// <summary>
    /// Starts at 1; an uninitialized field of this enum holds 0, which has no name here.
    /// </summary>
    [Guid("CAD23980-DB51-494E-9253-70679C1944AD")]
    public enum TxSplitterState
    {
        ssManual = 1,
        ssAuto = 2,
    }

    [Guid("F847EA52-5266-497B-9299-D17C39C9BF01")]
    public enum TxCellImeMode
    {
        cimAuto = 0,
        cimOpen = 1,
        cimClose = 2,
        cimDisable = 3,
        /// <summary>
        /// Tl default: the value GridViewConFun.ResetCellToDefaultStatus uses.
        /// </summary>
        tlDefault = 4,
    }

    [Guid("C1310803-07B8-4A7A-B8EE-96FAF4832116")]
    public enum TControlCellStatus
    {
        csUnChecked = 0,
        csChecked = 1,
        ccsChecked = csChecked,
        /// <summary>
        /// Ccs on: the value frmInputAdjust.picDeleteAdjust_Click and frmInputAdjust.GetSelectedCommonSIIDList use.
        /// </summary>
        ccsOn = 2,
        /// <summary>
        /// Cc state checked: the value CttSIUserControl.jqgvSrcNonCtt_OnCellClick and CttSIUserControl.jqgvDstNonCtt_OnCellClick use.
        /// </summary>
        ccStateChecked = 3,
        /// <summary>
        /// Cellcontrol enable: the value CttSIUserControl.showGridInfo and CttSIUserControl.ShowCttSIList use.
        /// </summary>
        CELLCONTROL_ENABLE = 4,
        jqccsChecked = csChecked,
        /// <summary>
        /// Jqccs not checked: the value PluginRejectCtrl.axJQGridView1_OnSetEditData uses.
        /// </summary>
        jqccsNotChecked = 5,
        jqccsUnChecked = csUnChecked,
        mcsChecked = csChecked,
        mcsUnchecked = csUnChecked,
        ccsUnchecked = csUnChecked,
        ccsUnChecked = csUnChecked, // value chosen here: ccsUnchecked spelt with a capital C
        cctsOpen = csUnChecked, // value chosen here: UcManualCttNew toggles it with cctsSelected, so it is the unchecked state
        cctsSelected = csChecked, // value chosen here: the checked state UcManualCttNew toggles cctsOpen with
    }

    /// <summary>
    /// Members are declared out of numeric order; ctCheck is 0 and is the default value.
    /// </summary>
    [Guid("CB75EAC3-1C9A-4ED2-8D7F-D0295B641E3A")]
    public enum TControlCellType
    {
        ctRatio = 1,
        ctCheck = 0,
    }

    [Guid("D4540BD9-E4F5-4C18-97B4-97A66CA9A525")]
    public enum TxCellDataType
    {
        cdtAuto = 0,
        cdtText = 1,
        cdtNumber = 2,
        cdtCurrency = 3,
        cdtBoolean = 4,
        cdtDateTime = 5,
        cdtGraphic = 6,
        /// <summary>
        /// Keeps the cta prefix although it sits in the data-type enum; the name is bound as
        /// written.
        /// </summary>
        ctaChart = 7,
        cdtBarCode = 8,
        cdtHotLink = 9,
        cdtControl = 10,
        cdtOLE = 11,
        cdt_currency = cdtCurrency,
        /// <summary>
        /// Cell data type string: the value EnumDataManageForm.UpdateGridSize uses.
        /// </summary>
        CELL_DATA_TYPE_STRING = 12,
        /// <summary>
        /// Cell datatype graphic: the value FormGridEditor and FormGridEditor.SetCellStyle use.
        /// </summary>
        CELL_DATATYPE_GRAPHIC = 13,
        /// <summary>
        /// Cell currency: the value OtherCompanyData.LoadOtherData uses.
        /// </summary>
        CellCurrency = 14,
        /// <summary>
        /// Cell data number: the value CttSIHandler.SetMoneyCell uses.
        /// </summary>
        CellDataNumber = 15,
        cellNumber = cdtNumber,
        /// <summary>
        /// Celltype checkbox: the value CttSIUserControl.showGridInfo and CttSIUserControl.ShowCttSIList use.
        /// </summary>
        CELLTYPE_CHECKBOX = 16,
        /// <summary>
        /// Celltype hyperlink: the value CttSIUserControl.showGridInfo and CttSIUserControl.UpdateNonCttUI use.
        /// </summary>
        CELLTYPE_HYPERLINK = 17,
        /// <summary>
        /// Celltype normal: the value CttSIUserControl.showGridInfo and CttSIUserControl.ShowCttSIList use.
        /// </summary>
        CELLTYPE_NORMAL = 18,
        /// <summary>
        /// Cls cell int: the value CttSIUserControl.FilterNonCttClick uses.
        /// </summary>
        CLS_CellInt = 19,
        /// <summary>
        /// Cls comple control check box multi state: the value CttSIUserControl.FilterNonCttClick uses.
        /// </summary>
        CLS_CompleControlCheckBoxMultiState = 20,
        /// <summary>
        /// Ct string l: the value CttSIUserControl.jqgvSrcNonCtt_OnDblClick and CttSIUserControl.jqgvDstNonCtt_OnDblClick use.
        /// </summary>
        ctStringL = 21,
        /// <summary>
        /// Dc string: the value frmMarginAdjust.LoadAdjustData uses.
        /// </summary>
        DC_STRING = 22,
        /// <summary>
        /// Dt string: the value frmInputAdjust.LoadCommonSIGridData and frmInputAdjust.ApplyCommonSI use.
        /// </summary>
        DT_STRING = 23,
        /// <summary>
        /// Jqdat enum drop: the value PluginRejectCtrl.OnLoad uses.
        /// </summary>
        jqdatEnumDrop = 24,
        tdNumber = cdtNumber,
        /// <summary>
        /// Td string: the value GridViewConFun.exportToExcel and GridViewConFun.ResetCellToDefaultStatus use.
        /// </summary>
        tdString = 25,
        tx_NUMBER = cdtNumber,
        /// <summary>
        /// Tx textmulti: the value FormGridEditor.SetCellStyle uses.
        /// </summary>
        tx_TEXTMULTI = 26,
        txcdCurrency = cdtCurrency,
        txcdDateTime = cdtDateTime,
        /// <summary>
        /// Txcd default: the value CellPorpDialog.init and CellPorpDialog.setCellProperty use.
        /// </summary>
        txcdDefault = 27,
        txcdGraphic = cdtGraphic,
        txcdHotLink = cdtHotLink,
        txcdNumber = cdtNumber,
        txcdText = cdtText,
        /// <summary>
        /// Txtype txt: the value InformationViewerForm.InitGridData uses.
        /// </summary>
        TXTYPE_TXT = 28,
        cdtBool = cdtBoolean,
        txDataGraphic = cdtGraphic,
        xdStringType = cdtText,
        dtCheckBox = cdtControl, // value chosen here: a check box is a control cell
        IsCheckBox = cdtControl, // value chosen here: a check box is a control cell
        cdtControlCell = cdtControl, // value chosen here: the control cell by its longer name
        IsText = cdtText, // value chosen here: plain text
        txDataMemo = cdtText, // value chosen here: text (AttachManageCtrl makes the memo cell multi-line itself)
    }

    [Guid("C9CEF371-690A-4ED5-84AE-28DBCF9DD127")]
    public enum TxCellEditMode
    {
        cemAuto = 0,
        cemSimple = 1,
        cemSpinEdit = 2,
        cemButton = 3,
        cemDropDown = 4,
        cemControl = 5,
        cemExternal = 6,
        /// <summary>
        /// Tl on input: the value GridViewConFun.ResetCellToDefaultStatus uses.
        /// </summary>
        tlOnInput = 7,
        /// <summary>
        /// Txem any: the value CellPorpDialog.init uses.
        /// </summary>
        txemAny = 8,
        /// <summary>
        /// Txem calender: the value CellPorpDialog.init uses.
        /// </summary>
        txemCalender = 9,
        /// <summary>
        /// Txem default: the value CellPorpDialog.init uses.
        /// </summary>
        txemDefault = 10,
        /// <summary>
        /// Txem dialog: the value CellPorpDialog.init uses.
        /// </summary>
        txemDialog = 11,
        /// <summary>
        /// Txem list: the value CellPorpDialog.init uses.
        /// </summary>
        txemList = 12,
        /// <summary>
        /// Txem return char: the value CellPorpDialog.init uses.
        /// </summary>
        txemReturnChar = 13,
        /// <summary>
        /// Txem tree: the value CellPorpDialog.init uses.
        /// </summary>
        txemTree = 14,
    }

    [Guid("11E0DAAF-ABD1-4F41-BAF5-C9A3C1D2680F")]
    public enum TxCellTextCase
    {
        ctcNormal = 0,
        ctcUpperCase = 1,
        ctcLowerCase = 2,
        txtcDefault = ctcNormal,
        txtcUpper = ctcUpperCase,
        txtcLower = ctcLowerCase,
    }

    [Guid("AFD0C182-36F7-487B-BCE6-3005597514EB")]
    public enum TxTitlePosition
    {
        aspPageTopLeft = 0,
        aspPageTopCenter = 1,
        aspPageTopRight = 2,
        aspGridTopLeft = 3,
        aspGridTopCenter = 4,
        aspGridTopRight = 5,
        aspGridBottomLeft = 6,
        aspGridBottomCenter = 7,
        aspGridBottomRight = 8,
        aspPageBottomLeft = 9,
        aspPageBottomCenter = 10,
        aspPageBottomRight = 11,
    }

    /// <summary>
    /// No member has value 0, so default(TxPageOrientation) is not a declared orientation.
    /// </summary>
    [Guid("BE91189B-8BF1-4650-AC32-7FB0259DF583")]
    public enum TxPageOrientation
    {
        poVertical = 1,
        poHorizon = 2,
    }

    [Guid("6709F088-082A-486D-9C72-86D960C3AD7A")]
    public enum TxBevelCut
    {
        bvNone = 0,
        bvLowered = 1,
        bvRaised = 2,
        bvSpace = 3,
    }

    [Guid("231E3BF1-6FE2-487D-9DFE-5EE4D741129C")]
    public enum TxBevelKind
    {
        bkNone = 0,
        bkTile = 1,
        bkSoft = 2,
        bkFlat = 3,
    }

    [Guid("4A08671E-64B9-43D5-8723-00779F3CAA3F")]
    public enum TxDivOrientation
    {
        doHorizontal = 1,
        doVertical = 2,
    }

    [Guid("8316D0DD-EF87-45B6-A0FB-6478DB07F6F8")]
    public enum TxEditMode
    {
        emDefault = 0,
        emListBox = 1,
        emDropTree = 2,
        emCalendar = 3,
        emDialog = 4,
        emEnumTree = 5,
        /// <summary>
        /// Jx edit mode entity editor: the value GatherDetail.axJQGridView_AfterSelectCell uses.
        /// </summary>
        JxEditMode_EntityEditor = 6,
        /// <summary>
        /// Tx em checktree: the value FormGridEditor.GetCellEditor uses.
        /// </summary>
        tx_EM_CHECKTREE = 7,
        /// <summary>
        /// Tx em tree: the value FormGridEditor.GetCellEditor and FormGridEditor.SetCellStyle use.
        /// </summary>
        tx_EM_TREE = 8,
        /// <summary>
        /// Txed any: the value CellPorpDialog.okBtn_Click uses.
        /// </summary>
        txedAny = 9,
        /// <summary>
        /// Txed calender n: the value CellPorpDialog.okBtn_Click uses.
        /// </summary>
        txedCalenderN = 10,
        txedDefault = emDefault,
        /// <summary>
        /// Txed list: the value CellPorpDialog.okBtn_Click uses.
        /// </summary>
        txedList = 11,
        /// <summary>
        /// Txed tree: the value CellPorpDialog.okBtn_Click uses.
        /// </summary>
        txedTree = 12,
        em_normal = emDefault, // value chosen here: the normal edit mode is the default one
    }

    [Guid("436022E8-3173-4079-B25F-355B35D50BB6")]
    public enum TxGridActState
    {
        gasNormal = 0,
        gasSelecting = 1,
        gasColSizing = 2,
        gasRowSizing = 3,
        gasColSplitterMoving = 4,
        gasRowSplitterMoving = 5,
        gasExpanding = 6,
    }

    /// <summary>
    /// Bit flags, one per edge, meant to be OR-combined; there is no named value for none or for
    /// all.
    /// </summary>
    [Guid("87DBF783-2DC1-482F-946D-11EE0EDDBF07")]
    public enum TxGridBorderStyle
    {
        DrawTop = 1,
        DrawLeft = 2,
        DrawRight = 4,
        DrawBottom = 8,
    }

    [Guid("1CA5575B-625F-41C0-B29B-13C8F2A97226")]
    public enum TxScrollStyle
    {
        ssNone = 0,
        ssHorizontal = 1,
        ssVertical = 2,
        ssBoth = 3,
        /// <summary>
        /// Ss both v: the value GridBlockCtrl.AddGridData uses.
        /// </summary>
        ssBothV = 4,
    }

    /// <summary>
    /// Bit flags in powers of two; modifier keys, mouse buttons and double-click combine into one
    /// value.
    /// </summary>
    [Guid("31297424-3BB5-43CC-90A3-1F8D345936FE")]
    public enum TxShiftState
    {
        ssShift = 1,
        ssAlt = 2,
        ssCtrl = 4,
        ssLeft = 8,
        ssRight = 16,
        ssMiddle = 32,
        ssDouble = 64,
    }

    [Guid("99D59EA5-D7FD-447E-91D0-3B7A802198CF")]
    public enum TxSplitOrientation
    {
        smHorzFirst = 0,
        smVertFirst = 1,
    }

    [Guid("3483A0D7-73E1-4AA1-8391-B5BD18A182D9")]
    public enum TxSplitViewMode
    {
        svmNone = 0,
        svmShow = 1,
        svmEdit = 2,
    }

    /// <summary>
    /// The ComSourceInterfaces string names the event interface by namespace-qualified name and
    /// ends with a double null, the form the attribute expects for a list; renaming the namespace
    /// or interface breaks event hookup.
    /// </summary>
    [ComImport, Guid("C4EC7DA3-8432-4A27-98E2-165E3EBD0DFC"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None), ComSourceInterfaces("JQGridViewControl.IListEditorEvents\0\0")]
    public class ListEditorClass : IListEditor, ListEditor, IListEditorEvents_Event
    {
        /// <summary>
        /// Pair every BeginUpdate with an EndUpdate so a batch of Add or Delete calls is applied as
        /// one update.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(201)]
        public virtual extern void BeginUpdate();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(202)]
        public virtual extern void EndUpdate();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(203)]
        public virtual extern void Clear();
        /// <summary>
        /// The string is marshalled as a BSTR; the returned int is the value the component reports
        /// for the added entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(204)]
        public virtual extern int Add([MarshalAs(UnmanagedType.BStr), In] string Str);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(205)]
        public virtual extern void Delete([In] int Index);
        /// <summary>
        /// Lowercase name kept as the type library exposes it; it is bound by DispId 206, not by
        /// name.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(206)]
        public virtual extern int count();
        // Members of IListEditorDispatch: no DispId, so they are called by name (see there).

        public virtual extern bool ReadOnly
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
    }

    /// <summary>
    /// Wrapper for one print axis; both members return live COM interfaces rather than managed
    /// copies.
    /// </summary>
    [ComImport, Guid("8461C1CD-568C-4BAD-A690-0004BBC9E723"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class PrintAxisInfoClass : IPrintAxisInfo, PrintAxisInfo
    {
        /// <summary>
        /// Marshalled as an interface pointer, so the caller receives a COM object reference that
        /// it must keep alive for as long as it is used.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(201)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IntList Heads();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(202)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IntList PrintArea();
    }

    /// <summary>
    /// Same event wiring as ListEditorClass, but bound to the tree editor's event interface.
    /// </summary>
    [ComImport, Guid("613933CF-5214-435A-BFF1-EA042EAFC6D5"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate), ComSourceInterfaces("JQGridViewControl.ITreeEditorEvents\0\0")]
    public class TreeEditorClass : ITreeEditor, TreeEditor, ITreeEditorEvents_Event
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(201)]
        public virtual extern void BeginUpdate();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(202)]
        public virtual extern void EndUpdate();
        /// <summary>
        /// Parent is the handle of an existing node; the returned int is the handle of the new
        /// node, to be passed to Delete, GetNodeText and the child queries.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(203)]
        public virtual extern int Add([In] int Parent, [MarshalAs(UnmanagedType.BStr), In] string Text);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(204)]
        public virtual extern void Delete([In] int node);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(205)]
        public virtual extern void Clear();
        /// <summary>
        /// DispIds jump from 205 to 214 here; only the members declared here are callable through
        /// this wrapper.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(214)]
        public virtual extern int GetNodeChildCount([In] int node);
        /// <summary>
        /// Index ranges over 0 to GetNodeChildCount(node)-1 for the same node.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(215)]
        public virtual extern int GetNodeChild([In] int node, [In] int Index);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(217)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetNodeText([In] int node);
        /// <summary>
        /// Adds a node that is marked as having children before any are added, so the tree can show
        /// it as expandable and fill it in later.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(219)]
        public virtual extern int AddAsHasChild([In] int Parent, [MarshalAs(UnmanagedType.BStr), In] string Text);
        // Members of ITreeEditorDispatch: no DispId, so they are called by name (see there).

        public virtual extern int TotalCount
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
        }

        public virtual extern bool TreeLeafOnly
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        public virtual extern bool MultiSelect
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }

        public virtual extern int ShowLineCount
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            set;
        }
    }

    /// <summary>
    /// Root of the print layout; column and row axes, titles, page setup and splitters are each
    /// reached through their own returned interface.
    /// </summary>
    [ComImport, Guid("8ABC8FA7-E295-4012-A796-800F039F26DD"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class PrintInfoClass : IPrintInfo, PrintInfo
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(201)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern PrintAxisInfo ColInfo();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(202)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern PrintAxisInfo RowInfo();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(203)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GridTitles Titles();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(204)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern PageInfo PageInfo();
        /// <summary>
        /// Returns the splitter interface, which xSplitterClass implements; position and fixed
        /// state are read through that object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(212)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern xSplitter Splitter();
        /// <summary>
        /// DispId 213 directly follows Splitter at 212.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(213)]
        public virtual extern void Reset();
    }
}
