/*
 * Shows a modal property sheet for grid cells: init reads the cell at the grid's current column
 * and row into six tabs of controls, and OK writes those control values into every cell of every
 * selected range. Each enum on the cell becomes a list or combo index through a switch on the way
 * in, and a matching switch turns it back on the way out, so the item order set in
 * InitializeComponent ties the two directions together. Colours are held in six Color fields
 * between the two steps and converted to and from the grid's packed integer form. The type list
 * decides which option panel is visible and reloads that panel from the current cell whenever the
 * selection changes. Callers construct the form, call init, then show it; OK also sets an editor
 * mode per selected range and, for list and tree editors, adds sample entries.
 */
namespace CaltaFen.GridViewComm {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using AxJQGridViewControl;
    using JQGridViewControl;

    /// <summary>
    /// Modal form bound to one grid control; apart from the colour fields it keeps no cell data of
    /// its own, reading and writing cells through gridView.GridData each time.
    /// </summary>
    public class CellPorpDialog : Form {

        /// <summary>
        /// Text colour; init loads it from the cell, only an OK from the font colour dialog
        /// replaces it, and setCellProperty writes it to every selected cell.
        /// </summary>
        private Color fontColor;

        /// <summary>
        /// Background colour with the same lifecycle as fontColor: set in init, changed by its
        /// chooser button, applied on OK.
        /// </summary>
        private Color backgroundColor;

        /// <summary>
        /// The four edge colours follow the same pattern, each paired with its own ColorDialog so
        /// each chooser reopens on its own last colour.
        /// </summary>
        private Color topBorderColor;

        private Color bottomBorderColor;

        private Color leftBorderColor;

        private Color rightBorderColor;

        /// <summary>
        /// Grid whose current cell seeds the dialog and whose selected ranges receive the result;
        /// assigned once in the constructor and used by init, the type-change handler and
        /// okBtn_Click.
        /// </summary>
        private AxJQGridView gridView;

        private IContainer components;

        private TableLayoutPanel tableLayoutPanel1;

        private Button okBtn;

        private Button cancelBtn;

        private TabControl tabControl1;

        private TabPage cellTypePage;

        private TabPage cellAlignPage;

        private TabPage cellBackgroundPage;

        private TabPage cellBorderPage;

        private TabPage cellOthersPage;

        /// <summary>
        /// Holds the seven per-type option panels, all docked Fill in the same place; code hides
        /// them by iterating Controls and casting each child to Panel, so every child must be a
        /// Panel or the cast throws.
        /// </summary>
        private GroupBox typeOptionGroupBox;

        private GroupBox groupBox1;

        /// <summary>
        /// The item index is the type code shared by init, initPanels, the change handler and
        /// setCellProperty: 0 default through 6 hyperlink. Items 7 to 11 match no switch case, so
        /// choosing one shows no panel and leaves the cell's data type as it was.
        /// </summary>
        private ListBox cellTypeListBox;

        private GroupBox groupBox5;

        private GroupBox groupBox4;

        private GroupBox groupBox3;

        private CheckBox textShrinkCheckBox;

        private CheckBox textWrapCheckBox;

        private CheckBox textVertCheckBox;

        private RadioButton VAJustifiedRadioButton;

        private RadioButton VASparseRadioButton;

        private RadioButton VABottomRadioButton;

        private RadioButton VACenterRadioButton;

        private RadioButton VATopRadioButton;

        /// <summary>
        /// Keeps NumericUpDown's default range of 0 to 100; init assigns cell.Indent straight to
        /// Value, and the Value setter throws ArgumentOutOfRangeException outside that range.
        /// </summary>
        private NumericUpDown HindentSpinner;

        private Label label1;

        private RadioButton HAJustifiedRadioButton;

        private RadioButton HASparseRadioButton;

        private RadioButton HARightRadioButton;

        private RadioButton HACenterRadioButton;

        private RadioButton HALeftRadioButton;

        private TabPage cellFontPage;

        private GroupBox groupBox6;

        private GroupBox groupBox9;

        private Label label2;

        private GroupBox groupBox8;

        private GroupBox groupBox7;

        private GroupBox groupBox11;

        private GroupBox groupBox10;

        private TextBox cellStyleText;

        private Label label4;

        private CheckBox lockCellContentCheckBox;

        private CheckBox unselectableCheckBox;

        private CheckBox blankCheckBox;

        private CheckBox silverHeadCheckBox;

        /// <summary>
        /// All items are integer strings, so int.Parse in setCellProperty succeeds whenever one of
        /// them is selected.
        /// </summary>
        private ListBox fontSizeList;

        /// <summary>
        /// Has no designer items; init appends every installed font family name before selecting
        /// the cell's font by its text.
        /// </summary>
        private ListBox fontNameList;

        private CheckBox fontStrikeoutCheckBox;

        private CheckBox fontUnderlineCheckBox;

        /// <summary>
        /// Four items whose index equals bold plus two times italic: bold only is 1, italic only is
        /// 2, both is 3.
        /// </summary>
        private ListBox fontStyleList;

        private Panel defaultPanel;

        private Panel textPanel;

        private Label label7;

        /// <summary>
        /// Indices 0, 1 and 2 stand for default, upper and lower case in both directions of the
        /// mapping.
        /// </summary>
        private ComboBox captalComboBox;

        private Label label6;

        /// <summary>
        /// Index 1 means multi-line text is allowed; setCellProperty treats any other index as
        /// single-line.
        /// </summary>
        private ComboBox multilineComboBox;

        private Label label5;

        /// <summary>
        /// Its Maximum is raised to 100000000 in InitializeComponent, so MaxLength values from 0 up
        /// to that limit can load.
        /// </summary>
        private NumericUpDown maxLengthSpinner;

        private Panel numberPanel;

        private Label label11;

        private Label label10;

        private Label label9;

        private Label label8;

        /// <summary>
        /// Index equals the bracket flag plus two times the warning flag: 0 plain, 1 bracketed, 2
        /// warned, 3 both.
        /// </summary>
        private ComboBox negativeFormatComboBox;

        /// <summary>
        /// Twelve format choices that the code encodes as four cell flags; the decoding is in
        /// initPanels and the encoding in setCellProperty.
        /// </summary>
        private ComboBox numberFormatComboBox;

        private NumericUpDown precisionSpinner;

        /// <summary>
        /// This spinner and precisionSpinner keep the default 0 to 100 range, so a cell value
        /// outside it throws when initPanels assigns it.
        /// </summary>
        private NumericUpDown decimalSpinner;

        private Panel currencyPanel;

        /// <summary>
        /// Same items and index rules as the number panel's combos, but left in the default
        /// DropDown style, so text can also be typed; the code only reads SelectedIndex.
        /// </summary>
        private ComboBox cNegativeFormatComboBox;

        private ComboBox cNumberFormatComboBox;

        private NumericUpDown cPrecisionSpinner;

        private NumericUpDown cDecimalSpinner;

        private Label label12;

        private Label label13;

        private Label label14;

        private Label label15;

        private Panel dateTimePanel;

        private Panel imagePanel;

        private Button openImgButton;

        private TextBox imgPath;

        /// <summary>
        /// The two restore radio buttons choose how setCellProperty stores the image: as a path
        /// reference, or by handing the file to the cell's SaveGraphic.
        /// </summary>
        private RadioButton restoreContentRadioButton;

        private RadioButton restoreLinkRadionButton;

        private Panel hyperlinkPanel;

        private Label label18;

        private TextBox linkReference;

        private Label label17;

        private TextBox linkText;

        private Label label16;

        /// <summary>
        /// Editable combo whose Text, not its index, is read and written, so a target that is not
        /// among its four items is still kept.
        /// </summary>
        private ComboBox linkTargetWindow;

        private Button fontColorButton;

        private Button backgroundColorChooseButton;

        /// <summary>
        /// Five items whose indices okBtn_Click maps to editor modes for each selected range.
        /// </summary>
        private ComboBox editModelComboBox;

        private Label label19;

        private ColorDialog fontColorDialog;

        /// <summary>
        /// Thirty-two items in the same order as the TxCellBGStyle switches in init and
        /// getBgStyleForListBox.
        /// </summary>
        private ListBox backgroundStyleListBox;

        private Label label25;

        private Label label24;

        private Label label23;

        private Label label22;

        private Label label21;

        private Label label20;

        private Label label3;

        private CheckBox vertBgLineCheckBox;

        private CheckBox horiBgLineCheckBox;

        /// <summary>
        /// Each of the four border style combos carries the same sixteen items, in the
        /// TxCellEdgeStyle order used by initBorderStyleCombo and getStyleFromCombo.
        /// </summary>
        private ComboBox bottomBorderStyleComboBox;

        private ComboBox topBorderStyleComboBox;

        private ComboBox rightBorderStyleComboBox;

        private ComboBox leftBorderStyleComboBox;

        private Button bottomBorderColorButton;

        private Button topBorderColorButton;

        private Button rightBorderColorButton;

        private Button leftBorderColorButton;

        private CheckBox fBgLineCheckBox;

        private CheckBox dBgLineCheckBox;

        /// <summary>
        /// Every colour has its own ColorDialog instance, so each chooser keeps its own custom
        /// colours and last selection.
        /// </summary>
        private ColorDialog backgroundColorDialog;

        private ColorDialog leftBorderColorDialog;

        private ColorDialog rightBorderColorDialog;

        private ColorDialog topBorderColorDialog;

        private ColorDialog bottomBorderColorDialog;

        /// <summary>
        /// Its index is stored unchanged as the currency UnitIndex; the combo has ten items, so a
        /// UnitIndex outside 0 to 9 makes the SelectedIndex assignment in initPanels throw.
        /// </summary>
        private ComboBox cUnitTitleComboBox;

        private Label label26;

        /// <summary>
        /// Indices 0 to 3 stand for the four TxUnitShowType values in the order used by initPanels
        /// and setCellProperty.
        /// </summary>
        private ComboBox cUnitShowTypeComboBox;

        private Label label27;

        private CheckBox cBoxCheckBox;

        /// <summary>
        /// Before each showing, openImgButton_Click seeds it with the path currently in imgPath.
        /// </summary>
        private OpenFileDialog openImageFileDialog;

        /// <summary>
        /// Builds the controls but reads no cell data; init must run after this and before the form
        /// is shown, or every control keeps its designer default.
        /// </summary>
        public CellPorpDialog(AxJQGridView gridView) {
            this.InitializeComponent();
            this.gridView = gridView;
        }

        /// <summary>
        /// Copies the current cell into the controls tab by tab. Setting
        /// cellTypeListBox.SelectedIndex raises SelectedIndexChanged only when the index actually
        /// changes, and that handler already calls initPanels; the explicit initPanels call below
        /// covers the case where the index stayed the same. Enum values with no matching case leave
        /// their control as it was.
        /// </summary>
        public void init() {
            // Hide every option panel first; initPanels then makes exactly one visible again for
            // indices 0 to 6.
            foreach (Panel panel in this.typeOptionGroupBox.Controls) {
                panel.Visible = false;
            }

            // GetCell takes the column first, then the row; okBtn_Click uses the same order.
            JQGridCell cell = this.gridView.GridData.GetCell(this.gridView.CurCol, this.gridView.CurRow);
            // Each data type selects the list position of its item; txcdCurrency, for example,
            // selects 3, which makes initPanels fill currencyPanel.
            switch (cell.DataType) {
            case TxCellDataType.txcdDefault: {
                this.cellTypeListBox.SelectedIndex = 0;
                break;
            }
            case TxCellDataType.txcdText: {
                this.cellTypeListBox.SelectedIndex = 1;
                break;
            }
            case TxCellDataType.txcdNumber: {
                this.cellTypeListBox.SelectedIndex = 2;
                break;
            }
            case TxCellDataType.txcdCurrency: {
                this.cellTypeListBox.SelectedIndex = 3;
                break;
            }
            case TxCellDataType.txcdDateTime: {
                this.cellTypeListBox.SelectedIndex = 4;
                break;
            }
            case TxCellDataType.txcdGraphic: {
                this.cellTypeListBox.SelectedIndex = 5;
                break;
            }
            case TxCellDataType.txcdHotLink: {
                this.cellTypeListBox.SelectedIndex = 6;
                break;
            }
            }

            // Fills the option panel for the index just chosen, using the same cell.
            this.initPanels(cell);
            // The SelectedIndex setter throws ArgumentOutOfRangeException for an index past the
            // combo's item count. Indices 0–4 follow its five items and the switch in okBtn_Click,
            // which writes txedAny for 4; return-char has no item and is left unselected, so OK
            // leaves the editor mode as it is.
            switch (cell.EditMode) {
                case TxCellEditMode.txemDefault: {
                    this.editModelComboBox.SelectedIndex = 0;
                    break;
                }
                case TxCellEditMode.txemReturnChar: {
                    this.editModelComboBox.SelectedIndex = -1;
                    break;
                }
                case TxCellEditMode.txemList: {
                    this.editModelComboBox.SelectedIndex = 1;
                    break;
                }
                case TxCellEditMode.txemTree: {
                    this.editModelComboBox.SelectedIndex = 2;
                    break;
                }
                case TxCellEditMode.txemCalender: {
                    this.editModelComboBox.SelectedIndex = 3;
                    break;
                }
                case TxCellEditMode.txemDialog: {
                    this.editModelComboBox.SelectedIndex = 4;
                    break;
                }
                case TxCellEditMode.txemAny: {
                    this.editModelComboBox.SelectedIndex = 4;
                    break;
                }
            }

            // The five horizontal alignment values map one to one onto the HA radio buttons;
            // checking one clears the others in the same group box.
            TxCellTextAlign align = cell.HorzAlign;
            switch (align) {
                case TxCellTextAlign.txtaLeft: {
                    this.HALeftRadioButton.Checked = true;
                    break;
                }
                case TxCellTextAlign.txtaCenter: {
                    this.HACenterRadioButton.Checked = true;
                    break;
                }
                case TxCellTextAlign.txtaRight: {
                    this.HARightRadioButton.Checked = true;
                    break;
                }
                case TxCellTextAlign.txtaSparse: {
                    this.HASparseRadioButton.Checked = true;
                    break;
                }
                case TxCellTextAlign.txtaJustified: {
                    this.HAJustifiedRadioButton.Checked = true;
                    break;
                }
            }

            // Throws ArgumentOutOfRangeException if Indent lies outside the spinner's 0 to 100
            // range.
            this.HindentSpinner.Value = cell.Indent;
            // Vertical alignment reuses TxCellTextAlign: Left is read as top, Center as center and
            // Right as bottom, and setCellProperty writes the same pairing back.
            switch (cell.VertAlign) {
                case TxCellTextAlign.txtaLeft: {
                    this.VATopRadioButton.Checked = true;
                    break;
                }
                case TxCellTextAlign.txtaCenter: {
                    this.VACenterRadioButton.Checked = true;
                    break;
                }
                case TxCellTextAlign.txtaRight: {
                    this.VABottomRadioButton.Checked = true;
                    break;
                }
                case TxCellTextAlign.txtaSparse: {
                    this.VASparseRadioButton.Checked = true;
                    break;
                }
                case TxCellTextAlign.txtaJustified: {
                    this.VAJustifiedRadioButton.Checked = true;
                    break;
                }
            }

            this.textVertCheckBox.Checked = cell.VertText;
            this.textShrinkCheckBox.Checked = cell.FitFontSize;
            this.textWrapCheckBox.Checked = cell.WrapLine;
            // The name list starts empty, so the cell's font name can only be matched after this
            // loop has filled it.
            FontFamily[] fam = FontFamily.Families;
            for (int i = 0; i < fam.Length; i++) {
                this.fontNameList.Items.Add(fam[i].Name);
            }

            // Setting a ListBox's Text selects the item with that text; a name that is not in the
            // list selects nothing.
            this.fontNameList.Text = cell.FontName;
            // The size is matched through ToString, so 12 selects the item "12"; a size outside
            // the sixteen listed sizes leaves no size selected.
            this.fontSizeList.Text = cell.FontSize.ToString();
            // Style index equals bold plus two times italic: plain 0, bold 1, italic 2, bold
            // italic 3.
            if (!cell.FontBold) {
                if (!cell.FontItalic) {
                    this.fontStyleList.SelectedIndex = 0;
                } else {
                    this.fontStyleList.SelectedIndex = 2;
                }
            } else if (!cell.FontItalic) {
                this.fontStyleList.SelectedIndex = 1;
            } else {
                this.fontStyleList.SelectedIndex = 3;
            }

            this.fontUnderlineCheckBox.Checked = cell.FontUnderLine;
            this.fontStrikeoutCheckBox.Checked = cell.FontStrikeOut;
            // Colours go into fields rather than controls; the chooser buttons read and update
            // these fields.
            this.fontColor = this.uintToColor(cell.FontColor);
            this.backgroundColor = this.uintToColor(cell.BackColor);
            // Each TxCellBGStyle selects its own position in the 32-item list;
            // getBgStyleForListBox maps positions back.
            switch (cell.BackStyle) {
                case TxCellBGStyle.txbsNone: {
                    this.backgroundStyleListBox.SelectedIndex = 0;
                    break;
                }
                case TxCellBGStyle.txbsSolid: {
                    this.backgroundStyleListBox.SelectedIndex = 1;
                    break;
                }
                case TxCellBGStyle.txbsControlSolid: {
                    this.backgroundStyleListBox.SelectedIndex = 2;
                    break;
                }
                case TxCellBGStyle.txbsCross: {
                    this.backgroundStyleListBox.SelectedIndex = 3;
                    break;
                }
                case TxCellBGStyle.txbsXRules: {
                    this.backgroundStyleListBox.SelectedIndex = 4;
                    break;
                }
                case TxCellBGStyle.txbsPlusRules: {
                    this.backgroundStyleListBox.SelectedIndex = 5;
                    break;
                }
                case TxCellBGStyle.txbsDots: {
                    this.backgroundStyleListBox.SelectedIndex = 6;
                    break;
                }
                case TxCellBGStyle.txbsPlusDots: {
                    this.backgroundStyleListBox.SelectedIndex = 7;
                    break;
                }
                case TxCellBGStyle.txbsHorizon: {
                    this.backgroundStyleListBox.SelectedIndex = 8;
                    break;
                }
                case TxCellBGStyle.txbsVerticle: {
                    this.backgroundStyleListBox.SelectedIndex = 9;
                    break;
                }
                case TxCellBGStyle.txbsSlash: {
                    this.backgroundStyleListBox.SelectedIndex = 10;
                    break;
                }
                case TxCellBGStyle.txbsBackslash: {
                    this.backgroundStyleListBox.SelectedIndex = 11;
                    break;
                }
                case TxCellBGStyle.txbsWideUpwardDiagonals: {
                    this.backgroundStyleListBox.SelectedIndex = 12;
                    break;
                }
                case TxCellBGStyle.txbsWideDownwardDiagonals: {
                    this.backgroundStyleListBox.SelectedIndex = 13;
                    break;
                }
                case TxCellBGStyle.txbsChopDash: {
                    this.backgroundStyleListBox.SelectedIndex = 14;
                    break;
                }
                case TxCellBGStyle.txbsChopDot: {
                    this.backgroundStyleListBox.SelectedIndex = 15;
                    break;
                }
                case TxCellBGStyle.txbsChopDot1: {
                    this.backgroundStyleListBox.SelectedIndex = 16;
                    break;
                }
                case TxCellBGStyle.txbsChopDot2: {
                    this.backgroundStyleListBox.SelectedIndex = 17;
                    break;
                }
                case TxCellBGStyle.txbsChopDot3: {
                    this.backgroundStyleListBox.SelectedIndex = 18;
                    break;
                }
                case TxCellBGStyle.txbsChopDot4: {
                    this.backgroundStyleListBox.SelectedIndex = 19;
                    break;
                }
                case TxCellBGStyle.txbsChopDot5: {
                    this.backgroundStyleListBox.SelectedIndex = 20;
                    break;
                }
                case TxCellBGStyle.txbsChopDot6: {
                    this.backgroundStyleListBox.SelectedIndex = 21;
                    break;
                }
                case TxCellBGStyle.txbsChopDot7: {
                    this.backgroundStyleListBox.SelectedIndex = 22;
                    break;
                }
                case TxCellBGStyle.txbsChopDot8: {
                    this.backgroundStyleListBox.SelectedIndex = 23;
                    break;
                }
                case TxCellBGStyle.txbsLattice: {
                    this.backgroundStyleListBox.SelectedIndex = 24;
                    break;
                }
                case TxCellBGStyle.txbsPlusTiles: {
                    this.backgroundStyleListBox.SelectedIndex = 25;
                    break;
                }
                case TxCellBGStyle.txbsHorizonTiles: {
                    this.backgroundStyleListBox.SelectedIndex = 26;
                    break;
                }
                case TxCellBGStyle.txbsVerticleTiles: {
                    this.backgroundStyleListBox.SelectedIndex = 27;
                    break;
                }
                case TxCellBGStyle.txbsLTUp: {
                    this.backgroundStyleListBox.SelectedIndex = 28;
                    break;
                }
                case TxCellBGStyle.txbsLTUp2: {
                    this.backgroundStyleListBox.SelectedIndex = 29;
                    break;
                }
                case TxCellBGStyle.txbsLTDown: {
                    this.backgroundStyleListBox.SelectedIndex = 30;
                    break;
                }
                case TxCellBGStyle.txbsLTDown2: {
                    this.backgroundStyleListBox.SelectedIndex = 31;
                    break;
                }
            }

            // Edge colours are unpacked like the font colour and held until OK.
            this.leftBorderColor = this.uintToColor(cell.LEdgeColor);
            this.rightBorderColor = this.uintToColor(cell.REdgeColor);
            this.topBorderColor = this.uintToColor(cell.TEdgeColor);
            this.bottomBorderColor = this.uintToColor(cell.BEdgeColor);
            // Each edge style is turned into the matching index of its combo.
            this.initBorderStyleCombo(this.leftBorderStyleComboBox, cell.LEdgeStyle);
            this.initBorderStyleCombo(this.rightBorderStyleComboBox, cell.REdgeStyle);
            this.initBorderStyleCombo(this.topBorderStyleComboBox, cell.TEdgeStyle);
            this.initBorderStyleCombo(this.bottomBorderStyleComboBox, cell.BEdgeStyle);
            this.silverHeadCheckBox.Checked = cell.SilverHead;
            this.blankCheckBox.Checked = cell.EmptyCell;
            // Selection and modification are shown inverted: the check boxes express restrictions,
            // while the cell properties express permissions.
            this.unselectableCheckBox.Checked = !cell.CanSelect;
            this.lockCellContentCheckBox.Checked = !cell.CanModify;
        }

        /// <summary>
        /// Loads the typed options of cell into the panel for the selected list index and makes
        /// that panel visible. For the typed panels it asks the cell for a typed view; when that
        /// view is null it fills neutral defaults instead, so no values are left over from an
        /// earlier load. Indices 0 and 4 have no options and only show their panel.
        /// </summary>
        private void initPanels(JQGridCell cell) {
            switch (this.cellTypeListBox.SelectedIndex) {
                case 0: {
                    this.defaultPanel.Visible = true;
                    break;
                }
                case 1: {
                    // The null branch below covers a cell that yields no text view.
                    JQGridTextCell text = cell.ConvertToText();
                    if (text != null) {
                        if (text.AllowMultiLine) {
                            this.multilineComboBox.SelectedIndex = 1;
                        } else {
                            this.multilineComboBox.SelectedIndex = 0;
                        }

                        switch (text.CharCase) {
                        case TxCellTextCase.txtcDefault: {
                            this.captalComboBox.SelectedIndex = 0;
                            break;
                        }
                        case TxCellTextCase.txtcUpper: {
                            this.captalComboBox.SelectedIndex = 1;
                            break;
                        }
                        case TxCellTextCase.txtcLower: {
                            this.captalComboBox.SelectedIndex = 2;
                            break;
                        }
                        }

                        // Values above the spinner's 100000000 maximum throw on this assignment.
                        this.maxLengthSpinner.Value = text.MaxLength;
                    } else {
                        this.multilineComboBox.SelectedIndex = 0;
                        this.captalComboBox.SelectedIndex = 0;
                        this.maxLengthSpinner.Value = 0;
                    }

                    this.textPanel.Visible = true;
                    break;
                }
                case 2: {
                    JQGridNumberCell num = cell.ConvertToNumber();
                    if (num != null) {
                        // Decimal or Precision outside the default 0 to 100 range throws here.
                        this.decimalSpinner.Value = num.Decimal;
                        this.precisionSpinner.Value = num.Precision;
                        // Decodes four flags into one of twelve indices. When ChineseNumber is
                        // false the result is 0 plain, 1 thousands, 6 percent, or 7 percent with
                        // thousands, and BigChineseChar is ignored. When it is true the index is
                        // 2, plus 1 for thousands, plus 2 for big characters, plus 6 for percent,
                        // so percent, thousands and big characters together give 2 + 1 + 2 + 6 =
                        // 11.
                        if (!num.ChineseNumber) {
                            if (num.IsPercent) {
                                if (num.ThoundsMark) {
                                    this.numberFormatComboBox.SelectedIndex = 7;
                                } else {
                                    this.numberFormatComboBox.SelectedIndex = 6;
                                }
                            } else if (num.ThoundsMark) {
                                this.numberFormatComboBox.SelectedIndex = 1;
                            } else {
                                this.numberFormatComboBox.SelectedIndex = 0;
                            }
                        } else if (num.IsPercent) {
                            if (num.ThoundsMark) {
                                if (num.BigChineseChar) {
                                    this.numberFormatComboBox.SelectedIndex = 11;
                                } else {
                                    this.numberFormatComboBox.SelectedIndex = 9;
                                }
                            } else if (num.BigChineseChar) {
                                this.numberFormatComboBox.SelectedIndex = 10;
                            } else {
                                this.numberFormatComboBox.SelectedIndex = 8;
                            }
                        } else if (num.ThoundsMark) {
                            if (num.BigChineseChar) {
                                this.numberFormatComboBox.SelectedIndex = 5;
                            } else {
                                this.numberFormatComboBox.SelectedIndex = 3;
                            }
                        } else if (num.BigChineseChar) {
                            this.numberFormatComboBox.SelectedIndex = 4;
                        } else {
                            this.numberFormatComboBox.SelectedIndex = 2;
                        }

                        // Index equals bracket plus two times warning, so warning without brackets
                        // gives 2.
                        if (!num.WarningNegative) {
                            if (!num.BracketNegative) {
                                this.negativeFormatComboBox.SelectedIndex = 0;
                            } else {
                                this.negativeFormatComboBox.SelectedIndex = 1;
                            }
                        } else if (!num.BracketNegative) {
                            this.negativeFormatComboBox.SelectedIndex = 2;
                        } else {
                            this.negativeFormatComboBox.SelectedIndex = 3;
                        }
                    } else {
                        // Without a number view the panel shows zero places and the first entry of
                        // each combo.
                        this.decimalSpinner.Value = 0;
                        this.precisionSpinner.Value = 0;
                        this.numberFormatComboBox.SelectedIndex = 0;
                        this.negativeFormatComboBox.SelectedIndex = 0;
                    }

                    this.numberPanel.Visible = true;
                    break;
                }
                case 3: {
                    JQGridCurrencyCell currency = cell.ConvertToCurrency();
                    if (currency != null) {
                        // The currency view is read through its JQGridNumberCell type, so the
                        // format decoding below matches the number case step for step.
                        JQGridNumberCell num = (JQGridNumberCell) currency;
                        this.cDecimalSpinner.Value = num.Decimal;
                        this.cPrecisionSpinner.Value = num.Precision;
                        if (!num.ChineseNumber) {
                            if (num.IsPercent) {
                                if (num.ThoundsMark) {
                                    this.cNumberFormatComboBox.SelectedIndex = 7;
                                } else {
                                    this.cNumberFormatComboBox.SelectedIndex = 6;
                                }
                            } else if (num.ThoundsMark) {
                                this.cNumberFormatComboBox.SelectedIndex = 1;
                            } else {
                                this.cNumberFormatComboBox.SelectedIndex = 0;
                            }
                        } else if (num.IsPercent) {
                            if (num.ThoundsMark) {
                                if (num.BigChineseChar) {
                                    this.cNumberFormatComboBox.SelectedIndex = 11;
                                } else {
                                    this.cNumberFormatComboBox.SelectedIndex = 9;
                                }
                            } else if (num.BigChineseChar) {
                                this.cNumberFormatComboBox.SelectedIndex = 10;
                            } else {
                                this.cNumberFormatComboBox.SelectedIndex = 8;
                            }
                        } else if (num.ThoundsMark) {
                            if (num.BigChineseChar) {
                                this.cNumberFormatComboBox.SelectedIndex = 5;
                            } else {
                                this.cNumberFormatComboBox.SelectedIndex = 3;
                            }
                        } else if (num.BigChineseChar) {
                            this.cNumberFormatComboBox.SelectedIndex = 4;
                        } else {
                            this.cNumberFormatComboBox.SelectedIndex = 2;
                        }

                        if (!num.WarningNegative) {
                            if (!num.BracketNegative) {
                                this.cNegativeFormatComboBox.SelectedIndex = 0;
                            } else {
                                this.cNegativeFormatComboBox.SelectedIndex = 1;
                            }
                        } else if (!num.BracketNegative) {
                            this.cNegativeFormatComboBox.SelectedIndex = 2;
                        } else {
                            this.cNegativeFormatComboBox.SelectedIndex = 3;
                        }

                        // UnitIndex is used directly as the combo index over its ten items.
                        this.cUnitTitleComboBox.SelectedIndex = currency.UnitIndex;
                        // Show-type values map in order to indices 0 to 3, matching the switch in
                        // setCellProperty.
                        switch (currency.UnitShowType) {
                        case TxUnitShowType.txustAfterNoSpace: {
                            this.cUnitShowTypeComboBox.SelectedIndex = 0;
                            break;
                        }
                        case TxUnitShowType.txustAfterWithSpace: {
                            this.cUnitShowTypeComboBox.SelectedIndex = 1;
                            break;
                        }
                        case TxUnitShowType.txustBeforeNoSpace: {
                            this.cUnitShowTypeComboBox.SelectedIndex = 2;
                            break;
                        }
                        case TxUnitShowType.txustBeforeWithSpace: {
                            this.cUnitShowTypeComboBox.SelectedIndex = 3;
                            break;
                        }
                        }

                        this.cBoxCheckBox.Checked = currency.ShowCurrencyBox;
                    } else {
                        this.cDecimalSpinner.Value = 0;
                        this.cPrecisionSpinner.Value = 0;
                        this.cNumberFormatComboBox.SelectedIndex = 0;
                        this.cNegativeFormatComboBox.SelectedIndex = 0;
                        this.cUnitTitleComboBox.SelectedIndex = 0;
                        this.cUnitShowTypeComboBox.SelectedIndex = 0;
                        this.cBoxCheckBox.Checked = false;
                    }

                    this.currencyPanel.Visible = true;
                    break;
                }
                case 4: {
                    this.dateTimePanel.Visible = true;
                    break;
                }
                case 5: {
                    JQGridGraphicCell g = cell.ConvertToGraphic();
                    if (g != null) {
                        // IsReference selects the link radio, otherwise the content radio; the
                        // stored Reference is shown in either case.
                        if (g.IsReference) {
                            this.restoreLinkRadionButton.Checked = true;
                        } else {
                            this.restoreContentRadioButton.Checked = true;
                        }

                        this.imgPath.Text = g.Reference;
                    } else {
                        // Without a graphic view the link option is preselected and the path box
                        // is cleared.
                        this.restoreLinkRadionButton.Checked = true;
                        this.imgPath.Text = null;
                    }

                    this.imagePanel.Visible = true;
                    break;
                }
                case 6: {
                    JQGridHotLinkCell hotlink = cell.ConvertToHotLink();
                    if (hotlink != null) {
                        this.linkText.Text = hotlink.Text;
                        this.linkReference.Text = hotlink.Reference;
                        // Assigned as Text, so a target outside the four listed names still shows.
                        this.linkTargetWindow.Text = hotlink.Target;
                    } else {
                        this.linkText.Text = null;
                        this.linkReference.Text = null;
                        this.linkTargetWindow.Text = null;
                    }

                    this.hyperlinkPanel.Visible = true;
                    break;
                }
            }

        }

        /// <summary>
        /// Unpacks the grid's colour integer: the low byte is red, the next byte green, the third
        /// byte blue; the top byte is ignored and alpha is forced to 255. For example, 0x00FF8000
        /// gives red 0, green 0x80 and blue 0xFF.
        /// </summary>
        private Color uintToColor(uint color) {
            // This one value is not unpacked but mapped to the system window-text colour; on OK,
            // colorToUint stores that colour's packed RGB rather than this value.
            if (color == 0x80000012u) {
                return SystemColors.WindowText;
            }

            int alpha = 255;
            // The cast to int can make the value negative when its top bit is set, but each
            // shifted value is masked with 0xFF, so only the wanted byte survives.
            int blue = ((int)color >> 16) & 0xFF;
            int green = ((int)color >> 8) & 0xFF;
            int red = (int)color & 0xFF;
            return Color.FromArgb(alpha, red, green, blue);
        }

        /// <summary>
        /// Reverses uintToColor's packing: red in bits 0 to 7, green in 8 to 15, blue in 16 to 23,
        /// with alpha dropped. A colour with R 0x12, G 0x34 and B 0x56 becomes 0x563412; the parts
        /// never overlap, so adding them equals a bitwise or.
        /// </summary>
        private uint colorToUint(Color c) {
            uint red = c.R;
            uint green = (uint) c.G<<8;
            uint blue = (uint) c.B<<16; 
            return red + green + blue;
        }

        /// <summary>
        /// Selects the combo index for an edge style; the sixteen cases follow the combo's item
        /// order, and getStyleFromCombo maps back. A style with no case leaves the selection
        /// unchanged.
        /// </summary>
        private void initBorderStyleCombo(ComboBox cb, TxCellEdgeStyle style) {
            switch (style) {
            case TxCellEdgeStyle.txesDefault: {
                cb.SelectedIndex = 0;
                break;
            }
            case TxCellEdgeStyle.txesNone: {
                cb.SelectedIndex = 1;
                break;
            }
            case TxCellEdgeStyle.txesSingle: {
                cb.SelectedIndex = 2;
                break;
            }
            case TxCellEdgeStyle.txesDashed: {
                cb.SelectedIndex = 3;
                break;
            }
            case TxCellEdgeStyle.txesDotted: {
                cb.SelectedIndex = 4;
                break;
            }
            case TxCellEdgeStyle.txesDashDot: {
                cb.SelectedIndex = 5;
                break;
            }
            case TxCellEdgeStyle.txesDashDotDot: {
                cb.SelectedIndex = 6;
                break;
            }
            case TxCellEdgeStyle.txesConnected: {
                cb.SelectedIndex = 7;
                break;
            }
            case TxCellEdgeStyle.txesDashedWide: {
                cb.SelectedIndex = 8;
                break;
            }
            case TxCellEdgeStyle.txesDottedWide: {
                cb.SelectedIndex = 9;
                break;
            }
            case TxCellEdgeStyle.txesDouble: {
                cb.SelectedIndex = 10;
                break;
            }
            case TxCellEdgeStyle.txesDoubleDashed: {
                cb.SelectedIndex = 11;
                break;
            }
            case TxCellEdgeStyle.txesDoubleDotted: {
                cb.SelectedIndex = 12;
                break;
            }
            case TxCellEdgeStyle.txesTriple: {
                cb.SelectedIndex = 13;
                break;
            }
            case TxCellEdgeStyle.txesTripleDashed: {
                cb.SelectedIndex = 14;
                break;
            }
            case TxCellEdgeStyle.txesTripleDotted: {
                cb.SelectedIndex = 15;
                break;
            }
            }

        }

        /// <summary>
        /// Runs on every change of the type selection, including the assignment made in init. It
        /// hides all panels, shows the one for the new index and reloads it from the grid's current
        /// cell, so switching away from a type and back replaces values entered in that panel
        /// earlier.
        /// </summary>
        private void cellTypeListBox_SelectedIndexChanged(object sender, EventArgs e) {
            foreach (Panel panel in this.typeOptionGroupBox.Controls) {
                panel.Visible = false;
            }

            switch (this.cellTypeListBox.SelectedIndex) {
                case 0: {
                    this.defaultPanel.Visible = true;
                    break;
                }
                case 1: {
                    this.textPanel.Visible = true;
                    break;
                }
                case 2: {
                    this.numberPanel.Visible = true;
                    break;
                }
                case 3: {
                    this.currencyPanel.Visible = true;
                    break;
                }
                case 4: {
                    this.dateTimePanel.Visible = true;
                    break;
                }
                case 5: {
                    this.imagePanel.Visible = true;
                    break;
                }
                case 6: {
                    this.hyperlinkPanel.Visible = true;
                    break;
                }
            }

            // initPanels sets the same panel visible again and fills its fields from the current
            // cell.
            this.initPanels(this.gridView.GridData.GetCell(this.gridView.CurCol, this.gridView.CurRow));
        }

        /// <summary>
        /// Opens the file dialog at the path in the text box and writes the chosen file back only
        /// on OK; cancelling keeps the old path.
        /// </summary>
        private void openImgButton_Click(object sender, EventArgs e) {
            if (this.imgPath.Text != null) {
                this.openImageFileDialog.FileName = this.imgPath.Text;
            }

            DialogResult r = this.openImageFileDialog.ShowDialog();
            if (r == DialogResult.OK) {
                this.imgPath.Text = this.openImageFileDialog.FileName;
            }

        }

        /// <summary>
        /// Seeds the dialog with the stored colour so it opens on the current choice, and updates
        /// the field only on OK; passing this makes the colour dialog modal to this form.
        /// </summary>
        private void fontColorButton_Click(object sender, EventArgs e) {
            this.fontColorDialog.Color = this.fontColor;
            DialogResult r = this.fontColorDialog.ShowDialog(this);
            if (r == DialogResult.OK) {
                this.fontColor = this.fontColorDialog.Color;
            }

        }

        /// <summary>
        /// Same pattern as the font colour chooser, applied to the background colour field.
        /// </summary>
        private void backgroundColorChooseButton_Click(object sender, EventArgs e) {
            this.backgroundColorDialog.Color = this.backgroundColor;
            DialogResult r = this.backgroundColorDialog.ShowDialog(this);
            if (r == DialogResult.OK) {
                this.backgroundColor = this.backgroundColorDialog.Color;
            }

        }

        /// <summary>
        /// Same pattern for the left edge colour, using its own dialog instance.
        /// </summary>
        private void leftBorderColorButton_Click(object sender, EventArgs e) {
            this.leftBorderColorDialog.Color = this.leftBorderColor;
            DialogResult r = this.leftBorderColorDialog.ShowDialog(this);
            if (r == DialogResult.OK) {
                this.leftBorderColor = this.leftBorderColorDialog.Color;
            }

        }

        /// <summary>
        /// Same pattern for the right edge colour.
        /// </summary>
        private void rightBorderColorButton_Click(object sender, EventArgs e) {
            this.rightBorderColorDialog.Color = this.rightBorderColor;
            DialogResult r = this.rightBorderColorDialog.ShowDialog(this);
            if (r == DialogResult.OK) {
                this.rightBorderColor = this.rightBorderColorDialog.Color;
            }

        }

        /// <summary>
        /// Same pattern for the top edge colour.
        /// </summary>
        private void topBorderColorButton_Click(object sender, EventArgs e) {
            this.topBorderColorDialog.Color = this.topBorderColor;
            DialogResult r = this.topBorderColorDialog.ShowDialog(this);
            if (r == DialogResult.OK) {
                this.topBorderColor = this.topBorderColorDialog.Color;
            }

        }

        /// <summary>
        /// Same pattern for the bottom edge colour.
        /// </summary>
        private void bottomBorderColorButton_Click(object sender, EventArgs e) {
            this.bottomBorderColorDialog.Color = this.bottomBorderColor;
            DialogResult r = this.bottomBorderColorDialog.ShowDialog(this);
            if (r == DialogResult.OK) {
                this.bottomBorderColor = this.bottomBorderColorDialog.Color;
            }

        }

        /// <summary>
        /// Applies the dialog to the grid. Selected ranges are visited in order, and within each
        /// one every cell from Top to Bottom and from Left to Right, both bounds inclusive,
        /// receives all dialog values through setCellProperty; a range two rows high and three
        /// columns wide therefore updates six cells with identical settings. The editor mode is
        /// then set once per range. Finally the form is hidden and DialogResult is set to OK, which
        /// ends a modal ShowDialog.
        /// </summary>
        private void okBtn_Click(object sender, EventArgs e) {
            {
                // With a count of zero nothing is written and the dialog only closes.
                int count = this.gridView.GetSelectedFieldCount();
                for (int i = 0; i < count; i++) {
                    GridField field = this.gridView.GetSelectedField(i);
                    // Rows form the outer loop and columns the inner one; GetCell still takes the
                    // column first.
                    for (int row = field.Top; row <= field.Bottom; row++) {
                        for (int col = field.Left; col <= field.Right; col++) {
                            JQGridCell cell = this.gridView.GridData.GetCell(col, row);
                            this.setCellProperty(cell);
                        }
                    }

                    // Cases follow the five items of editModelComboBox; the calendar item writes
                    // txedCalenderN and the dialog item writes txedAny to the whole range
                    // rectangle.
                    switch (this.editModelComboBox.SelectedIndex) {
                    case 0: {
                        this.gridView.SetEditorMode(field.Left, field.Top, field.Right, field.Bottom,
                                TxEditMode.txedDefault);
                        break;
                    }
                    case 1: {
                        this.gridView.SetEditorMode(field.Left, field.Top, field.Right, field.Bottom,
                                TxEditMode.txedList);
                        // The editor at the range's top-left corner is cast to ListEditor, made
                        // writable and given two sample entries; the explicit cast throws
                        // InvalidCastException if the grid returns another editor type.
                        ListEditor le = (ListEditor) this.gridView.GetEitor(field.Left, field.Top);
                        le.ReadOnly = false;
                        le.Add("选项1");
                        le.Add("选项2");
                        break;
                    }
                    case 2: {
                        this.gridView.SetEditorMode(field.Left, field.Top, field.Right, field.Bottom,
                                TxEditMode.txedTree);
                        // Add returns the handle of the new node, and parent 0 adds at top level,
                        // so three top-level nodes are built and children are attached under the
                        // first two through itNode1 and itNode2.
                        TreeEditor te = (TreeEditor) this.gridView.GetEitor(field.Left, field.Top);
                        te.ShowLineCount = 10;
                        int itNode1 = te.Add(0, "节点1");
                        int itNode2 = te.Add(0, "节点2");
                        te.Add(0, "节点3");
                        te.Add(itNode1, "节点11");
                        te.Add(itNode1, "节点12");
                        te.Add(itNode1, "节点13");
                        te.Add(itNode2, "节点21");
                        break;
                    }
                    case 3: {
                        this.gridView.SetEditorMode(field.Left, field.Top, field.Right, field.Bottom,
                                TxEditMode.txedCalenderN);
                        break;
                    }
                    case 4: {
                        this.gridView.SetEditorMode(field.Left, field.Top, field.Right, field.Bottom,
                                TxEditMode.txedAny);
                        break;
                    }
                    }
                }
            }
            // The form is hidden before DialogResult is set; setting DialogResult on a modally
            // shown form closes it.
            this.Visible = false;
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Writes every dialog setting into one cell: first the data type and its typed options,
        /// then alignment, text flags, font, colours, background, borders and the flags from the
        /// last tab. The cell is rewritten in full, not only where the user changed something. Any
        /// index with no matching case skips that property and leaves the cell's value in place.
        /// </summary>
        private void setCellProperty(JQGridCell cell) {
            int t = this.cellTypeListBox.SelectedIndex;
            switch (t) {
            case 0: {
                cell.DataType = TxCellDataType.txcdDefault;
                break;
            }
            case 1: {
                // DataType is assigned before ConvertToText, so the typed view is taken after the
                // type change.
                cell.DataType = TxCellDataType.txcdText;
                JQGridTextCell text = cell.ConvertToText();
                // Any index other than 1, including no selection, stores single-line.
                text.AllowMultiLine = this.multilineComboBox.SelectedIndex == 1;
                int caseIndex = this.captalComboBox.SelectedIndex;
                switch (caseIndex) {
                case 0: {
                    text.CharCase = TxCellTextCase.txtcDefault;
                    break;
                }
                case 1: {
                    text.CharCase = TxCellTextCase.txtcUpper;
                    break;
                }
                case 2: {
                    text.CharCase = TxCellTextCase.txtcLower;
                    break;
                }
                }

                text.MaxLength = (int) this.maxLengthSpinner.Value;
                break;
            }
            case 2: {
                cell.DataType = TxCellDataType.txcdNumber;
                JQGridNumberCell num = cell.ConvertToNumber();
                num.Decimal = (int) this.decimalSpinner.Value;
                num.Precision = (int) this.precisionSpinner.Value;
                // Encodes the twelve format indices as flags, the reverse of initPanels; 4, for
                // example, sets Chinese and big characters without thousands or percent. The
                // non-Chinese indices 0, 1, 6 and 7 leave BigChineseChar as it was.
                int numIndex = this.numberFormatComboBox.SelectedIndex;
                switch (numIndex) {
                case 0: {
                    num.ChineseNumber = false;
                    num.IsPercent = false;
                    num.ThoundsMark = false;
                    break;
                }
                case 1: {
                    num.ChineseNumber = false;
                    num.IsPercent = false;
                    num.ThoundsMark = true;
                    break;
                }
                case 2: {
                    num.ChineseNumber = true;
                    num.IsPercent = false;
                    num.ThoundsMark = false;
                    num.BigChineseChar = false;
                    break;
                }
                case 3: {
                    num.ChineseNumber = true;
                    num.IsPercent = false;
                    num.ThoundsMark = true;
                    num.BigChineseChar = false;
                    break;
                }
                case 4: {
                    num.ChineseNumber = true;
                    num.IsPercent = false;
                    num.ThoundsMark = false;
                    num.BigChineseChar = true;
                    break;
                }
                case 5: {
                    num.ChineseNumber = true;
                    num.IsPercent = false;
                    num.ThoundsMark = true;
                    num.BigChineseChar = true;
                    break;
                }
                case 6: {
                    num.ChineseNumber = false;
                    num.IsPercent = true;
                    num.ThoundsMark = false;
                    break;
                }
                case 7: {
                    num.ChineseNumber = false;
                    num.IsPercent = true;
                    num.ThoundsMark = true;
                    break;
                }
                case 8: {
                    num.ChineseNumber = true;
                    num.IsPercent = true;
                    num.ThoundsMark = false;
                    num.BigChineseChar = false;
                    break;
                }
                case 9: {
                    num.ChineseNumber = true;
                    num.IsPercent = true;
                    num.ThoundsMark = true;
                    num.BigChineseChar = false;
                    break;
                }
                case 10: {
                    num.ChineseNumber = true;
                    num.IsPercent = true;
                    num.ThoundsMark = false;
                    num.BigChineseChar = true;
                    break;
                }
                case 11: {
                    num.ChineseNumber = true;
                    num.IsPercent = true;
                    num.ThoundsMark = true;
                    num.BigChineseChar = true;
                    break;
                }
                }

                // Reverse of the negative-format index: bit 0 is the bracket flag and bit 1 the
                // warning flag, so 3 sets both.
                int negaIndex = this.negativeFormatComboBox.SelectedIndex;
                switch (negaIndex) {
                case 0: {
                    num.BracketNegative = false;
                    num.WarningNegative = false;
                    break;
                }
                case 1: {
                    num.BracketNegative = true;
                    num.WarningNegative = false;
                    break;
                }
                case 2: {
                    num.BracketNegative = false;
                    num.WarningNegative = true;
                    break;
                }
                case 3: {
                    num.BracketNegative = true;
                    num.WarningNegative = true;
                    break;
                }
                }

                break;
            }
            case 3: {
                cell.DataType = TxCellDataType.txcdCurrency;
                JQGridCurrencyCell ccell = cell.ConvertToCurrency();
                ccell.Decimal = (int) this.cDecimalSpinner.Value;
                ccell.Precision = (int) this.cPrecisionSpinner.Value;
                // Same twelve-way encoding as the number case, applied to the currency view.
                int cnumIndex = this.cNumberFormatComboBox.SelectedIndex;
                switch (cnumIndex) {
                case 0: {
                    ccell.ChineseNumber = false;
                    ccell.IsPercent = false;
                    ccell.ThoundsMark = false;
                    break;
                }
                case 1: {
                    ccell.ChineseNumber = false;
                    ccell.IsPercent = false;
                    ccell.ThoundsMark = true;
                    break;
                }
                case 2: {
                    ccell.ChineseNumber = true;
                    ccell.IsPercent = false;
                    ccell.ThoundsMark = false;
                    ccell.BigChineseChar = false;
                    break;
                }
                case 3: {
                    ccell.ChineseNumber = true;
                    ccell.IsPercent = false;
                    ccell.ThoundsMark = true;
                    ccell.BigChineseChar = false;
                    break;
                }
                case 4: {
                    ccell.ChineseNumber = true;
                    ccell.IsPercent = false;
                    ccell.ThoundsMark = false;
                    ccell.BigChineseChar = true;
                    break;
                }
                case 5: {
                    ccell.ChineseNumber = true;
                    ccell.IsPercent = false;
                    ccell.ThoundsMark = true;
                    ccell.BigChineseChar = true;
                    break;
                }
                case 6: {
                    ccell.ChineseNumber = false;
                    ccell.IsPercent = true;
                    ccell.ThoundsMark = false;
                    break;
                }
                case 7: {
                    ccell.ChineseNumber = false;
                    ccell.IsPercent = true;
                    ccell.ThoundsMark = true;
                    break;
                }
                case 8: {
                    ccell.ChineseNumber = true;
                    ccell.IsPercent = true;
                    ccell.ThoundsMark = false;
                    ccell.BigChineseChar = false;
                    break;
                }
                case 9: {
                    ccell.ChineseNumber = true;
                    ccell.IsPercent = true;
                    ccell.ThoundsMark = true;
                    ccell.BigChineseChar = false;
                    break;
                }
                case 10: {
                    ccell.ChineseNumber = true;
                    ccell.IsPercent = true;
                    ccell.ThoundsMark = false;
                    ccell.BigChineseChar = true;
                    break;
                }
                case 11: {
                    ccell.ChineseNumber = true;
                    ccell.IsPercent = true;
                    ccell.ThoundsMark = true;
                    ccell.BigChineseChar = true;
                    break;
                }
                }

                int cnegaIndex = this.cNegativeFormatComboBox.SelectedIndex;
                switch (cnegaIndex) {
                case 0: {
                    ccell.BracketNegative = false;
                    ccell.WarningNegative = false;
                    break;
                }
                case 1: {
                    ccell.BracketNegative = true;
                    ccell.WarningNegative = false;
                    break;
                }
                case 2: {
                    ccell.BracketNegative = false;
                    ccell.WarningNegative = true;
                    break;
                }
                case 3: {
                    ccell.BracketNegative = true;
                    ccell.WarningNegative = true;
                    break;
                }
                }

                // The combo index is stored unchanged as UnitIndex, mirroring initPanels.
                ccell.UnitIndex = this.cUnitTitleComboBox.SelectedIndex;
                int unitShowTypeIndex = this.cUnitShowTypeComboBox.SelectedIndex;
                switch (unitShowTypeIndex) {
                case 0: {
                    ccell.UnitShowType = TxUnitShowType.txustAfterNoSpace;
                    break;
                }
                case 1: {
                    ccell.UnitShowType = TxUnitShowType.txustAfterWithSpace;
                    break;
                }
                case 2: {
                    ccell.UnitShowType = TxUnitShowType.txustBeforeNoSpace;
                    break;
                }
                case 3: {
                    ccell.UnitShowType = TxUnitShowType.txustBeforeWithSpace;
                    break;
                }
                }

                ccell.ShowCurrencyBox = this.cBoxCheckBox.Checked;
                break;
            }
            case 4: {
                cell.DataType = TxCellDataType.txcdDateTime;
                break;
            }
            case 5: {
                cell.DataType = TxCellDataType.txcdGraphic;
                JQGridGraphicCell g = cell.ConvertToGraphic();
                // Link mode keeps only the path, while content mode has the cell load the file
                // through SaveGraphic. A COMException from that call is shown in a message box and
                // the loop over cells continues, so a failing call can raise one box per selected
                // cell; other exception types propagate to okBtn_Click. With neither radio
                // checked, no image data is written.
                if (this.restoreLinkRadionButton.Checked) {
                    g.Reference = this.imgPath.Text;
                } else if (this.restoreContentRadioButton.Checked) {
                    try {
                        g.SaveGraphic(this.imgPath.Text);
                    } catch (COMException com) {
                        MessageBox.Show(this, com.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }

                break;
            }
            case 6: {
                cell.DataType = TxCellDataType.txcdHotLink;
                JQGridHotLinkCell hotlink = cell.ConvertToHotLink();
                hotlink.Text = this.linkText.Text;
                hotlink.Reference = this.linkReference.Text;
                hotlink.Target = this.linkTargetWindow.Text;
                break;
            }
            }

            // If no radio in the group is checked, HorzAlign is left unchanged.
            if (this.HALeftRadioButton.Checked) {
                cell.HorzAlign = TxCellTextAlign.txtaLeft;
            } else if (this.HACenterRadioButton.Checked) {
                cell.HorzAlign = TxCellTextAlign.txtaCenter;
            } else if (this.HARightRadioButton.Checked) {
                cell.HorzAlign = TxCellTextAlign.txtaRight;
            } else if (this.HASparseRadioButton.Checked) {
                cell.HorzAlign = TxCellTextAlign.txtaSparse;
            } else if (this.HAJustifiedRadioButton.Checked) {
                cell.HorzAlign = TxCellTextAlign.txtaJustified;
            }

            // Top, center and bottom are written as Left, Center and Right, the same pairing that
            // init reads.
            if (this.VATopRadioButton.Checked) {
                cell.VertAlign = TxCellTextAlign.txtaLeft;
            } else if (this.VACenterRadioButton.Checked) {
                cell.VertAlign = TxCellTextAlign.txtaCenter;
            } else if (this.VABottomRadioButton.Checked) {
                cell.VertAlign = TxCellTextAlign.txtaRight;
            } else if (this.VASparseRadioButton.Checked) {
                cell.VertAlign = TxCellTextAlign.txtaSparse;
            } else if (this.VAJustifiedRadioButton.Checked) {
                cell.VertAlign = TxCellTextAlign.txtaJustified;
            }

            cell.Indent = (int) this.HindentSpinner.Value;
            cell.VertText = this.textVertCheckBox.Checked;
            cell.WrapLine = this.textWrapCheckBox.Checked;
            cell.FitFontSize = this.textShrinkCheckBox.Checked;
            // The font name comes from the text of the selected list item, and the size is parsed
            // from the selected size string, so "14" becomes 14.
            cell.FontName = this.fontNameList.Text;
            cell.FontSize = int.Parse(this.fontSizeList.Text);
            // Reverse of init's style index: bit 0 is bold and bit 1 italic.
            switch (this.fontStyleList.SelectedIndex) {
            case 0: {
                cell.FontBold = false;
                cell.FontItalic = false;
                break;
            }
            case 1: {
                cell.FontBold = true;
                cell.FontItalic = false;
                break;
            }
            case 2: {
                cell.FontBold = false;
                cell.FontItalic = true;
                break;
            }
            case 3: {
                cell.FontBold = true;
                cell.FontItalic = true;
                break;
            }
            }
            cell.FontUnderLine = this.fontUnderlineCheckBox.Checked;
            cell.FontStrikeOut = this.fontStrikeoutCheckBox.Checked;
            // Colour fields are packed by colorToUint, so any alpha from a ColorDialog is
            // discarded.
            cell.FontColor = this.colorToUint(this.fontColor);
            cell.BackColor = this.colorToUint(this.backgroundColor);
            cell.BackStyle = this.getBgStyleForListBox(this.backgroundStyleListBox);
            cell.LEdgeColor = this.colorToUint(this.leftBorderColor);
            cell.REdgeColor = this.colorToUint(this.rightBorderColor);
            cell.TEdgeColor = this.colorToUint(this.topBorderColor);
            cell.BEdgeColor = this.colorToUint(this.bottomBorderColor);
            cell.LEdgeStyle = this.getStyleFromCombo(this.leftBorderStyleComboBox);
            cell.REdgeStyle = this.getStyleFromCombo(this.rightBorderStyleComboBox);
            cell.TEdgeStyle = this.getStyleFromCombo(this.topBorderStyleComboBox);
            cell.BEdgeStyle = this.getStyleFromCombo(this.bottomBorderStyleComboBox);
            cell.SilverHead = this.silverHeadCheckBox.Checked;
            cell.EmptyCell = this.blankCheckBox.Checked;
            // The check boxes are restrictions, so both permissions are written inverted.
            cell.CanModify = !this.lockCellContentCheckBox.Checked;
            cell.CanSelect = !this.unselectableCheckBox.Checked;
        }

        /// <summary>
        /// Returns the background style at the list position, the reverse of the switch in init; -1
        /// or any unmatched index yields txbsNone.
        /// </summary>
        private TxCellBGStyle getBgStyleForListBox(ListBox lb) {
            switch (lb.SelectedIndex) {
            case 0: {
                return TxCellBGStyle.txbsNone;
            }
            case 1: {
                return TxCellBGStyle.txbsSolid;
            }
            case 2: {
                return TxCellBGStyle.txbsControlSolid;
            }
            case 3: {
                return TxCellBGStyle.txbsCross;
            }
            case 4: {
                return TxCellBGStyle.txbsXRules;
            }
            case 5: {
                return TxCellBGStyle.txbsPlusRules;
            }
            case 6: {
                return TxCellBGStyle.txbsDots;
            }
            case 7: {
                return TxCellBGStyle.txbsPlusDots;
            }
            case 8: {
                return TxCellBGStyle.txbsHorizon;
            }
            case 9: {
                return TxCellBGStyle.txbsVerticle;
            }
            case 10: {
                return TxCellBGStyle.txbsSlash;
            }
            case 11: {
                return TxCellBGStyle.txbsBackslash;
            }
            case 12: {
                return TxCellBGStyle.txbsWideUpwardDiagonals;
            }
            case 13: {
                return TxCellBGStyle.txbsWideDownwardDiagonals;
            }
            case 14: {
                return TxCellBGStyle.txbsChopDash;
            }
            case 15: {
                return TxCellBGStyle.txbsChopDot;
            }
            case 16: {
                return TxCellBGStyle.txbsChopDot1;
            }
            case 17: {
                return TxCellBGStyle.txbsChopDot2;
            }
            case 18: {
                return TxCellBGStyle.txbsChopDot3;
            }
            case 19: {
                return TxCellBGStyle.txbsChopDot4;
            }
            case 20: {
                return TxCellBGStyle.txbsChopDot5;
            }
            case 21: {
                return TxCellBGStyle.txbsChopDot6;
            }
            case 22: {
                return TxCellBGStyle.txbsChopDot7;
            }
            case 23: {
                return TxCellBGStyle.txbsChopDot8;
            }
            case 24: {
                return TxCellBGStyle.txbsLattice;
            }
            case 25: {
                return TxCellBGStyle.txbsPlusTiles;
            }
            case 26: {
                return TxCellBGStyle.txbsHorizonTiles;
            }
            case 27: {
                return TxCellBGStyle.txbsVerticleTiles;
            }
            case 28: {
                return TxCellBGStyle.txbsLTUp;
            }
            case 29: {
                return TxCellBGStyle.txbsLTUp2;
            }
            case 30: {
                return TxCellBGStyle.txbsLTDown;
            }
            case 31: {
                return TxCellBGStyle.txbsLTDown2;
            }
            default: {
                return TxCellBGStyle.txbsNone;
            }
            }

        }

        /// <summary>
        /// Reverse of initBorderStyleCombo; no selection (-1) or an unmatched index yields
        /// txesDefault.
        /// </summary>
        private TxCellEdgeStyle getStyleFromCombo(ComboBox cb) {
            switch (cb.SelectedIndex) {
                case 0: {
                    return TxCellEdgeStyle.txesDefault;
                }
                case 1: {
                    return TxCellEdgeStyle.txesNone;
                }
                case 2: {
                    return TxCellEdgeStyle.txesSingle;
                }
                case 3: {
                    return TxCellEdgeStyle.txesDashed;
                }
                case 4: {
                    return TxCellEdgeStyle.txesDotted;
                }
                case 5: {
                    return TxCellEdgeStyle.txesDashDot;
                }
                case 6: {
                    return TxCellEdgeStyle.txesDashDotDot;
                }
                case 7: {
                    return TxCellEdgeStyle.txesConnected;
                }
                case 8: {
                    return TxCellEdgeStyle.txesDashedWide;
                }
                case 9: {
                    return TxCellEdgeStyle.txesDottedWide;
                }
                case 10: {
                    return TxCellEdgeStyle.txesDouble;
                }
                case 11: {
                    return TxCellEdgeStyle.txesDoubleDashed;
                }
                case 12: {
                    return TxCellEdgeStyle.txesDoubleDotted;
                }
                case 13: {
                    return TxCellEdgeStyle.txesTriple;
                }
                case 14: {
                    return TxCellEdgeStyle.txesTripleDashed;
                }
                case 15: {
                    return TxCellEdgeStyle.txesTripleDotted;
                }
                default: {
                    return TxCellEdgeStyle.txesDefault;
                }
            }
        }

        /// <summary>
        /// Disposes the components container when present, then lets the base class dispose the
        /// form and its child controls.
        /// </summary>
        protected override void  Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }
        /// <summary>
        /// Creates and lays out every control. The item order of each list and combo here fixes the
        /// index mappings used throughout the class, so reordering items changes which enum value a
        /// position stands for. okBtn is the AcceptButton, so Enter runs okBtn_Click; cancelBtn is
        /// the CancelButton and carries DialogResult Cancel, so Esc or a click closes the form
        /// without touching the grid. Only cellTypeListBox has a change handler wired up; the other
        /// combos are read when OK is pressed.
        /// </summary>
        void InitializeComponent() {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.okBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.cellTypePage = new System.Windows.Forms.TabPage();
            this.editModelComboBox = new System.Windows.Forms.ComboBox();
            this.label19 = new System.Windows.Forms.Label();
            this.typeOptionGroupBox = new System.Windows.Forms.GroupBox();
            this.hyperlinkPanel = new System.Windows.Forms.Panel();
            this.linkTargetWindow = new System.Windows.Forms.ComboBox();
            this.label18 = new System.Windows.Forms.Label();
            this.linkReference = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.linkText = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.imagePanel = new System.Windows.Forms.Panel();
            this.openImgButton = new System.Windows.Forms.Button();
            this.imgPath = new System.Windows.Forms.TextBox();
            this.restoreContentRadioButton = new System.Windows.Forms.RadioButton();
            this.restoreLinkRadionButton = new System.Windows.Forms.RadioButton();
            this.dateTimePanel = new System.Windows.Forms.Panel();
            this.currencyPanel = new System.Windows.Forms.Panel();
            this.cBoxCheckBox = new System.Windows.Forms.CheckBox();
            this.cUnitShowTypeComboBox = new System.Windows.Forms.ComboBox();
            this.cUnitTitleComboBox = new System.Windows.Forms.ComboBox();
            this.cNegativeFormatComboBox = new System.Windows.Forms.ComboBox();
            this.cNumberFormatComboBox = new System.Windows.Forms.ComboBox();
            this.cPrecisionSpinner = new System.Windows.Forms.NumericUpDown();
            this.cDecimalSpinner = new System.Windows.Forms.NumericUpDown();
            this.label27 = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.numberPanel = new System.Windows.Forms.Panel();
            this.negativeFormatComboBox = new System.Windows.Forms.ComboBox();
            this.numberFormatComboBox = new System.Windows.Forms.ComboBox();
            this.precisionSpinner = new System.Windows.Forms.NumericUpDown();
            this.decimalSpinner = new System.Windows.Forms.NumericUpDown();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.textPanel = new System.Windows.Forms.Panel();
            this.maxLengthSpinner = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.captalComboBox = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.multilineComboBox = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.defaultPanel = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cellTypeListBox = new System.Windows.Forms.ListBox();
            this.cellAlignPage = new System.Windows.Forms.TabPage();
            this.textShrinkCheckBox = new System.Windows.Forms.CheckBox();
            this.textWrapCheckBox = new System.Windows.Forms.CheckBox();
            this.textVertCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.VAJustifiedRadioButton = new System.Windows.Forms.RadioButton();
            this.VASparseRadioButton = new System.Windows.Forms.RadioButton();
            this.VABottomRadioButton = new System.Windows.Forms.RadioButton();
            this.VACenterRadioButton = new System.Windows.Forms.RadioButton();
            this.VATopRadioButton = new System.Windows.Forms.RadioButton();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.HindentSpinner = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.HAJustifiedRadioButton = new System.Windows.Forms.RadioButton();
            this.HASparseRadioButton = new System.Windows.Forms.RadioButton();
            this.HARightRadioButton = new System.Windows.Forms.RadioButton();
            this.HACenterRadioButton = new System.Windows.Forms.RadioButton();
            this.HALeftRadioButton = new System.Windows.Forms.RadioButton();
            this.cellFontPage = new System.Windows.Forms.TabPage();
            this.fontColorButton = new System.Windows.Forms.Button();
            this.groupBox9 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.fontStrikeoutCheckBox = new System.Windows.Forms.CheckBox();
            this.fontUnderlineCheckBox = new System.Windows.Forms.CheckBox();
            this.fontStyleList = new System.Windows.Forms.ListBox();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.fontSizeList = new System.Windows.Forms.ListBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.fontNameList = new System.Windows.Forms.ListBox();
            this.cellBackgroundPage = new System.Windows.Forms.TabPage();
            this.groupBox11 = new System.Windows.Forms.GroupBox();
            this.backgroundStyleListBox = new System.Windows.Forms.ListBox();
            this.groupBox10 = new System.Windows.Forms.GroupBox();
            this.backgroundColorChooseButton = new System.Windows.Forms.Button();
            this.cellBorderPage = new System.Windows.Forms.TabPage();
            this.fBgLineCheckBox = new System.Windows.Forms.CheckBox();
            this.dBgLineCheckBox = new System.Windows.Forms.CheckBox();
            this.vertBgLineCheckBox = new System.Windows.Forms.CheckBox();
            this.horiBgLineCheckBox = new System.Windows.Forms.CheckBox();
            this.bottomBorderStyleComboBox = new System.Windows.Forms.ComboBox();
            this.topBorderStyleComboBox = new System.Windows.Forms.ComboBox();
            this.rightBorderStyleComboBox = new System.Windows.Forms.ComboBox();
            this.leftBorderStyleComboBox = new System.Windows.Forms.ComboBox();
            this.bottomBorderColorButton = new System.Windows.Forms.Button();
            this.topBorderColorButton = new System.Windows.Forms.Button();
            this.rightBorderColorButton = new System.Windows.Forms.Button();
            this.leftBorderColorButton = new System.Windows.Forms.Button();
            this.label25 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.cellOthersPage = new System.Windows.Forms.TabPage();
            this.cellStyleText = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.lockCellContentCheckBox = new System.Windows.Forms.CheckBox();
            this.unselectableCheckBox = new System.Windows.Forms.CheckBox();
            this.blankCheckBox = new System.Windows.Forms.CheckBox();
            this.silverHeadCheckBox = new System.Windows.Forms.CheckBox();
            this.fontColorDialog = new System.Windows.Forms.ColorDialog();
            this.backgroundColorDialog = new System.Windows.Forms.ColorDialog();
            this.leftBorderColorDialog = new System.Windows.Forms.ColorDialog();
            this.rightBorderColorDialog = new System.Windows.Forms.ColorDialog();
            this.topBorderColorDialog = new System.Windows.Forms.ColorDialog();
            this.bottomBorderColorDialog = new System.Windows.Forms.ColorDialog();
            this.openImageFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.tableLayoutPanel1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.cellTypePage.SuspendLayout();
            this.typeOptionGroupBox.SuspendLayout();
            this.hyperlinkPanel.SuspendLayout();
            this.imagePanel.SuspendLayout();
            this.currencyPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cPrecisionSpinner)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cDecimalSpinner)).BeginInit();
            this.numberPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.precisionSpinner)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.decimalSpinner)).BeginInit();
            this.textPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.maxLengthSpinner)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.cellAlignPage.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HindentSpinner)).BeginInit();
            this.cellFontPage.SuspendLayout();
            this.groupBox8.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.cellBackgroundPage.SuspendLayout();
            this.groupBox11.SuspendLayout();
            this.groupBox10.SuspendLayout();
            this.cellBorderPage.SuspendLayout();
            this.cellOthersPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.okBtn, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.cancelBtn, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.tabControl1, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 97.53086F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(442, 316);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // okBtn
            // 
            this.okBtn.Dock = System.Windows.Forms.DockStyle.Right;
            this.okBtn.Location = new System.Drawing.Point(151, 284);
            this.okBtn.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(60, 21);
            this.okBtn.TabIndex = 0;
            this.okBtn.Text = "确定(&O)";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.Dock = System.Windows.Forms.DockStyle.Left;
            this.cancelBtn.Location = new System.Drawing.Point(231, 284);
            this.cancelBtn.Margin = new System.Windows.Forms.Padding(10, 3, 3, 3);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(60, 21);
            this.cancelBtn.TabIndex = 1;
            this.cancelBtn.Text = "取消(&C)";
            this.cancelBtn.UseVisualStyleBackColor = true;
            // 
            // tabControl1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.tabControl1, 2);
            this.tabControl1.Controls.Add(this.cellTypePage);
            this.tabControl1.Controls.Add(this.cellAlignPage);
            this.tabControl1.Controls.Add(this.cellFontPage);
            this.tabControl1.Controls.Add(this.cellBackgroundPage);
            this.tabControl1.Controls.Add(this.cellBorderPage);
            this.tabControl1.Controls.Add(this.cellOthersPage);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(3, 10);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(436, 268);
            this.tabControl1.TabIndex = 2;
            // 
            // cellTypePage
            // 
            this.cellTypePage.Controls.Add(this.editModelComboBox);
            this.cellTypePage.Controls.Add(this.label19);
            this.cellTypePage.Controls.Add(this.typeOptionGroupBox);
            this.cellTypePage.Controls.Add(this.groupBox1);
            this.cellTypePage.Location = new System.Drawing.Point(4, 21);
            this.cellTypePage.Name = "cellTypePage";
            this.cellTypePage.Padding = new System.Windows.Forms.Padding(3);
            this.cellTypePage.Size = new System.Drawing.Size(428, 243);
            this.cellTypePage.TabIndex = 0;
            this.cellTypePage.Text = "类型";
            this.cellTypePage.UseVisualStyleBackColor = true;
            // 
            // editModelComboBox
            // 
            this.editModelComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.editModelComboBox.FormattingEnabled = true;
            this.editModelComboBox.Items.AddRange(new object[] {
            "默认",
            "下拉列表",
            "下拉树",
            "日历控件",
            "对话框"});
            this.editModelComboBox.Location = new System.Drawing.Point(185, 211);
            this.editModelComboBox.Name = "editModelComboBox";
            this.editModelComboBox.Size = new System.Drawing.Size(191, 20);
            this.editModelComboBox.TabIndex = 6;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(126, 215);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(53, 12);
            this.label19.TabIndex = 5;
            this.label19.Text = "编辑方式";
            // 
            // typeOptionGroupBox
            // 
            this.typeOptionGroupBox.Controls.Add(this.hyperlinkPanel);
            this.typeOptionGroupBox.Controls.Add(this.imagePanel);
            this.typeOptionGroupBox.Controls.Add(this.dateTimePanel);
            this.typeOptionGroupBox.Controls.Add(this.currencyPanel);
            this.typeOptionGroupBox.Controls.Add(this.numberPanel);
            this.typeOptionGroupBox.Controls.Add(this.textPanel);
            this.typeOptionGroupBox.Controls.Add(this.defaultPanel);
            this.typeOptionGroupBox.Location = new System.Drawing.Point(114, 6);
            this.typeOptionGroupBox.Name = "typeOptionGroupBox";
            this.typeOptionGroupBox.Size = new System.Drawing.Size(308, 197);
            this.typeOptionGroupBox.TabIndex = 1;
            this.typeOptionGroupBox.TabStop = false;
            this.typeOptionGroupBox.Text = "选项";
            // 
            // hyperlinkPanel
            // 
            this.hyperlinkPanel.Controls.Add(this.linkTargetWindow);
            this.hyperlinkPanel.Controls.Add(this.label18);
            this.hyperlinkPanel.Controls.Add(this.linkReference);
            this.hyperlinkPanel.Controls.Add(this.label17);
            this.hyperlinkPanel.Controls.Add(this.linkText);
            this.hyperlinkPanel.Controls.Add(this.label16);
            this.hyperlinkPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.hyperlinkPanel.Location = new System.Drawing.Point(3, 17);
            this.hyperlinkPanel.Name = "hyperlinkPanel";
            this.hyperlinkPanel.Size = new System.Drawing.Size(302, 177);
            this.hyperlinkPanel.TabIndex = 4;
            // 
            // linkTargetWindow
            // 
            this.linkTargetWindow.FormattingEnabled = true;
            this.linkTargetWindow.Items.AddRange(new object[] {
            "_blank",
            "_parent",
            "_self",
            "_top"});
            this.linkTargetWindow.Location = new System.Drawing.Point(25, 117);
            this.linkTargetWindow.Name = "linkTargetWindow";
            this.linkTargetWindow.Size = new System.Drawing.Size(234, 20);
            this.linkTargetWindow.TabIndex = 5;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(25, 101);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(77, 12);
            this.label18.TabIndex = 4;
            this.label18.Text = "链接目标窗口";
            // 
            // linkReference
            // 
            this.linkReference.Location = new System.Drawing.Point(25, 72);
            this.linkReference.Name = "linkReference";
            this.linkReference.Size = new System.Drawing.Size(234, 21);
            this.linkReference.TabIndex = 3;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(25, 56);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(53, 12);
            this.label17.TabIndex = 2;
            this.label17.Text = "链接目标";
            // 
            // linkText
            // 
            this.linkText.Location = new System.Drawing.Point(25, 27);
            this.linkText.Name = "linkText";
            this.linkText.Size = new System.Drawing.Size(234, 21);
            this.linkText.TabIndex = 1;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(25, 11);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(53, 12);
            this.label16.TabIndex = 0;
            this.label16.Text = "显示文字";
            // 
            // imagePanel
            // 
            this.imagePanel.Controls.Add(this.openImgButton);
            this.imagePanel.Controls.Add(this.imgPath);
            this.imagePanel.Controls.Add(this.restoreContentRadioButton);
            this.imagePanel.Controls.Add(this.restoreLinkRadionButton);
            this.imagePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imagePanel.Location = new System.Drawing.Point(3, 17);
            this.imagePanel.Name = "imagePanel";
            this.imagePanel.Size = new System.Drawing.Size(302, 177);
            this.imagePanel.TabIndex = 10;
            // 
            // openImgButton
            // 
            this.openImgButton.Location = new System.Drawing.Point(211, 61);
            this.openImgButton.Name = "openImgButton";
            this.openImgButton.Size = new System.Drawing.Size(75, 23);
            this.openImgButton.TabIndex = 3;
            this.openImgButton.Text = "打开...";
            this.openImgButton.UseVisualStyleBackColor = true;
            this.openImgButton.Click += new System.EventHandler(this.openImgButton_Click);
            // 
            // imgPath
            // 
            this.imgPath.Location = new System.Drawing.Point(25, 61);
            this.imgPath.Name = "imgPath";
            this.imgPath.Size = new System.Drawing.Size(178, 21);
            this.imgPath.TabIndex = 2;
            // 
            // restoreContentRadioButton
            // 
            this.restoreContentRadioButton.AutoSize = true;
            this.restoreContentRadioButton.Location = new System.Drawing.Point(25, 36);
            this.restoreContentRadioButton.Name = "restoreContentRadioButton";
            this.restoreContentRadioButton.Size = new System.Drawing.Size(95, 16);
            this.restoreContentRadioButton.TabIndex = 1;
            this.restoreContentRadioButton.TabStop = true;
            this.restoreContentRadioButton.Text = "存储图片内容";
            this.restoreContentRadioButton.UseVisualStyleBackColor = true;
            // 
            // restoreLinkRadionButton
            // 
            this.restoreLinkRadionButton.AutoSize = true;
            this.restoreLinkRadionButton.Location = new System.Drawing.Point(25, 11);
            this.restoreLinkRadionButton.Name = "restoreLinkRadionButton";
            this.restoreLinkRadionButton.Size = new System.Drawing.Size(95, 16);
            this.restoreLinkRadionButton.TabIndex = 0;
            this.restoreLinkRadionButton.TabStop = true;
            this.restoreLinkRadionButton.Text = "存储图片链接";
            this.restoreLinkRadionButton.UseVisualStyleBackColor = true;
            // 
            // dateTimePanel
            // 
            this.dateTimePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dateTimePanel.Location = new System.Drawing.Point(3, 17);
            this.dateTimePanel.Name = "dateTimePanel";
            this.dateTimePanel.Size = new System.Drawing.Size(302, 177);
            this.dateTimePanel.TabIndex = 8;
            // 
            // currencyPanel
            // 
            this.currencyPanel.Controls.Add(this.cBoxCheckBox);
            this.currencyPanel.Controls.Add(this.cUnitShowTypeComboBox);
            this.currencyPanel.Controls.Add(this.cUnitTitleComboBox);
            this.currencyPanel.Controls.Add(this.cNegativeFormatComboBox);
            this.currencyPanel.Controls.Add(this.cNumberFormatComboBox);
            this.currencyPanel.Controls.Add(this.cPrecisionSpinner);
            this.currencyPanel.Controls.Add(this.cDecimalSpinner);
            this.currencyPanel.Controls.Add(this.label27);
            this.currencyPanel.Controls.Add(this.label26);
            this.currencyPanel.Controls.Add(this.label12);
            this.currencyPanel.Controls.Add(this.label13);
            this.currencyPanel.Controls.Add(this.label14);
            this.currencyPanel.Controls.Add(this.label15);
            this.currencyPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.currencyPanel.Location = new System.Drawing.Point(3, 17);
            this.currencyPanel.Name = "currencyPanel";
            this.currencyPanel.Size = new System.Drawing.Size(302, 177);
            this.currencyPanel.TabIndex = 9;
            // 
            // cBoxCheckBox
            // 
            this.cBoxCheckBox.AutoSize = true;
            this.cBoxCheckBox.Location = new System.Drawing.Point(27, 157);
            this.cBoxCheckBox.Name = "cBoxCheckBox";
            this.cBoxCheckBox.Size = new System.Drawing.Size(84, 16);
            this.cBoxCheckBox.TabIndex = 6;
            this.cBoxCheckBox.Text = "显示金额框";
            this.cBoxCheckBox.UseVisualStyleBackColor = true;
            // 
            // cUnitShowTypeComboBox
            // 
            this.cUnitShowTypeComboBox.FormattingEnabled = true;
            this.cUnitShowTypeComboBox.Items.AddRange(new object[] {
            "￥ 123.45",
            "RMB 123.45",
            "123.45 RMB",
            "人民币 123.45"});
            this.cUnitShowTypeComboBox.Location = new System.Drawing.Point(84, 127);
            this.cUnitShowTypeComboBox.Name = "cUnitShowTypeComboBox";
            this.cUnitShowTypeComboBox.Size = new System.Drawing.Size(121, 20);
            this.cUnitShowTypeComboBox.TabIndex = 6;
            // 
            // cUnitTitleComboBox
            // 
            this.cUnitTitleComboBox.FormattingEnabled = true;
            this.cUnitTitleComboBox.Items.AddRange(new object[] {
            "无",
            "人民币元",
            "美元",
            "欧元",
            "日元",
            "港元",
            "英镑",
            "瑞士法郎",
            "俄罗斯卢布",
            "加拿大元"});
            this.cUnitTitleComboBox.Location = new System.Drawing.Point(84, 103);
            this.cUnitTitleComboBox.Name = "cUnitTitleComboBox";
            this.cUnitTitleComboBox.Size = new System.Drawing.Size(121, 20);
            this.cUnitTitleComboBox.TabIndex = 6;
            // 
            // cNegativeFormatComboBox
            // 
            this.cNegativeFormatComboBox.FormattingEnabled = true;
            this.cNegativeFormatComboBox.Items.AddRange(new object[] {
            "-123.10",
            "(123.10)",
            "-123.10(红色)",
            "(123.10)(红色)"});
            this.cNegativeFormatComboBox.Location = new System.Drawing.Point(84, 79);
            this.cNegativeFormatComboBox.Name = "cNegativeFormatComboBox";
            this.cNegativeFormatComboBox.Size = new System.Drawing.Size(121, 20);
            this.cNegativeFormatComboBox.TabIndex = 7;
            // 
            // cNumberFormatComboBox
            // 
            this.cNumberFormatComboBox.FormattingEnabled = true;
            this.cNumberFormatComboBox.Items.AddRange(new object[] {
            "9702.15",
            "9,702.15",
            "九七○二点一五",
            "九千七百○二点一五",
            "玖柒零贰点壹伍",
            "玖仟柒佰零贰点壹伍",
            "8.18%",
            "81.8‰",
            "百分之八点一八",
            "千分之八十一点八",
            "佰分之捌点壹捌",
            "仟分之捌拾壹点捌"});
            this.cNumberFormatComboBox.Location = new System.Drawing.Point(84, 55);
            this.cNumberFormatComboBox.Name = "cNumberFormatComboBox";
            this.cNumberFormatComboBox.Size = new System.Drawing.Size(121, 20);
            this.cNumberFormatComboBox.TabIndex = 6;
            // 
            // cPrecisionSpinner
            // 
            this.cPrecisionSpinner.Location = new System.Drawing.Point(84, 31);
            this.cPrecisionSpinner.Name = "cPrecisionSpinner";
            this.cPrecisionSpinner.Size = new System.Drawing.Size(120, 21);
            this.cPrecisionSpinner.TabIndex = 5;
            // 
            // cDecimalSpinner
            // 
            this.cDecimalSpinner.Location = new System.Drawing.Point(84, 7);
            this.cDecimalSpinner.Name = "cDecimalSpinner";
            this.cDecimalSpinner.Size = new System.Drawing.Size(120, 21);
            this.cDecimalSpinner.TabIndex = 4;
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(25, 131);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(53, 12);
            this.label27.TabIndex = 6;
            this.label27.Text = "符号显示";
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(25, 107);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(53, 12);
            this.label26.TabIndex = 6;
            this.label26.Text = "货币符号";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(25, 83);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(53, 12);
            this.label12.TabIndex = 3;
            this.label12.Text = "负数显示";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(25, 59);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(53, 12);
            this.label13.TabIndex = 2;
            this.label13.Text = "显示格式";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(25, 35);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(53, 12);
            this.label14.TabIndex = 1;
            this.label14.Text = "最大精度";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(25, 11);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(53, 12);
            this.label15.TabIndex = 0;
            this.label15.Text = "小 数 位";
            // 
            // numberPanel
            // 
            this.numberPanel.Controls.Add(this.negativeFormatComboBox);
            this.numberPanel.Controls.Add(this.numberFormatComboBox);
            this.numberPanel.Controls.Add(this.precisionSpinner);
            this.numberPanel.Controls.Add(this.decimalSpinner);
            this.numberPanel.Controls.Add(this.label11);
            this.numberPanel.Controls.Add(this.label10);
            this.numberPanel.Controls.Add(this.label9);
            this.numberPanel.Controls.Add(this.label8);
            this.numberPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.numberPanel.Location = new System.Drawing.Point(3, 17);
            this.numberPanel.Name = "numberPanel";
            this.numberPanel.Size = new System.Drawing.Size(302, 177);
            this.numberPanel.TabIndex = 6;
            // 
            // negativeFormatComboBox
            // 
            this.negativeFormatComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.negativeFormatComboBox.FormattingEnabled = true;
            this.negativeFormatComboBox.Items.AddRange(new object[] {
            "-123.10",
            "(123.10)",
            "-123.10(红色)",
            "(123.10)(红色)"});
            this.negativeFormatComboBox.Location = new System.Drawing.Point(84, 79);
            this.negativeFormatComboBox.Name = "negativeFormatComboBox";
            this.negativeFormatComboBox.Size = new System.Drawing.Size(121, 20);
            this.negativeFormatComboBox.TabIndex = 7;
            // 
            // numberFormatComboBox
            // 
            this.numberFormatComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.numberFormatComboBox.FormattingEnabled = true;
            this.numberFormatComboBox.Items.AddRange(new object[] {
            "9702.15",
            "9,702.15",
            "九七○二点一五",
            "九千七百○二点一五",
            "玖柒零贰点壹伍",
            "玖仟柒佰零贰点壹伍",
            "8.18%",
            "81.8‰",
            "百分之八点一八",
            "千分之八十一点八",
            "佰分之捌点壹捌",
            "仟分之捌拾壹点捌"});
            this.numberFormatComboBox.Location = new System.Drawing.Point(84, 55);
            this.numberFormatComboBox.Name = "numberFormatComboBox";
            this.numberFormatComboBox.Size = new System.Drawing.Size(121, 20);
            this.numberFormatComboBox.TabIndex = 6;
            // 
            // precisionSpinner
            // 
            this.precisionSpinner.Location = new System.Drawing.Point(84, 31);
            this.precisionSpinner.Name = "precisionSpinner";
            this.precisionSpinner.Size = new System.Drawing.Size(120, 21);
            this.precisionSpinner.TabIndex = 5;
            // 
            // decimalSpinner
            // 
            this.decimalSpinner.Location = new System.Drawing.Point(84, 7);
            this.decimalSpinner.Name = "decimalSpinner";
            this.decimalSpinner.Size = new System.Drawing.Size(120, 21);
            this.decimalSpinner.TabIndex = 4;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(25, 83);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(53, 12);
            this.label11.TabIndex = 3;
            this.label11.Text = "负数显示";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(25, 59);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(53, 12);
            this.label10.TabIndex = 2;
            this.label10.Text = "显示格式";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(25, 35);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(53, 12);
            this.label9.TabIndex = 1;
            this.label9.Text = "最大精度";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(25, 11);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(53, 12);
            this.label8.TabIndex = 0;
            this.label8.Text = "小 数 位";
            // 
            // textPanel
            // 
            this.textPanel.Controls.Add(this.maxLengthSpinner);
            this.textPanel.Controls.Add(this.label7);
            this.textPanel.Controls.Add(this.captalComboBox);
            this.textPanel.Controls.Add(this.label6);
            this.textPanel.Controls.Add(this.multilineComboBox);
            this.textPanel.Controls.Add(this.label5);
            this.textPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textPanel.Location = new System.Drawing.Point(3, 17);
            this.textPanel.Name = "textPanel";
            this.textPanel.Size = new System.Drawing.Size(302, 177);
            this.textPanel.TabIndex = 0;
            // 
            // maxLengthSpinner
            // 
            this.maxLengthSpinner.Location = new System.Drawing.Point(85, 57);
            this.maxLengthSpinner.Maximum = new decimal(new int[] {
            100000000,
            0,
            0,
            0});
            this.maxLengthSpinner.Name = "maxLengthSpinner";
            this.maxLengthSpinner.Size = new System.Drawing.Size(120, 21);
            this.maxLengthSpinner.TabIndex = 5;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(25, 61);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(53, 12);
            this.label7.TabIndex = 4;
            this.label7.Text = "最大长度";
            // 
            // captalComboBox
            // 
            this.captalComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.captalComboBox.FormattingEnabled = true;
            this.captalComboBox.Items.AddRange(new object[] {
            "大小写都允许",
            "转换成大写",
            "转换成小写"});
            this.captalComboBox.Location = new System.Drawing.Point(84, 32);
            this.captalComboBox.Name = "captalComboBox";
            this.captalComboBox.Size = new System.Drawing.Size(121, 20);
            this.captalComboBox.TabIndex = 3;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(25, 36);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(53, 12);
            this.label6.TabIndex = 2;
            this.label6.Text = "大 小 写";
            // 
            // multilineComboBox
            // 
            this.multilineComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.multilineComboBox.FormattingEnabled = true;
            this.multilineComboBox.Items.AddRange(new object[] {
            "不接受多行文字",
            "接受多行文字"});
            this.multilineComboBox.Location = new System.Drawing.Point(84, 7);
            this.multilineComboBox.Name = "multilineComboBox";
            this.multilineComboBox.Size = new System.Drawing.Size(121, 20);
            this.multilineComboBox.TabIndex = 1;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(25, 11);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 12);
            this.label5.TabIndex = 0;
            this.label5.Text = "多行文字";
            // 
            // defaultPanel
            // 
            this.defaultPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.defaultPanel.Location = new System.Drawing.Point(3, 17);
            this.defaultPanel.Name = "defaultPanel";
            this.defaultPanel.Size = new System.Drawing.Size(302, 177);
            this.defaultPanel.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cellTypeListBox);
            this.groupBox1.Location = new System.Drawing.Point(6, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(102, 231);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "类型";
            // 
            // cellTypeListBox
            // 
            this.cellTypeListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cellTypeListBox.ItemHeight = 12;
            this.cellTypeListBox.Items.AddRange(new object[] {
            "默认",
            "文字",
            "数值",
            "货币",
            "时间日期",
            "图片",
            "链接",
            "布尔",
            "图表",
            "条形码",
            "自定义控件",
            "OLE控件"});
            this.cellTypeListBox.Location = new System.Drawing.Point(3, 17);
            this.cellTypeListBox.Name = "cellTypeListBox";
            this.cellTypeListBox.Size = new System.Drawing.Size(96, 208);
            this.cellTypeListBox.TabIndex = 0;
            this.cellTypeListBox.SelectedIndexChanged += new System.EventHandler(this.cellTypeListBox_SelectedIndexChanged);
            // 
            // cellAlignPage
            // 
            this.cellAlignPage.Controls.Add(this.textShrinkCheckBox);
            this.cellAlignPage.Controls.Add(this.textWrapCheckBox);
            this.cellAlignPage.Controls.Add(this.textVertCheckBox);
            this.cellAlignPage.Controls.Add(this.groupBox5);
            this.cellAlignPage.Controls.Add(this.groupBox4);
            this.cellAlignPage.Controls.Add(this.groupBox3);
            this.cellAlignPage.Location = new System.Drawing.Point(4, 21);
            this.cellAlignPage.Name = "cellAlignPage";
            this.cellAlignPage.Padding = new System.Windows.Forms.Padding(3);
            this.cellAlignPage.Size = new System.Drawing.Size(428, 243);
            this.cellAlignPage.TabIndex = 1;
            this.cellAlignPage.Text = "对齐";
            this.cellAlignPage.UseVisualStyleBackColor = true;
            // 
            // textShrinkCheckBox
            // 
            this.textShrinkCheckBox.AutoSize = true;
            this.textShrinkCheckBox.Location = new System.Drawing.Point(292, 59);
            this.textShrinkCheckBox.Name = "textShrinkCheckBox";
            this.textShrinkCheckBox.Size = new System.Drawing.Size(96, 16);
            this.textShrinkCheckBox.TabIndex = 5;
            this.textShrinkCheckBox.Text = "缩小字体填充";
            this.textShrinkCheckBox.UseVisualStyleBackColor = true;
            // 
            // textWrapCheckBox
            // 
            this.textWrapCheckBox.AutoSize = true;
            this.textWrapCheckBox.Location = new System.Drawing.Point(292, 37);
            this.textWrapCheckBox.Name = "textWrapCheckBox";
            this.textWrapCheckBox.Size = new System.Drawing.Size(96, 16);
            this.textWrapCheckBox.TabIndex = 4;
            this.textWrapCheckBox.Text = "文字折行显示";
            this.textWrapCheckBox.UseVisualStyleBackColor = true;
            // 
            // textVertCheckBox
            // 
            this.textVertCheckBox.AutoSize = true;
            this.textVertCheckBox.Location = new System.Drawing.Point(292, 15);
            this.textVertCheckBox.Name = "textVertCheckBox";
            this.textVertCheckBox.Size = new System.Drawing.Size(96, 16);
            this.textVertCheckBox.TabIndex = 3;
            this.textVertCheckBox.Text = "文字纵向显示";
            this.textVertCheckBox.UseVisualStyleBackColor = true;
            // 
            // groupBox5
            // 
            this.groupBox5.Location = new System.Drawing.Point(6, 170);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(416, 67);
            this.groupBox5.TabIndex = 2;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "预览";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.VAJustifiedRadioButton);
            this.groupBox4.Controls.Add(this.VASparseRadioButton);
            this.groupBox4.Controls.Add(this.VABottomRadioButton);
            this.groupBox4.Controls.Add(this.VACenterRadioButton);
            this.groupBox4.Controls.Add(this.VATopRadioButton);
            this.groupBox4.Location = new System.Drawing.Point(140, 6);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(131, 158);
            this.groupBox4.TabIndex = 1;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "垂直对齐";
            // 
            // VAJustifiedRadioButton
            // 
            this.VAJustifiedRadioButton.AutoSize = true;
            this.VAJustifiedRadioButton.Location = new System.Drawing.Point(6, 104);
            this.VAJustifiedRadioButton.Name = "VAJustifiedRadioButton";
            this.VAJustifiedRadioButton.Size = new System.Drawing.Size(71, 16);
            this.VAJustifiedRadioButton.TabIndex = 4;
            this.VAJustifiedRadioButton.TabStop = true;
            this.VAJustifiedRadioButton.Text = "两端对齐";
            this.VAJustifiedRadioButton.UseVisualStyleBackColor = true;
            // 
            // VASparseRadioButton
            // 
            this.VASparseRadioButton.AutoSize = true;
            this.VASparseRadioButton.Location = new System.Drawing.Point(6, 83);
            this.VASparseRadioButton.Name = "VASparseRadioButton";
            this.VASparseRadioButton.Size = new System.Drawing.Size(71, 16);
            this.VASparseRadioButton.TabIndex = 3;
            this.VASparseRadioButton.TabStop = true;
            this.VASparseRadioButton.Text = "分散对齐";
            this.VASparseRadioButton.UseVisualStyleBackColor = true;
            // 
            // VABottomRadioButton
            // 
            this.VABottomRadioButton.AutoSize = true;
            this.VABottomRadioButton.Location = new System.Drawing.Point(6, 62);
            this.VABottomRadioButton.Name = "VABottomRadioButton";
            this.VABottomRadioButton.Size = new System.Drawing.Size(59, 16);
            this.VABottomRadioButton.TabIndex = 2;
            this.VABottomRadioButton.TabStop = true;
            this.VABottomRadioButton.Text = "下对齐";
            this.VABottomRadioButton.UseVisualStyleBackColor = true;
            // 
            // VACenterRadioButton
            // 
            this.VACenterRadioButton.AutoSize = true;
            this.VACenterRadioButton.Location = new System.Drawing.Point(6, 41);
            this.VACenterRadioButton.Name = "VACenterRadioButton";
            this.VACenterRadioButton.Size = new System.Drawing.Size(71, 16);
            this.VACenterRadioButton.TabIndex = 1;
            this.VACenterRadioButton.TabStop = true;
            this.VACenterRadioButton.Text = "居中对齐";
            this.VACenterRadioButton.UseVisualStyleBackColor = true;
            // 
            // VATopRadioButton
            // 
            this.VATopRadioButton.AutoSize = true;
            this.VATopRadioButton.Location = new System.Drawing.Point(6, 20);
            this.VATopRadioButton.Name = "VATopRadioButton";
            this.VATopRadioButton.Size = new System.Drawing.Size(59, 16);
            this.VATopRadioButton.TabIndex = 0;
            this.VATopRadioButton.TabStop = true;
            this.VATopRadioButton.Text = "上对齐";
            this.VATopRadioButton.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.HindentSpinner);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.HAJustifiedRadioButton);
            this.groupBox3.Controls.Add(this.HASparseRadioButton);
            this.groupBox3.Controls.Add(this.HARightRadioButton);
            this.groupBox3.Controls.Add(this.HACenterRadioButton);
            this.groupBox3.Controls.Add(this.HALeftRadioButton);
            this.groupBox3.Location = new System.Drawing.Point(6, 6);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(128, 158);
            this.groupBox3.TabIndex = 0;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "水平对齐";
            // 
            // HindentSpinner
            // 
            this.HindentSpinner.Location = new System.Drawing.Point(42, 126);
            this.HindentSpinner.Name = "HindentSpinner";
            this.HindentSpinner.Size = new System.Drawing.Size(51, 21);
            this.HindentSpinner.TabIndex = 6;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 130);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 12);
            this.label1.TabIndex = 5;
            this.label1.Text = "缩进";
            // 
            // HAJustifiedRadioButton
            // 
            this.HAJustifiedRadioButton.AutoSize = true;
            this.HAJustifiedRadioButton.Location = new System.Drawing.Point(6, 104);
            this.HAJustifiedRadioButton.Name = "HAJustifiedRadioButton";
            this.HAJustifiedRadioButton.Size = new System.Drawing.Size(71, 16);
            this.HAJustifiedRadioButton.TabIndex = 4;
            this.HAJustifiedRadioButton.TabStop = true;
            this.HAJustifiedRadioButton.Text = "两端对齐";
            this.HAJustifiedRadioButton.UseVisualStyleBackColor = true;
            // 
            // HASparseRadioButton
            // 
            this.HASparseRadioButton.AutoSize = true;
            this.HASparseRadioButton.Location = new System.Drawing.Point(6, 83);
            this.HASparseRadioButton.Name = "HASparseRadioButton";
            this.HASparseRadioButton.Size = new System.Drawing.Size(71, 16);
            this.HASparseRadioButton.TabIndex = 3;
            this.HASparseRadioButton.TabStop = true;
            this.HASparseRadioButton.Text = "分散对齐";
            this.HASparseRadioButton.UseVisualStyleBackColor = true;
            // 
            // HARightRadioButton
            // 
            this.HARightRadioButton.AutoSize = true;
            this.HARightRadioButton.Location = new System.Drawing.Point(6, 62);
            this.HARightRadioButton.Name = "HARightRadioButton";
            this.HARightRadioButton.Size = new System.Drawing.Size(59, 16);
            this.HARightRadioButton.TabIndex = 2;
            this.HARightRadioButton.TabStop = true;
            this.HARightRadioButton.Text = "右对齐";
            this.HARightRadioButton.UseVisualStyleBackColor = true;
            // 
            // HACenterRadioButton
            // 
            this.HACenterRadioButton.AutoSize = true;
            this.HACenterRadioButton.Location = new System.Drawing.Point(6, 41);
            this.HACenterRadioButton.Name = "HACenterRadioButton";
            this.HACenterRadioButton.Size = new System.Drawing.Size(71, 16);
            this.HACenterRadioButton.TabIndex = 1;
            this.HACenterRadioButton.TabStop = true;
            this.HACenterRadioButton.Text = "居中对齐";
            this.HACenterRadioButton.UseVisualStyleBackColor = true;
            // 
            // HALeftRadioButton
            // 
            this.HALeftRadioButton.AutoSize = true;
            this.HALeftRadioButton.Location = new System.Drawing.Point(6, 20);
            this.HALeftRadioButton.Name = "HALeftRadioButton";
            this.HALeftRadioButton.Size = new System.Drawing.Size(59, 16);
            this.HALeftRadioButton.TabIndex = 0;
            this.HALeftRadioButton.TabStop = true;
            this.HALeftRadioButton.Text = "左对齐";
            this.HALeftRadioButton.UseVisualStyleBackColor = true;
            // 
            // cellFontPage
            // 
            this.cellFontPage.Controls.Add(this.fontColorButton);
            this.cellFontPage.Controls.Add(this.groupBox9);
            this.cellFontPage.Controls.Add(this.label2);
            this.cellFontPage.Controls.Add(this.groupBox8);
            this.cellFontPage.Controls.Add(this.groupBox7);
            this.cellFontPage.Controls.Add(this.groupBox6);
            this.cellFontPage.Location = new System.Drawing.Point(4, 21);
            this.cellFontPage.Name = "cellFontPage";
            this.cellFontPage.Padding = new System.Windows.Forms.Padding(3);
            this.cellFontPage.Size = new System.Drawing.Size(428, 243);
            this.cellFontPage.TabIndex = 5;
            this.cellFontPage.Text = "字体";
            this.cellFontPage.UseVisualStyleBackColor = true;
            // 
            // fontColorButton
            // 
            this.fontColorButton.Location = new System.Drawing.Point(262, 135);
            this.fontColorButton.Name = "fontColorButton";
            this.fontColorButton.Size = new System.Drawing.Size(116, 23);
            this.fontColorButton.TabIndex = 5;
            this.fontColorButton.Text = "选择...";
            this.fontColorButton.UseVisualStyleBackColor = true;
            this.fontColorButton.Click += new System.EventHandler(this.fontColorButton_Click);
            // 
            // groupBox9
            // 
            this.groupBox9.Location = new System.Drawing.Point(191, 163);
            this.groupBox9.Name = "groupBox9";
            this.groupBox9.Size = new System.Drawing.Size(231, 74);
            this.groupBox9.TabIndex = 4;
            this.groupBox9.TabStop = false;
            this.groupBox9.Text = "预览";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(196, 140);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 3;
            this.label2.Text = "字体颜色";
            // 
            // groupBox8
            // 
            this.groupBox8.Controls.Add(this.fontStrikeoutCheckBox);
            this.groupBox8.Controls.Add(this.fontUnderlineCheckBox);
            this.groupBox8.Controls.Add(this.fontStyleList);
            this.groupBox8.Location = new System.Drawing.Point(290, 6);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new System.Drawing.Size(94, 125);
            this.groupBox8.TabIndex = 2;
            this.groupBox8.TabStop = false;
            this.groupBox8.Text = "字体样式";
            // 
            // fontStrikeoutCheckBox
            // 
            this.fontStrikeoutCheckBox.AutoSize = true;
            this.fontStrikeoutCheckBox.Location = new System.Drawing.Point(6, 97);
            this.fontStrikeoutCheckBox.Name = "fontStrikeoutCheckBox";
            this.fontStrikeoutCheckBox.Size = new System.Drawing.Size(60, 16);
            this.fontStrikeoutCheckBox.TabIndex = 2;
            this.fontStrikeoutCheckBox.Text = "删除线";
            this.fontStrikeoutCheckBox.UseVisualStyleBackColor = true;
            // 
            // fontUnderlineCheckBox
            // 
            this.fontUnderlineCheckBox.AutoSize = true;
            this.fontUnderlineCheckBox.Location = new System.Drawing.Point(6, 75);
            this.fontUnderlineCheckBox.Name = "fontUnderlineCheckBox";
            this.fontUnderlineCheckBox.Size = new System.Drawing.Size(60, 16);
            this.fontUnderlineCheckBox.TabIndex = 1;
            this.fontUnderlineCheckBox.Text = "下划线";
            this.fontUnderlineCheckBox.UseVisualStyleBackColor = true;
            // 
            // fontStyleList
            // 
            this.fontStyleList.FormattingEnabled = true;
            this.fontStyleList.ItemHeight = 12;
            this.fontStyleList.Items.AddRange(new object[] {
            "常规",
            "粗体",
            "斜体",
            "粗斜体"});
            this.fontStyleList.Location = new System.Drawing.Point(6, 17);
            this.fontStyleList.Name = "fontStyleList";
            this.fontStyleList.Size = new System.Drawing.Size(82, 52);
            this.fontStyleList.TabIndex = 0;
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.fontSizeList);
            this.groupBox7.Location = new System.Drawing.Point(195, 6);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(89, 125);
            this.groupBox7.TabIndex = 1;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "字体大小";
            // 
            // fontSizeList
            // 
            this.fontSizeList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fontSizeList.FormattingEnabled = true;
            this.fontSizeList.ItemHeight = 12;
            this.fontSizeList.Items.AddRange(new object[] {
            "8",
            "9",
            "10",
            "11",
            "12",
            "14",
            "16",
            "18",
            "20",
            "22",
            "24",
            "26",
            "28",
            "36",
            "48",
            "72"});
            this.fontSizeList.Location = new System.Drawing.Point(3, 17);
            this.fontSizeList.Name = "fontSizeList";
            this.fontSizeList.Size = new System.Drawing.Size(83, 100);
            this.fontSizeList.TabIndex = 0;
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.fontNameList);
            this.groupBox6.Location = new System.Drawing.Point(5, 6);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(180, 231);
            this.groupBox6.TabIndex = 0;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "字体名称";
            // 
            // fontNameList
            // 
            this.fontNameList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fontNameList.FormattingEnabled = true;
            this.fontNameList.ItemHeight = 12;
            this.fontNameList.Location = new System.Drawing.Point(3, 17);
            this.fontNameList.Name = "fontNameList";
            this.fontNameList.Size = new System.Drawing.Size(174, 208);
            this.fontNameList.TabIndex = 0;
            // 
            // cellBackgroundPage
            // 
            this.cellBackgroundPage.Controls.Add(this.groupBox11);
            this.cellBackgroundPage.Controls.Add(this.groupBox10);
            this.cellBackgroundPage.Location = new System.Drawing.Point(4, 21);
            this.cellBackgroundPage.Name = "cellBackgroundPage";
            this.cellBackgroundPage.Padding = new System.Windows.Forms.Padding(3);
            this.cellBackgroundPage.Size = new System.Drawing.Size(428, 243);
            this.cellBackgroundPage.TabIndex = 2;
            this.cellBackgroundPage.Text = "背景";
            this.cellBackgroundPage.UseVisualStyleBackColor = true;
            // 
            // groupBox11
            // 
            this.groupBox11.Controls.Add(this.backgroundStyleListBox);
            this.groupBox11.Location = new System.Drawing.Point(192, 6);
            this.groupBox11.Name = "groupBox11";
            this.groupBox11.Size = new System.Drawing.Size(220, 231);
            this.groupBox11.TabIndex = 1;
            this.groupBox11.TabStop = false;
            this.groupBox11.Text = "背景样式";
            // 
            // backgroundStyleListBox
            // 
            this.backgroundStyleListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.backgroundStyleListBox.FormattingEnabled = true;
            this.backgroundStyleListBox.ItemHeight = 12;
            this.backgroundStyleListBox.Items.AddRange(new object[] {
            "无背景 ",
            "单元格颜色实心填充 ",
            "控件背景色实心填充 ",
            "交叉斜线 ",
            "\"X\"规则排列 ",
            "\"+\"交叉排列 ",
            "规则排列的点阵 ",
            "交叉排列的点阵 ",
            "横线 ",
            "竖线 ",
            "反斜线 ",
            "斜线 ",
            "稀疏横线 ",
            "稀疏竖线 ",
            "横向点划线 ",
            "竖向点划线 ",
            "砖墙形图案 ",
            "树形图案 ",
            "草地图案 ",
            "小花朵图案 ",
            "小圆圈图案 ",
            "菱形图案 ",
            "斜十字架 ",
            "山形图案 ",
            "方格线 ",
            "交叉排列的方块 ",
            "横向斜排长方块 ",
            "竖向斜排长方块 ",
            "左上部凸起灰色单元 ",
            "四周凸起灰色单元 ",
            "左上部凹陷灰色单元 ",
            "四周凹陷灰色单元 "});
            this.backgroundStyleListBox.Location = new System.Drawing.Point(3, 17);
            this.backgroundStyleListBox.Name = "backgroundStyleListBox";
            this.backgroundStyleListBox.Size = new System.Drawing.Size(214, 208);
            this.backgroundStyleListBox.TabIndex = 0;
            // 
            // groupBox10
            // 
            this.groupBox10.Controls.Add(this.backgroundColorChooseButton);
            this.groupBox10.Location = new System.Drawing.Point(6, 6);
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.Size = new System.Drawing.Size(180, 231);
            this.groupBox10.TabIndex = 0;
            this.groupBox10.TabStop = false;
            this.groupBox10.Text = "背景颜色";
            // 
            // backgroundColorChooseButton
            // 
            this.backgroundColorChooseButton.Location = new System.Drawing.Point(47, 84);
            this.backgroundColorChooseButton.Name = "backgroundColorChooseButton";
            this.backgroundColorChooseButton.Size = new System.Drawing.Size(75, 23);
            this.backgroundColorChooseButton.TabIndex = 0;
            this.backgroundColorChooseButton.Text = "选择...";
            this.backgroundColorChooseButton.UseVisualStyleBackColor = true;
            this.backgroundColorChooseButton.Click += new System.EventHandler(this.backgroundColorChooseButton_Click);
            // 
            // cellBorderPage
            // 
            this.cellBorderPage.Controls.Add(this.fBgLineCheckBox);
            this.cellBorderPage.Controls.Add(this.dBgLineCheckBox);
            this.cellBorderPage.Controls.Add(this.vertBgLineCheckBox);
            this.cellBorderPage.Controls.Add(this.horiBgLineCheckBox);
            this.cellBorderPage.Controls.Add(this.bottomBorderStyleComboBox);
            this.cellBorderPage.Controls.Add(this.topBorderStyleComboBox);
            this.cellBorderPage.Controls.Add(this.rightBorderStyleComboBox);
            this.cellBorderPage.Controls.Add(this.leftBorderStyleComboBox);
            this.cellBorderPage.Controls.Add(this.bottomBorderColorButton);
            this.cellBorderPage.Controls.Add(this.topBorderColorButton);
            this.cellBorderPage.Controls.Add(this.rightBorderColorButton);
            this.cellBorderPage.Controls.Add(this.leftBorderColorButton);
            this.cellBorderPage.Controls.Add(this.label25);
            this.cellBorderPage.Controls.Add(this.label24);
            this.cellBorderPage.Controls.Add(this.label23);
            this.cellBorderPage.Controls.Add(this.label22);
            this.cellBorderPage.Controls.Add(this.label21);
            this.cellBorderPage.Controls.Add(this.label20);
            this.cellBorderPage.Controls.Add(this.label3);
            this.cellBorderPage.Location = new System.Drawing.Point(4, 21);
            this.cellBorderPage.Name = "cellBorderPage";
            this.cellBorderPage.Padding = new System.Windows.Forms.Padding(3);
            this.cellBorderPage.Size = new System.Drawing.Size(428, 243);
            this.cellBorderPage.TabIndex = 3;
            this.cellBorderPage.Text = "边框";
            this.cellBorderPage.UseVisualStyleBackColor = true;
            // 
            // fBgLineCheckBox
            // 
            this.fBgLineCheckBox.AutoSize = true;
            this.fBgLineCheckBox.Enabled = false;
            this.fBgLineCheckBox.Location = new System.Drawing.Point(151, 198);
            this.fBgLineCheckBox.Name = "fBgLineCheckBox";
            this.fBgLineCheckBox.Size = new System.Drawing.Size(84, 16);
            this.fBgLineCheckBox.TabIndex = 18;
            this.fBgLineCheckBox.Text = "背景反斜线";
            this.fBgLineCheckBox.UseVisualStyleBackColor = true;
            // 
            // dBgLineCheckBox
            // 
            this.dBgLineCheckBox.AutoSize = true;
            this.dBgLineCheckBox.Enabled = false;
            this.dBgLineCheckBox.Location = new System.Drawing.Point(151, 176);
            this.dBgLineCheckBox.Name = "dBgLineCheckBox";
            this.dBgLineCheckBox.Size = new System.Drawing.Size(72, 16);
            this.dBgLineCheckBox.TabIndex = 17;
            this.dBgLineCheckBox.Text = "背景斜线";
            this.dBgLineCheckBox.UseVisualStyleBackColor = true;
            // 
            // vertBgLineCheckBox
            // 
            this.vertBgLineCheckBox.AutoSize = true;
            this.vertBgLineCheckBox.Enabled = false;
            this.vertBgLineCheckBox.Location = new System.Drawing.Point(45, 198);
            this.vertBgLineCheckBox.Name = "vertBgLineCheckBox";
            this.vertBgLineCheckBox.Size = new System.Drawing.Size(72, 16);
            this.vertBgLineCheckBox.TabIndex = 16;
            this.vertBgLineCheckBox.Text = "背景纵线";
            this.vertBgLineCheckBox.UseVisualStyleBackColor = true;
            // 
            // horiBgLineCheckBox
            // 
            this.horiBgLineCheckBox.AutoSize = true;
            this.horiBgLineCheckBox.Enabled = false;
            this.horiBgLineCheckBox.Location = new System.Drawing.Point(45, 176);
            this.horiBgLineCheckBox.Name = "horiBgLineCheckBox";
            this.horiBgLineCheckBox.Size = new System.Drawing.Size(72, 16);
            this.horiBgLineCheckBox.TabIndex = 15;
            this.horiBgLineCheckBox.Text = "背景横线";
            this.horiBgLineCheckBox.UseVisualStyleBackColor = true;
            // 
            // bottomBorderStyleComboBox
            // 
            this.bottomBorderStyleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.bottomBorderStyleComboBox.FormattingEnabled = true;
            this.bottomBorderStyleComboBox.Items.AddRange(new object[] {
            "自动边框",
            "无边框",
            "单线边框",
            "虚线型单边框",
            "点线型单边框",
            "点划线型单边框",
            "双点划线型单边框",
            "两线连在一起",
            "虚线型宽线边框",
            "点线型宽线边框",
            "双线边框，两线隔开",
            "虚线型双线边框",
            "点线型双线边框",
            "三线边框",
            "虚线型三线边框",
            "点线型三线边框"});
            this.bottomBorderStyleComboBox.Location = new System.Drawing.Point(208, 139);
            this.bottomBorderStyleComboBox.Name = "bottomBorderStyleComboBox";
            this.bottomBorderStyleComboBox.Size = new System.Drawing.Size(121, 20);
            this.bottomBorderStyleComboBox.TabIndex = 14;
            // 
            // topBorderStyleComboBox
            // 
            this.topBorderStyleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.topBorderStyleComboBox.FormattingEnabled = true;
            this.topBorderStyleComboBox.Items.AddRange(new object[] {
            "自动边框",
            "无边框",
            "单线边框",
            "虚线型单边框",
            "点线型单边框",
            "点划线型单边框",
            "双点划线型单边框",
            "两线连在一起",
            "虚线型宽线边框",
            "点线型宽线边框",
            "双线边框，两线隔开",
            "虚线型双线边框",
            "点线型双线边框",
            "三线边框",
            "虚线型三线边框",
            "点线型三线边框"});
            this.topBorderStyleComboBox.Location = new System.Drawing.Point(208, 108);
            this.topBorderStyleComboBox.Name = "topBorderStyleComboBox";
            this.topBorderStyleComboBox.Size = new System.Drawing.Size(121, 20);
            this.topBorderStyleComboBox.TabIndex = 13;
            // 
            // rightBorderStyleComboBox
            // 
            this.rightBorderStyleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.rightBorderStyleComboBox.FormattingEnabled = true;
            this.rightBorderStyleComboBox.Items.AddRange(new object[] {
            "自动边框",
            "无边框",
            "单线边框",
            "虚线型单边框",
            "点线型单边框",
            "点划线型单边框",
            "双点划线型单边框",
            "两线连在一起",
            "虚线型宽线边框",
            "点线型宽线边框",
            "双线边框，两线隔开",
            "虚线型双线边框",
            "点线型双线边框",
            "三线边框",
            "虚线型三线边框",
            "点线型三线边框"});
            this.rightBorderStyleComboBox.Location = new System.Drawing.Point(208, 77);
            this.rightBorderStyleComboBox.Name = "rightBorderStyleComboBox";
            this.rightBorderStyleComboBox.Size = new System.Drawing.Size(121, 20);
            this.rightBorderStyleComboBox.TabIndex = 12;
            // 
            // leftBorderStyleComboBox
            // 
            this.leftBorderStyleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.leftBorderStyleComboBox.FormattingEnabled = true;
            this.leftBorderStyleComboBox.Items.AddRange(new object[] {
            "自动边框",
            "无边框",
            "单线边框",
            "虚线型单边框",
            "点线型单边框",
            "点划线型单边框",
            "双点划线型单边框",
            "两线连在一起",
            "虚线型宽线边框",
            "点线型宽线边框",
            "双线边框，两线隔开",
            "虚线型双线边框",
            "点线型双线边框",
            "三线边框",
            "虚线型三线边框",
            "点线型三线边框"});
            this.leftBorderStyleComboBox.Location = new System.Drawing.Point(208, 46);
            this.leftBorderStyleComboBox.Name = "leftBorderStyleComboBox";
            this.leftBorderStyleComboBox.Size = new System.Drawing.Size(121, 20);
            this.leftBorderStyleComboBox.TabIndex = 11;
            // 
            // bottomBorderColorButton
            // 
            this.bottomBorderColorButton.Location = new System.Drawing.Point(107, 138);
            this.bottomBorderColorButton.Name = "bottomBorderColorButton";
            this.bottomBorderColorButton.Size = new System.Drawing.Size(75, 23);
            this.bottomBorderColorButton.TabIndex = 10;
            this.bottomBorderColorButton.Text = "选择...";
            this.bottomBorderColorButton.UseVisualStyleBackColor = true;
            this.bottomBorderColorButton.Click += new System.EventHandler(this.bottomBorderColorButton_Click);
            // 
            // topBorderColorButton
            // 
            this.topBorderColorButton.Location = new System.Drawing.Point(107, 107);
            this.topBorderColorButton.Name = "topBorderColorButton";
            this.topBorderColorButton.Size = new System.Drawing.Size(75, 23);
            this.topBorderColorButton.TabIndex = 9;
            this.topBorderColorButton.Text = "选择...";
            this.topBorderColorButton.UseVisualStyleBackColor = true;
            this.topBorderColorButton.Click += new System.EventHandler(this.topBorderColorButton_Click);
            // 
            // rightBorderColorButton
            // 
            this.rightBorderColorButton.Location = new System.Drawing.Point(107, 76);
            this.rightBorderColorButton.Name = "rightBorderColorButton";
            this.rightBorderColorButton.Size = new System.Drawing.Size(75, 23);
            this.rightBorderColorButton.TabIndex = 8;
            this.rightBorderColorButton.Text = "选择...";
            this.rightBorderColorButton.UseVisualStyleBackColor = true;
            this.rightBorderColorButton.Click += new System.EventHandler(this.rightBorderColorButton_Click);
            // 
            // leftBorderColorButton
            // 
            this.leftBorderColorButton.Location = new System.Drawing.Point(107, 45);
            this.leftBorderColorButton.Name = "leftBorderColorButton";
            this.leftBorderColorButton.Size = new System.Drawing.Size(75, 23);
            this.leftBorderColorButton.TabIndex = 7;
            this.leftBorderColorButton.Text = "选择...";
            this.leftBorderColorButton.UseVisualStyleBackColor = true;
            this.leftBorderColorButton.Click += new System.EventHandler(this.leftBorderColorButton_Click);
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(43, 143);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(41, 12);
            this.label25.TabIndex = 6;
            this.label25.Text = "下边框";
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(43, 112);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(41, 12);
            this.label24.TabIndex = 5;
            this.label24.Text = "上边框";
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(43, 81);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(41, 12);
            this.label23.TabIndex = 4;
            this.label23.Text = "右边框";
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(43, 50);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(41, 12);
            this.label22.TabIndex = 3;
            this.label22.Text = "左边框";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(208, 19);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(53, 12);
            this.label21.TabIndex = 2;
            this.label21.Text = "边框样式";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(118, 19);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(53, 12);
            this.label20.TabIndex = 1;
            this.label20.Text = "边框颜色";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(51, 19);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(29, 12);
            this.label3.TabIndex = 0;
            this.label3.Text = "边框";
            // 
            // cellOthersPage
            // 
            this.cellOthersPage.Controls.Add(this.cellStyleText);
            this.cellOthersPage.Controls.Add(this.label4);
            this.cellOthersPage.Controls.Add(this.lockCellContentCheckBox);
            this.cellOthersPage.Controls.Add(this.unselectableCheckBox);
            this.cellOthersPage.Controls.Add(this.blankCheckBox);
            this.cellOthersPage.Controls.Add(this.silverHeadCheckBox);
            this.cellOthersPage.Location = new System.Drawing.Point(4, 21);
            this.cellOthersPage.Name = "cellOthersPage";
            this.cellOthersPage.Padding = new System.Windows.Forms.Padding(3);
            this.cellOthersPage.Size = new System.Drawing.Size(428, 243);
            this.cellOthersPage.TabIndex = 4;
            this.cellOthersPage.Text = "其它";
            this.cellOthersPage.UseVisualStyleBackColor = true;
            // 
            // cellStyleText
            // 
            this.cellStyleText.Location = new System.Drawing.Point(29, 159);
            this.cellStyleText.Name = "cellStyleText";
            this.cellStyleText.Size = new System.Drawing.Size(255, 21);
            this.cellStyleText.TabIndex = 4;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(27, 144);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(77, 12);
            this.label4.TabIndex = 1;
            this.label4.Text = "单元格样式：";
            // 
            // lockCellContentCheckBox
            // 
            this.lockCellContentCheckBox.AutoSize = true;
            this.lockCellContentCheckBox.Location = new System.Drawing.Point(29, 83);
            this.lockCellContentCheckBox.Name = "lockCellContentCheckBox";
            this.lockCellContentCheckBox.Size = new System.Drawing.Size(108, 16);
            this.lockCellContentCheckBox.TabIndex = 3;
            this.lockCellContentCheckBox.Text = "锁定单元格内容";
            this.lockCellContentCheckBox.UseVisualStyleBackColor = true;
            // 
            // unselectableCheckBox
            // 
            this.unselectableCheckBox.AutoSize = true;
            this.unselectableCheckBox.Location = new System.Drawing.Point(29, 61);
            this.unselectableCheckBox.Name = "unselectableCheckBox";
            this.unselectableCheckBox.Size = new System.Drawing.Size(108, 16);
            this.unselectableCheckBox.TabIndex = 2;
            this.unselectableCheckBox.Text = "禁止选择单元格";
            this.unselectableCheckBox.UseVisualStyleBackColor = true;
            // 
            // blankCheckBox
            // 
            this.blankCheckBox.AutoSize = true;
            this.blankCheckBox.Location = new System.Drawing.Point(29, 39);
            this.blankCheckBox.Name = "blankCheckBox";
            this.blankCheckBox.Size = new System.Drawing.Size(84, 16);
            this.blankCheckBox.TabIndex = 1;
            this.blankCheckBox.Text = "空白单元格";
            this.blankCheckBox.UseVisualStyleBackColor = true;
            // 
            // silverHeadCheckBox
            // 
            this.silverHeadCheckBox.AutoSize = true;
            this.silverHeadCheckBox.Location = new System.Drawing.Point(29, 17);
            this.silverHeadCheckBox.Name = "silverHeadCheckBox";
            this.silverHeadCheckBox.Size = new System.Drawing.Size(84, 16);
            this.silverHeadCheckBox.TabIndex = 0;
            this.silverHeadCheckBox.Text = "表头单元格";
            this.silverHeadCheckBox.UseVisualStyleBackColor = true;
            // 
            // openImageFileDialog
            // 
            this.openImageFileDialog.FileName = "openFileDialog1";
            // 
            // CellPorpDialog
            // 
            this.AcceptButton = this.okBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new System.Drawing.Size(442, 316);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CellPorpDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "单元格属性";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.cellTypePage.ResumeLayout(false);
            this.cellTypePage.PerformLayout();
            this.typeOptionGroupBox.ResumeLayout(false);
            this.hyperlinkPanel.ResumeLayout(false);
            this.hyperlinkPanel.PerformLayout();
            this.imagePanel.ResumeLayout(false);
            this.imagePanel.PerformLayout();
            this.currencyPanel.ResumeLayout(false);
            this.currencyPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cPrecisionSpinner)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cDecimalSpinner)).EndInit();
            this.numberPanel.ResumeLayout(false);
            this.numberPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.precisionSpinner)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.decimalSpinner)).EndInit();
            this.textPanel.ResumeLayout(false);
            this.textPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.maxLengthSpinner)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.cellAlignPage.ResumeLayout(false);
            this.cellAlignPage.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HindentSpinner)).EndInit();
            this.cellFontPage.ResumeLayout(false);
            this.cellFontPage.PerformLayout();
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.groupBox6.ResumeLayout(false);
            this.cellBackgroundPage.ResumeLayout(false);
            this.groupBox11.ResumeLayout(false);
            this.groupBox10.ResumeLayout(false);
            this.cellBorderPage.ResumeLayout(false);
            this.cellBorderPage.PerformLayout();
            this.cellOthersPage.ResumeLayout(false);
            this.cellOthersPage.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
