/*
 * Holds one grid cell's display and editing properties. Most flags and small codes are packed into
 * a 20-byte array as single bits, nibbles or bit groups, which are read and written through masks
 * and getBit/setBit, while colors, font name and size, dimensions and scripts are plain
 * properties. The cell content is the string CellData. Typed views (Float, Integer, Boolean) parse
 * or format it, and EditText and ShowText pass it through text, number or currency helpers chosen
 * by the DataType nibble. Images and links are also stored in CellData, as "TYPE:" plus Base64 or
 * "LINK:" plus Base64 of three strings. Span and visibility properties compare CellField with col
 * and row, so only the top-left cell of a merged area reports them. Equality and hashing use only
 * the byte array.
 */
using System;
using System.Text;

namespace CaltaFen.ROL.Query
{
    [Serializable]
	public class QueryCellProp
	{
		/// <summary>
		/// Codes stored in the DataType nibble. EditText, ShowText, parseShowText and parseEditText
		/// dispatch on the first three; the image and link setters write the last two.
		/// </summary>
		private const int CellTypeText = 1;
		private const int CellTypeNumber = 2;
		private const int CellTypeCurrency = 3;
		private const int CellTypeImageReference = 6;
		private const int CellTypeLink = 9;

		/// <summary>
		/// Colors that SilverHead assigns to the back and edge colors. BGR2RGB and RGB2BGR return
		/// negative values unchanged.
		/// </summary>
		private const int ColorButtonFace = -16777201;
		private const int ColorWindow = -16777211;
		private const int ColorGray = 8421504;

		/// <summary>
		/// Replaces the property array with 20 zero bytes. The constructor calls it, and so does
		/// the data getter whenever the backing field is null.
		/// </summary>
		private void  InitBlock()
		{
			data = new byte[20];
		}
		[System.Web.Script.Serialization.ScriptIgnore]
		public int ColSpan
		{
			get
			{
				// Returns 0 unless this cell is the top-left corner of its CellField; otherwise it
				// returns the width in columns. For example, left 2 and right 4 with col 2 and row
				// equal to top gives 3.
				com.miletra.grid.CellField area = this.CellField;
				if (area.left != col || area.top != row)
					return 0;
				return area.right - area.left + 1;
			}
		}
		[System.Web.Script.Serialization.ScriptIgnore]
		public int RowSpan
		{
			get
			{
				// Same corner rule as ColSpan, measured vertically: top 5 and bottom 5 gives 1.
				com.miletra.grid.CellField area = this.CellField;
				if (area.left != col || area.top != row)
					return 0;
				return area.bottom - area.top + 1;
			}
		}
		/// <summary>
		/// 单元格背景色 BackColor
		/// </summary>
		public int BackColor
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the same array that data holds, so writing into it changes the cell's flags
        /// directly.
        /// </summary>
        public byte[] PropData
        {
            get
            {
                return this.data;
            }
        }

		/// <summary>
		/// Virtual hook that most property setters call after changing the byte array; it does
		/// nothing in this class.
		/// </summary>
		public virtual void  dataChanged()
		{
		}
        /// <summary>
        /// 单元格背景风格 BackStyle
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public int BackStyle
		{
			get
			{
				// Low six bits of byte 2. The setter masks with 0xC0 to keep bit 7 (CanInput) and
				// bit 6 (CanModify): data[2] = 0xC1 with value 5 becomes 0xC5.
				return data[2] & 0x3F;
			}
			
			set
			{
				data[2] = (byte) ((data[2] & 0xC0) | (((byte) value) & 0x3F));
				dataChanged();
			}
			
		}
        /// <summary>
        /// 单元格底部线条色 BottomEdgeColor
        /// </summary>
		public int BEdgeColor
        {
            get;
            set;
        }

        /// <summary>
        /// 单元格底线风格 BottomEdgeStyle
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public int BEdgeStyle
		{
			get
			{
				// Low nibble of byte 10; values above 15 keep only their low four bits.
				return data[0xA] & 0xF;
			}
			
			set
			{
				data[0xA] = (byte) ((data[0xA] & 0xF0) | (((byte) value) & 0xF));
			}
			
		}
        /// <summary>
        /// 单元格是否可以交互输入 CanInput
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public bool CanInput
		{
			get
			{
				// Bit 7 of byte 2, which shares that byte with BackStyle's low six bits.
				return getBit(2, 7) == true;
			}
			
			set
			{
				setBit(2, 7, value);
			}
			
		}
        /// <summary>
        /// 单元格是否可以修改 CanModify
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public bool CanModify
		{
			get
			{
				return getBit(2, 6) == true;
			}
			
			set
			{
				setBit(2, 6, value);
			}
			
		}
        /// <summary>
        /// 单元格报表可读不影响编辑状态 CanRead
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public bool CanRead
		{
			get
			{
				return getBit(4, 7) == true;
			}
			
			set
			{
				setBit(4, 7, value);
				dataChanged();
			}
			
		}
        /// <summary>
        /// 单元格是否可以选择 CanSelect
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public bool CanSelect
		{
			get
			{
				return getBit(4, 6) == true;
			}
			
			set
			{
				setBit(4, 6, value);
				dataChanged();
			}
			
		}
        /// <summary>
        /// 单元格是否允许写入 CanWrite
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public bool CanWrite
		{
			get
			{
				return getBit(5, 7) == true;
			}
			
			set
			{
				setBit(5, 7, value);
				dataChanged();
			}
			
		}
        /// <summary>
        /// 单元格数据类型 DataType
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public int DataType
		{
			get
			{
				// High nibble of byte 3, with EditMode in the low nibble. Setting 6 stores 0x6 in
				// the high nibble and leaves EditMode untouched; values above 15 lose their high
				// bits.
				return (data[3] >> 4) & 0xF;
			}
			
			set
			{
				data[3] = (byte) ((data[3] & 0xF) | (((byte) value << 4) & 0xF0));
				dataChanged();
			}
			
		}
        /// <summary>
        /// 单元格是否跳到下一个单元格 EditJumpNext
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public bool EditJumpNext
		{
			get
			{
				return getBit(5, 6) == true;
			}
			
			set
			{
				setBit(5, 6, value);
				dataChanged();
			}
			
		}
		public string EditMask
        {
            get
            {
                return null;
            }
            set
            {
                
            }
        }
        /// <summary>
        /// 单元格编辑状态 EditMode
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public int EditMode
		{
			get
			{
				// Low nibble of byte 3; the setter keeps DataType in the high nibble via the 0xF0
				// mask.
				return data[3] & 0xF;
			}
			
			set
			{
				data[3] = (byte) ((data[3] & 0xF0) | (((byte) value) & 0xF));
				dataChanged();
			}
			
		}
        /// <summary>
        /// 空单元格 EmptyCell
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public bool EmptyCell
		{
			get
			{
				return getBit(6, 7) == true;
			}
			
			set
			{
				setBit(6, 7, value);
				dataChanged();
			}
			
		}
        /// <summary>
        /// 单元格大小是否适合字体 FitFontSize
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public bool FitFontSize
		{
			get
			{
				return getBit(6, 6) == true;
			}
			
			set
			{
				setBit(6, 6, value);
				dataChanged();
			}
			
		}
        /// <summary>
        /// 单元格字体加粗 FontBold
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public bool FontBold
		{
			get
			{
				return getBit(7, 7) == true;
			}
			
			set
			{
				setBit(7, 7, value);
				dataChanged();
			}
			
		}
        /// <summary>
        /// 字体颜色 FontColor
        /// </summary>
        public int FontColor
        {
            get;
            set;
        }

        /// <summary>
		/// 字体大小
		/// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public int FontHeight
		{
			get
			{
				// Converts points to pixels at 96 per 72 with integer division: FontSize 9 gives
				// 12, and 10 gives 13. Setting 13 stores 936 / 96 = 9, so a round trip can change
				// the value.
				return FontSize * 96 / 72;
			}
			set
			{
				this.FontSize = value * 72 / 96;
			}
			
		}
        /// <summary>
        /// 字体倾斜 FontItalic
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public bool FontItalic
		{
			get
			{
				return getBit(7, 6) == true;
			}
			
			set
			{
				setBit(7, 6, value);
				dataChanged();
			}
			
		}
        /// <summary>
        /// 字体名 FontName
        /// </summary>
		public string FontName
        {
            get;
            set;
        }

        /// <summary>
        /// 字体大小 FontSize
        /// </summary>
		public int FontSize
        {
            get;
            set;
        }

        /// <summary>
        /// 字体删除线 FontStrikeOut
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public bool FontStrikeOut
		{
			get
			{
				return getBit(7, 5) == true;
			}
			
			set
			{
				setBit(7, 5, value);
				dataChanged();
			}
			
		}
        /// <summary>
        /// 字体下划线 FontUnderLine
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public bool FontUnderLine
		{
			get
			{
				return getBit(7, 4) == true;
			}
			
			set
			{
				setBit(7, 4, value);
				dataChanged();
			}
			
		}
        /// <summary>
        /// 单元格数据水平方向对齐方式 HorzAlign
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public int HorzAlign
		{
			get
			{
				// Low three bits of byte 7. The 0xF8 mask keeps bits 4 to 7, which hold the four
				// font style flags.
				return data[7] & 0x7;
			}
			
			set
			{
				data[7] = (byte) ((data[7] & 0xF8) | (((byte) value) & 0x7));
				dataChanged();
			}
			
		}
        /// <summary>
        /// 输入法状态 ImeMode
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public int ImeMode
		{
			get
			{
				// Low three bits of byte 11; OutputKind lives in bits 4 and 5 of the same byte.
				return data[0xB] & 0x7;
			}
			
			set
			{
				data[0xB] = (byte) ((data[0xB] & 0xF8) | (((byte) value) & 0x7));
				dataChanged();
			}
			
		}
        /// <summary>
        /// 向右缩进 Indent
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public int Indent
		{
			get
			{
				// Low nibble of byte 1; the high nibble holds the four back-line flags used by
				// setBackLines.
				return data[1] & 0xF;
			}
			
			set
			{
				data[1] = (byte) ((data[1] & 0xF0) | (((byte) value) & 0xF));
				dataChanged();
			}
			
		}
        /// <summary>
        /// 允许多行编辑 MultiLine
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public bool MultiLine
		{
			get
			{
				return getBit(8, 7) == true;
			}
			
			set
			{
				setBit(8, 7, value);
				dataChanged();
			}
			
		}
        /// <summary>
        /// 单元格是否只读 ReadOnly
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public bool ReadOnly
		{
			get
			{
				// True when either CanModify or CanWrite is cleared; the property has no setter.
				return !CanModify || !CanWrite;
			}
			
		}
        /// <summary>
        /// 单元格右侧线条色 RightEdgeColor
        /// </summary>
		public int REdgeColor
        {
            get;
            set;
        }

        /// <summary>
        /// 单元格右侧线条风格 RightEdgeStyle
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public int REdgeStyle
		{
			get
			{
				// Low nibble of byte 9.
				return data[9] & 0xF;
			}
			
			set
			{
				data[9] = (byte) ((data[9] & 0xF0) | (((byte) value) & 0xF));
				dataChanged();
			}
			
		}
		public string ShowFormat
        {
            get
            {
                return null;
            }
            set
            {
                
            }
        }
        /// <summary>
        /// 表头标记 SilverHead
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public bool SilverHead
		{
			get
			{
				return getBit(8, 6) == true;
			}
			
			set
			{
				// Returns early when the flag already has this value, so colors a caller set
				// afterwards are not overwritten by assigning the same value again. Otherwise it
				// sets the bit and applies either the header style or the plain style. The left
				// and top edge colors go through the virtual setters.
				if (getBit(8, 6) == value)
					return ;
				setBit(8, 6, value);
				if (value)
				{
					//表头
					BackColor = ColorButtonFace;
					BackStyle = com.miletra.grid.BackStyles.TLRaised;
					setLEdgeColor(ColorGray);
					REdgeColor = ColorGray;
					setTEdgeColor(ColorGray);
					BEdgeColor = ColorGray;
				}
				else
				{
					//非表头
					BackColor = ColorWindow;
					BackStyle = com.miletra.grid.BackStyles.Auto;
					setLEdgeColor(ColorButtonFace);
					REdgeColor = ColorButtonFace;
					setTEdgeColor(ColorButtonFace);
					BEdgeColor = ColorButtonFace;
				}
				dataChanged();
			}
			
		}
        /// <summary>
        /// 单元格数据垂直方向对齐方式 VertAlign
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public int VertAlign
		{
			get
			{
				// Low three bits of byte 8. The upper bits hold MultiLine (7), SilverHead (6),
				// VertText (5) and WrapLine (4).
				return data[8] & 0x7;
			}
			
			set
			{
				data[8] = (byte) ((data[8] & 0xF8) | (((byte) value) & 0x7));
				dataChanged();
			}
			
		}

        /// <summary>
        /// 文本纵向排版 VertText
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public bool VertText
		{
			get
			{
				return getBit(8, 5) == true;
			}
			
			set
			{
				setBit(8, 5, value);
				dataChanged();
			}
			
		}
        /// <summary>
        /// 文本折行 WrapLine
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public bool WrapLine
		{
			get
			{
				return getBit(8, 4) == true;
			}
            
			set
			{
				setBit(8, 4, value);
				dataChanged();
			}
			
		}
        /// <summary>
        /// 布尔数据 Boolean
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public bool Boolean
		{
			get
			{
				// Reads CellData through JqLib.isBoolTrue. The setter stores Convert.ToString of
				// the bool, which is "True" or "False".
				return com.miletra.util.JqLib.isBoolTrue(this.CellData) == true;
			}
            
			set
			{
				this.CellData = Convert.ToString(value);
			}
			
		}
        /// <summary>
        /// 字符串数据 String
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public String String
		{
			get
			{
				return this.CellData;
			}
			
			set
			{
				this.CellData = value;
			}
			
		}
        /// <summary>
        /// 单元格底边界位置
        /// </summary>
		public int CellBottom
		{
			get
			{
				com.miletra.grid.CellField cellField = CellField;
				return cellField.bottom;
			}
		}
        /// <summary>
        /// 单元格字符串数据
        /// </summary>
		public String CellData
        {
            get;
            set;
        }

        /// <summary>
        /// 单元格区域
        /// </summary>
		public com.miletra.grid.CellField CellField
        {
            get;
            set;
        }
        /// <summary>
        /// 单元格高度
        /// </summary>
		public int CellHeight
        {
            get;
            set;
        }
        /// <summary>
        /// 单元格左边位置
        /// </summary>
		public int CellLeft
		{
			get
			{
				return CellField.left;
			}
		}
        /// <summary>
        /// 单元格右边界位置
        /// </summary>
		public int CellRight
		{
			get
			{
				com.miletra.grid.CellField cellField = CellField;
				return cellField.right;
			}
		}
        /// <summary>
        /// 单元格顶边界位置
        /// </summary>
		public int CellTop
		{
			get
			{
				return CellField.top;
			}
		}
        /// <summary>
        /// 单元格宽度
        /// </summary>
		public int CellWidth
        {
            get;
            set;
        }
        /// <summary>
        /// 列号
        /// </summary>
		public int ColNum
		{
			get
			{
				return col;
			}
			
			set
			{
				col = value;
			}
			
		}
        /// <summary>
        /// 列宽
        /// </summary>
		public int ColWidth
        {
            get;
            set;
        }
        /// <summary>
        /// 相邻单元格是否相连
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public bool HasConjection
		{
			get
			{
				com.miletra.grid.CellField cellField = CellField;
				// True when CellField covers more than one column or more than one row.
				return cellField.left != cellField.right || cellField.top != cellField.bottom;
			}
			set
			{
				
			}
		}
        /// <summary>
        /// 单元格是否为NULL IsNull
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public bool IsNull
		{
			get
			{
				// Null and empty content are kept apart: setting false stores an empty string, and
				// setting true stores null.
				return this.CellData == null;
			}
			set
			{
                this.CellData = value ? null : "";
			}
		}
        /// <summary>
        /// 单元格数据是否为零 IsZero
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public bool IsZero
		{
			get
			{
				// The non-short-circuit | evaluates Integer even for null content, which returns 0
				// anyway. Because Integer truncates and maps unparsable text to 0, both "0.5" and
				// "abc" count as zero.
				return IsNull | (Integer == 0);
			}
		}
        /// <summary>
        /// 行高
        /// </summary>
		public int RowHeight
        {
            get;
            set;
        }
        /// <summary>
        /// 行号
        /// </summary>
		public int RowNum
		{
			get
			{
				return row;
			}
			
			set
			{
				row = value;
			}
			
		}
        /// <summary>
        /// 可见 Visible
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public bool Visible
		{
			get
			{
				com.miletra.grid.CellField cellField = CellField;
				// True only for the top-left cell of the merge area; covered cells report false.
				return cellField.left == col && cellField.top == row;
			}
			set
			{
				
			}
		}
        /// <summary>
        /// 单元格数据类型输出类型 OutputKind
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public int OutputKind
		{
			get
			{
				// Bits 4 and 5 of byte 11. The 0xCF mask keeps ImeMode and the other bits, and 48
				// limits the shifted value to those two bits: value 2 stores 0x20.
				return (data[0xB] >> 4) & 0x3;
			}
			
			set
			{
				data[0xB] = (byte) ((data[0xB] & 0xCF) | (((byte) value << 4) & 48));
				dataChanged();
			}
			
		}
        /// <summary>
        /// CSS样式 CssClass
        /// </summary>
		public String CssClass
        {
            get;
            set;
        }

        /// <summary>
        /// 图片引用复合数据类型
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public String ImageReference
		{
			get
			{
				String value_Renamed = this.CellData;
				if (value_Renamed != null)
				{
					// IndexOf must be greater than 0, so a prefix is needed before the ':'. When
					// that prefix names an image format, the content is image data and null is
					// returned; any other content is returned as is.
					if (value_Renamed.IndexOf(':') > 0)
					{
						String type = value_Renamed.Substring(0, (value_Renamed.IndexOf(':')) - (0));
						type = type.ToUpper();
						if (type.Equals("JPG") || type.Equals("BMP") || type.Equals("GIF") || type.Equals("WMF") || type.Equals("PNG") || type.Equals("JPEG"))
						{
							//如果是图片数据类型则返回null
							value_Renamed = null;
						}
					}
				}
				
				return value_Renamed;
			}
			
			set
			{
				// DataType is set before the content, so the cell is typed as an image reference
				// whatever the string holds.
				DataType = CellTypeImageReference;
				this.CellData = value;
			}
			
		}
        /// <summary>
        /// 图像类型 ImageType
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public String ImageType
		{
			get
			{
				String value_Renamed = CellData;
				if (value_Renamed == null)
				{
					return null;
				}
				// Returns the uppercased text before the first ':'. A ':' at position 0 gives an
				// empty string, and content with no ':' gives null.
				int p = value_Renamed.IndexOf((Char) ':');
				if (p >= 0)
				{
					String t = value_Renamed.Substring(0, (p) - (0));
					return t.ToUpper();
				}
				return null;
			}
		}
        /// <summary>
        /// 数据标记
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public int DataFlag
		{
			get
			{
				// Low nibble of byte 12; DataFormat uses the high nibble of the same byte.
				return (data[0xC]) & 0xF;
			}
			
			set
			{
				data[0xC] = (byte) (((data[0xC]) & 0xF0) | (((byte) value) & 0xF));
				dataChanged();
			}
			
		}
        /// <summary>
        /// 数据格式
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public int DataFormat
		{
			get
			{
				// An unsigned shift of byte 12 by 4 yields its high nibble. The setter masks the
				// value to four bits before shifting it into place.
				return SupportClass.URShift(data[0xC], 4);
			}
			
			set
			{
				data[0xC] = (byte) ((((data[0xC]) & 0xF) | (((byte) ((byte) value & 0xF)) << 4)));
				dataChanged();
			}
			
		}
        /// <summary>
        /// 数据特性
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public int DataProperty
		{
			get
			{
				// Sixteen-bit value split over byte 13 (low) and byte 14 (high): 0x1234 is stored
				// as data[13] = 0x34 and data[14] = 0x12. The byte casts in the setter drop any
				// bits above 16.
				int prop = data[0xE];
				prop = prop << 8;
				prop = prop + data[0xD];
				return prop;
			}
			
			set
			{
				data[0xE] = (byte) (SupportClass.URShift(value, 8));
				data[0xD] = (byte) (value & 0xFF);
				dataChanged();
			}
			
		}
        /// <summary>
        /// 脚本
        /// </summary>
		public String Script
        {
            get;
            set;
        }

        /// <summary>
        /// 宽度
        /// </summary>
		public int Width
        {
            get;
            set;
        }

        /// <summary>
        /// 高度
        /// </summary>
		public int Height
        {
            get;
            set;
        }
        /// <summary>
        /// 编辑文本
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public String EditText
		{
			get
			{
				// Null content stays null. A CellDataProperty is built from the five format fields
				// on every read, and a helper matching DataType formats the text; other types
				// return the raw content.
				String value_Renamed = CellData;
				if (value_Renamed == null)
				{
					return null;
				}
				int q = DataType;
				com.miletra.grid.CellDataProperty p = new com.miletra.grid.CellDataProperty(DataType, DataFlag, EditMode, DataFormat, DataProperty);
				switch (q)
				{
                    case CellTypeText: 
                        return (new com.miletra.grid.TextCellProperty(p)).getEditText(value_Renamed);
                    case CellTypeNumber: 
                        return (new com.miletra.grid.NumberCellProperty(p)).getEditText(value_Renamed);
                    case CellTypeCurrency: 
                        return (new com.miletra.grid.CurrencyCellProperty(p)).getEditText(value_Renamed);
                    default: 
                        return value_Renamed;
                }
			}
            
			set
			{
				// Parsing uses the current DataType and format fields, so these must be set before
				// EditText or ShowText is assigned.
				CellData = parseEditText(value);
			}
			
		}
        /// <summary>
        /// 展示文本
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public String ShowText
		{
			get
			{
				// Same dispatch as EditText, but through each helper's display formatting.
				String value_Renamed = CellData;
				if (value_Renamed == null)
				{
					return null;
				}
				int q = DataType;
				com.miletra.grid.CellDataProperty p = new com.miletra.grid.CellDataProperty(DataType, DataFlag, EditMode, DataFormat, DataProperty);
				switch (q)
				{
                    case CellTypeText: 
                        return (new com.miletra.grid.TextCellProperty(p)).getShowText(value_Renamed);
                    case CellTypeNumber: 
                        return (new com.miletra.grid.NumberCellProperty(p)).getShowText(value_Renamed);
                    case CellTypeCurrency: 
                        return (new com.miletra.grid.CurrencyCellProperty(p)).getShowText(value_Renamed);
                    default: 
                        return value_Renamed;
                }
			}
            
			set
			{
				CellData = parseShowText(value);
			}
			
		}
        /// <summary>
        /// 浮点数 Float
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public double Float
		{
			get
			{
				// Null content reads as 0.0.
				String value_Renamed = CellData;
				if (value_Renamed == null)
				{
					return 0.0;
				}
                var sb = new StringBuilder();
                for (var i = 0; i < value_Renamed.Length; i++)
                {
                    var ci = value_Renamed[i];
                    // Every character other than digits, '.' and '-' is dropped. Example:
                    // "1,234.5" becomes 1234.5, while text such as "1.2.3" or "5-3" that still
                    // does not parse gives 0.
                    if (Char.IsDigit(ci) || ci == '.' || ci == '-') sb.Append(ci);
                }
                if (sb.Length == 0) return 0; 
                double result;
                return Double.TryParse(sb.ToString(), out result) ? result : 0;
			}
            
			set
			{
				CellData = Convert.ToString(value);
			}
			
		}
        /// <summary>
        /// 整数 Integer
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public int Integer
		{
			get
			{
				// Null content reads as 0.
				String value_Renamed = CellData;
				if (value_Renamed == null)
				{
					return 0;
				}
                var sb = new StringBuilder();
                for (var i = 0; i < value_Renamed.Length; i++)
                {
                    var ci = value_Renamed[i];
                    // Digits stop at the first '.', so the value is truncated: "12.9" gives 12. A
                    // value beyond the int range, or text that does not parse, gives 0.
                    if (Char.IsDigit(ci) || ci == '-') sb.Append(ci);
                    else if (ci == '.') break;
                }
                if (sb.Length == 0) return 0; 
                int result;
                return int.TryParse(sb.ToString(), out result) ? result : 0;
			}
            
			set
			{
				CellData = Convert.ToString(value);
			}
			
		}
        /// <summary>
        /// 时间
        /// </summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public double Time
		{
			get
			{
				// Parsed exactly like Float.
				return Float;
			}
            
			set
			{
				CellData = Convert.ToString(value);
			}
			
		}
        /// <summary>
        /// 构造函数
        /// </summary>
		public QueryCellProp()
		{
			// Allocates the 20 zero bytes; col and row start at 0 until set or init is called.
			InitBlock();
		}
		/// <summary>
		/// 转换颜色 C==>JAVA
		/// </summary>
		/// <param name="color"></param>
		/// <returns></returns>
		public static int BGR2RGB(int color)
		{
			// Swaps the lowest byte with the third byte and keeps the middle byte: 0x0000FF
			// becomes 0xFF0000. Bits 24 and above are dropped for non-negative input. RGB2BGR
			// performs the same swap.
			if (color < 0)
			{
				//负值直接返回
				return color;
			}
			int blue = (color & 0xff) << 16;
			int gGreen = (color & 0xff0000) >> 16;
			int gGRray = color & 0xff00;
			return blue | gGreen | gGRray;
		}
		
		/// <summary>
        /// 转换颜色 JAVA==>C
		/// </summary>
		/// <param name="color"></param>
		/// <returns></returns>
		public static int RGB2BGR(int color)
		{
			if (color < 0)
			{
				//负值直接返回
				return color;
			}
			int blue = (color & 0xff0000) >> 16;
			int gGreen = (color & 0xff) << 16;
			int gGRray = color & 0xff00;
			return blue | gGreen | gGRray;
		}
		
		public byte[] getImageData()
		{
			// Decodes the Base64 text after the first ':'. Returns null when there is no content
			// or no ':'.
			String value_Renamed = CellData;
			if (value_Renamed == null)
			{
				//无数据
				return null;
			}
			int p = value_Renamed.IndexOf((Char) ':');
			if (p >= 0)
			{
				//找到分隔符
				String t = value_Renamed.Substring(p + 1);
				return com.miletra.text.Base64.base64ToByteArray(t);
			}
			return null;
		}
        /// <summary>
        /// 设置图片信息，未指定扩展名时按JPG 格式保存
        /// </summary>
        /// <param name="data">图片数据</param>
        /// <param name="imgExtension">图片信息</param>
		public void  setImageData(byte[] data, String imgExtension)
		{
			// The extension is uppercased and defaults to JPG, so the content looks like "PNG:"
			// followed by Base64. DataType is set to the image code before the content is stored.
			String extension = (imgExtension == null || imgExtension.Length == 0) ? "JPG" : imgExtension.ToUpper();
			String imgStr = extension + ":" + com.miletra.text.Base64.byteArrayToBase64(data);
			DataType = CellTypeImageReference;
			CellData = imgStr;
		}
		
		public void  setBackLines(int cellBackStyle, bool value)
		{
			// Styles 0 to 3 map to bits 4 to 7 of byte 1. Other values change nothing, but
			// dataChanged still runs.
			if (cellBackStyle >= 0 && cellBackStyle <= 3)
			{
				setBit(1, cellBackStyle + 4, value);
			}
			dataChanged();
		}
		public bool getBackLines(int cellBackStyle)
		{
			return (cellBackStyle >= 0 && cellBackStyle <= 3 && getBit(1, cellBackStyle + 4)) == true;
		}
		// Styles 0 to 3 (bold, italic, underline, strikeout) are the font flags of byte 7 that
		// FontBold, FontItalic, FontUnderLine and FontStrikeOut use.
		private static readonly int[] FontStyleBits = { 7, 6, 4, 5 };
		public bool getFontStyle(int fontStyle)
		{
			// A style outside 0 to 3 reads as false.
			return (fontStyle >= 0 && fontStyle < 4 && getBit(7, FontStyleBits[fontStyle])) == true;
		}
		public void  setFontStyle(int fontStyle, bool value)
		{
			if (fontStyle >= 0 && fontStyle < 4)
			{
				setBit(7, FontStyleBits[fontStyle], value);
			}
			// dataChanged runs even when fontStyle is out of range and no bit was changed.
			dataChanged();
		}
		public int getLEdgeColor()
		{
			return 0;
		}
		public int getLEdgeStyle()
		{
			return 0;
		}
		virtual public void  setLEdgeColor(int value)
		{
			int colNum = col;
		}
		public int getTEdgeColor()
		{
			return 0;
		}
		public int getTEdgeStyle()
		{
			return 0;
		}
		virtual public void  setLEdgeStyle(int value)
		{
			int colNum = col;
		}
		virtual public void  setTEdgeColor(int value)
		{
			int rowNum = row;
		}
		virtual public void  setTEdgeStyle(int value)
		{
			int rowNum = row;
		}

        /// <summary>
        /// 设为链接数据类型，链接数据格式为: LINK:[Base64Encoding(text,<0>,reference,<0>,target,<0>)]
        /// </summary>
        /// <param name="text">链接文本</param>
        /// <param name="reference">链接引用</param>
        /// <param name="target">链接目标</param>
		public void setLinkInformation(String text, String reference, String target)
		{
			// Stores "LINK:" plus the Base64 form of the three strings and types the cell as a
			// link; a null encoding result leaves CellData null.
			DataType = CellTypeLink;
			String linkText = EncodeLinkInformation(text, reference, target);
			CellData = linkText;
		}

        /// <summary>
        /// 根据格式获取链接信息
        /// </summary>
        /// <returns></returns>
		public String[] getLinkInformation()
		{
			return DecodeLinkInformation(CellData);
		}
        /// <summary>
        /// 从链接文本中分解出链接信息
        /// </summary>
        /// <param name="linkValue">链接数据</param>
        /// <returns></returns>
		public static String[] DecodeLinkInformation(String linkValue)
		{
			// Always returns three entries. Null input leaves all three null. Input of five
			// characters or fewer, or input without a case-insensitive "LINK:" prefix, is returned
			// whole in entry 0.
			String[] linkInformation = new String[3];
			if (linkValue != null)
			{
				if (linkValue.Length <= 5)
				{
					linkInformation[0] = linkValue;
				}
				else
				{
					String head = linkValue.Substring(0, 5).ToUpper();
					if (!(head.Equals("LINK:") == false))
					{
                        //是链接格式
                        byte[] data = com.miletra.text.Base64.base64ToByteArray(linkValue.Substring(5));
						//按顺序解出来
                        var mis = new System.IO.MemoryStream(data, false);
						// Only errors while reading the three strings are handled here. In that
						// case the raw value goes into entry 0 and the other two entries are null.
						// The Base64 decoding above runs before this try.
						try
						{
                            using (var jis = new com.miletra.io.JavaReader(mis, Encoding.UTF8))
                            {
                                linkInformation[0] = jis.ReadString();
                                linkInformation[1] = jis.ReadString();
                                linkInformation[2] = jis.ReadString();
                            }
						}
						catch (System.Exception e)
						{
							linkInformation[0] = linkValue;
							linkInformation[1] = null;
							linkInformation[2] = null;
                            SupportClass.WriteStackTrace(e, Console.Error);
						}
					}
					else
					{
						linkInformation[0] = linkValue;
					}
				}
			}
			return linkInformation;
		}
        /// <summary>
        /// 从链接信息中构建链接文本
        /// </summary>
        /// <param name="text">链接文本</param>
        /// <param name="reference">链接引用</param>
        /// <param name="target">链接目标</param>
        /// <returns></returns>
		public static String EncodeLinkInformation(String text, String reference, String target)
		{
            // Writes text, reference and target in the order DecodeLinkInformation reads them
            // back, then encodes the written stream as Base64 after "LINK:". A StreamException
            // yields null.
            var bos = new System.IO.MemoryStream(1024);
            try
			{
                using (var jos = new com.miletra.io.JavaWriter(bos, Encoding.UTF8))
                {
                    jos.Write(text);
                    jos.Write(reference);
                    jos.Write(target);
                }

                var retText = com.miletra.text.Base64.byteArrayToBase64(bos.GetBuffer());
				return "LINK:" + retText;
			}
			catch (com.miletra.io.StreamException e)
			{
                SupportClass.WriteStackTrace(e, Console.Error);
				return null;
			}
		}
        /// <summary>
        /// 构造文本字符串
        /// </summary>
        /// <returns></returns>
		public override String ToString()
		{
            // Builds text such as "[3,5]:abc" from col, row and the raw content; null content adds
            // nothing after the colon.
            var sb = new System.Text.StringBuilder();
			sb.Append("[");
			sb.Append(col);
			sb.Append(",");
			sb.Append(row);
			sb.Append("]:");
			sb.Append(CellData);
			return sb.ToString();
		}
		
		/// <summary>
        /// 解析显示文本
		/// </summary>
		/// <param name="showText">显示文本</param>
		/// <returns></returns>
		public String parseShowText(String showText)
		{
			// Converts display text back into stored content using the helper for the current
			// DataType; other types return the text unchanged.
			int dataType = DataType;
			com.miletra.grid.CellDataProperty cdp = new com.miletra.grid.CellDataProperty(DataType, DataFlag, EditMode, DataFormat, DataProperty);
			switch(dataType)
			{
                case CellTypeText: 
                    return (new com.miletra.grid.TextCellProperty(cdp)).parseShowText(showText);
                case CellTypeNumber: 
                    return (new com.miletra.grid.NumberCellProperty(cdp)).parseShowText(showText);
                case CellTypeCurrency: 
                    return (new com.miletra.grid.CurrencyCellProperty(cdp)).parseShowText(showText);
            }
			return showText;
		}
        /// <summary>
        /// 解析编辑文本
        /// </summary>
        /// <param name="editText">编辑文本</param>
        /// <returns></returns>
		public String parseEditText(String editText)
		{
			// Same dispatch as parseShowText, for edit text.
			int dataType = DataType;
			com.miletra.grid.CellDataProperty cdp = new com.miletra.grid.CellDataProperty(DataType, DataFlag, EditMode, DataFormat, DataProperty);
			switch(dataType)
			{
                case CellTypeText: 
                    return (new com.miletra.grid.TextCellProperty(cdp)).parseEditText(editText);
                case CellTypeNumber: 
                    return (new com.miletra.grid.NumberCellProperty(cdp)).parseEditText(editText);
                case CellTypeCurrency: 
                    return (new com.miletra.grid.CurrencyCellProperty(cdp)).parseEditText(editText);
            }
			return editText;
		}
        /// <summary>
        /// Object方法
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
		public override bool Equals(Object obj)
		{
			// Equality compares only the property bytes, element by element, against a
			// com.miletra.grid.GridCell's PropData. Content, colors, fonts and position are not
			// compared.
			if (this == obj)
			{
				return true;
			}
			if (this == null || obj == null)
			{
				return false;
			}
			if (!(obj is com.miletra.grid.GridCell))
			{
				return false;
			}
			byte[] objProp = ((com.miletra.grid.GridCell) obj).PropData;
			if (data.Length != objProp.Length)
			{
				return false;
			}
			for (int i = 0; i < data.Length; i++)
			{
				if (data[i] != objProp[i])
				{
					return false;
				}
			}
			return true;
		}
        /// <summary>
        /// Object方法
        /// </summary>
        /// <returns></returns>
		public override int GetHashCode()
		{
			// Folds every property byte as hash * 37 + byte, wrapping on overflow in an unchecked
			// context. Leading bytes 1 and 2 give 39 after two steps.
			int hash = 0;
			for (int i = 0; i < data.Length; i++)
			{
				hash = 37 * hash + data[i];
			}
			return hash;
		}
		public com.miletra.grid.NumberCellPropertyIntf toNumberCell()
		{
			return null;
		}
		public com.miletra.grid.TextCellPropertyIntf toTextCell()
		{
			return null;
		}
		public com.miletra.grid.CurrencyCellPropertyIntf toCurrencyCell()
		{
			return null;
		}


        /// <summary>
        /// Backing array for data; it is allocated lazily when still null.
        /// </summary>
        private byte[] _data;

        /// <summary>
        /// 列位置
        /// </summary>
        public int col
        {
            get;
            set;
        }

        /// <summary>
        /// 属性数据
        /// </summary>
        public byte[] data
        {
            get
            {
                // A null backing array is replaced by 20 zero bytes on first read, so the bit
                // accessors always find an array.
                if (_data == null)
                {
                    InitBlock();
                }
                return _data;
            }
            set
            {
                _data = value;
            }
        }

        /// <summary>
        /// 行位置
        /// </summary>
        public int row
        {
            get;
            set;
        }

		/// <summary>
		/// 初始化
		/// </summary>
		/// <param name="aCol"></param>
		/// <param name="aRow"></param>
		public void  init(int aCol, int aRow)
		{
			
		}
		/// <summary>
		/// 初始化
		/// </summary>
		/// <param name="aCol"></param>
		/// <param name="aRow"></param>
		/// <param name="celldata"></param>
		public void  init(int aCol, int aRow, byte[] celldata)
		{
			// Copies exactly the first 20 bytes into the existing array, so a shorter source
			// throws; then it sets the position.
			for (int i = 0; i < 20; i++)
			{
				data[i] = celldata[i];
			}
			col = aCol;
			row = aRow;
		}

        /// <summary>
        ///  属性数据的字节数
        /// </summary>
        /// <returns></returns>
        public int GetByteCount()
        {
            // Matches the 20 bytes that InitBlock allocates and init copies.
            int count = 20;
            return count;
        }
		/// <summary>
		/// 获得属性
		/// </summary>
		/// <param name="bytePos"></param>
		/// <param name="bitPos"></param>
		/// <returns></returns>
		private bool getBit(int bytePos, int bitPos)
		{
			// Reads one bit: for byte 7 with bitPos 6, the value 0x40 gives true.
			return ((data[bytePos] >> bitPos) & 1) > 0;
		}
		/// <summary>
		/// 设置属性
		/// </summary>
		/// <param name="bytePos"></param>
		/// <param name="bitPos"></param>
		/// <param name="value"></param>
		private void  setBit(int bytePos, int bitPos, bool value)
		{
			// For bitPos 6 the mask is 0x40. Setting ORs it in, and clearing ANDs with its
			// complement, so the other bits are kept.
			byte compareValue = (byte) (1 << bitPos);
			if (value)
			{
				data[bytePos] = (byte) (data[bytePos] | compareValue);
			}
			else
			{
				data[bytePos] = (byte) (data[bytePos] & ~ (compareValue));
			}
		}
		/// <summary>
		/// 按字节返回Int
		/// </summary>
		/// <param name="b"></param>
		/// <returns></returns>
		private static int byteToInt(byte b)
		{
			if (b >= 0)
				return b;
			return (127 + System.Math.Abs((Int16) b));
		}
    }
}
