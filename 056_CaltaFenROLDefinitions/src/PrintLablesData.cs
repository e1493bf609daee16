/*
 * Holds a print layout (paper size, paper direction, four margins and a list of labels) and
 * converts it between a record stream, byte arrays, base64 text and XML. saveToStream writes a
 * header record, then edge, direction, size and label records, then an EOF record. loadFromStream
 * checks the header, resets the fields, then reads records until EOF and fills each field by
 * record identifier. The static byte and base64 helpers wrap those two methods in a MemoryStream
 * with a JavaWriter or JavaReader in a named charset, GBK unless another is given. The XML
 * builders render labels and page settings as text, and CreateDefaultLabelItems builds a standard
 * set of five labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using com.miletra.grid;
using com.miletra.io;
using com.miletra.text;
using System.Drawing;
using Font = com.miletra.grid.Font;

namespace CaltaFen.ROL.Definitions
{
    [Serializable]
    public class PrintLablesData
    {
        /// <summary>
        /// Default charset for every overload that does not take one. Bytes written in one charset
        /// must be read back with the same charset for string data to survive.
        /// </summary>
        public const string PrinttDataCharset = "GBK";
        /// <summary>
        /// Opening declaration shared by both XML builders.
        /// </summary>
        private const string StrHeader = @"<?xml version=""1.0"" encoding=""GB2312"" ?>";
        private const string StrLabelPrior = @"<labels>";
        private const string StrLabelRear = @"</labels>";
        private const string StrLabelContentPrior = @"<label ";
        private const string StrLabelContentRear = @"</label>";
        private const string StrPaperContentPrior = @"<pageInfo ";
        private const string StrPaperContentRear = @"</pageInfo>";

        /// <summary>
        /// Created once and exposed only through a getter, so callers edit this list in place, and
        /// clear() empties the same object instead of replacing it.
        /// </summary>
        private LabelItems _labels = new LabelItems();//标签列表
        private string _paperSize = "";//纸张大小
        /// <summary>
        /// Kept as a byte because the direction record writes and reads a single byte.
        /// PaperDirection casts it to and from the enum.
        /// </summary>
        private byte _paperDirection = 0;//纸张方向
        /// <summary>
        /// The four margins go into the stream in the order top, left, right, bottom.
        /// </summary>
        private int _tEdge = 0;//一维-Top
        private int _bEdge = 0;//一维-Bottom
        private int _rEdge = 0;//一维-Right
        private int _lEdge = 0;//一维-Left

        #region 属性集合
        public string PaperSize
        {
            get
            {
                return _paperSize;
            }
            set
            {
                _paperSize = value;
            }
        }

        /// <summary>
        /// Not part of the record stream and not reset by clear(). Only PrintData2PaperXML reads
        /// it, for the paper width and height.
        /// </summary>
        public Size Size { get; set; }

        public PaperDirection PaperDirection
        {
            get
            {
                return (PaperDirection)_paperDirection;
            }
            set
            {
                _paperDirection = (byte)value;

            }
        }

        public LabelItems Labels
        {
            get
            {
                return _labels;
            }
        }

        public int TEdge
        {
            get
            {
                return _tEdge;
            }
            set
            {
                _tEdge = value;
            }
        }

        public int BEdge
        {
            get
            {
                return _bEdge;
            }
            set
            {
                _bEdge = value;
            }
        }


        public int LEdge
        {
            get
            {
                return _lEdge;
            }
            set
            {
                _lEdge = value;
            }
        }


        public int Redge
        {
            get
            {
                return _rEdge;
            }
            set
            {
                _rEdge = value;
            }
        }
        #endregion

        #region 读写流
        /// <summary>
        /// May read the header twice. It first tries record format 1, which saveToStream uses for
        /// its header; if the four-character marker is not found, it reads again from the saved
        /// position in format 2. The int after the marker becomes the format for every later
        /// record, and saveToStream writes 2 there.
        /// </summary>
        public void loadFromStream(JavaReader reader)
        {
            BIFF biff = new BIFF();
            biff.TextEncoding = reader.TextEncoding;
            string str = "";
            int count = 0;
            long pos = reader.BaseStream.Position;
            BIFF.readBIFF(1, biff, reader);
            str = biff.Reader.ReadStringData(4);
            count = biff.Reader.ReadInt32();
            if (!PrintDataConst.BIFF_DATA_FLAG.Equals(str))
            {
                // The rewind is needed because the failed first attempt has already consumed
                // bytes.
                reader.BaseStream.Position = pos;
                BIFF.readBIFF(PrintDataConst.BIFF_DATA_VER_2, biff, reader);
                str = biff.Reader.ReadStringData(4);
                count = biff.Reader.ReadInt32();
                if (!PrintDataConst.BIFF_DATA_FLAG.Equals(str))
                {
                    // Thrown when neither header format yields the marker. Nothing has been
                    // cleared yet, so the object keeps its earlier values.
                    throw new StreamException("错误的文件格式");
                }
            }
            // Clearing first means that fields with no record in the stream end at their defaults,
            // not at values from an earlier load.
            this.clear();
            // The header written by saveToStream has identifier BIFF_Version, not EOF, so the loop
            // starts. Records whose identifiers have no case below are read and ignored.
            while (biff.Ident != PrintDataConst.BIFF_EOF)
            {
                BIFF.readBIFF(count, biff, reader);
                switch (biff.Ident)
                {
                    case PrintDataConst.BIFF_EDGE:
                        // Same order as saveToStream: top, left, right, bottom.
                        _tEdge = biff.Reader.ReadInt32();
                        _lEdge = biff.Reader.ReadInt32();
                        _rEdge = biff.Reader.ReadInt32();
                        _bEdge = biff.Reader.ReadInt32();
                        break;
                    case PrintDataConst.BIFF_PAGESDIRECTION:
                        _paperDirection = biff.Reader.ReadByte();
                        break;
                    case PrintDataConst.BIFF_PAGESIZE:
                        _paperSize = biff.Reader.ReadString();
                        break;
                    case PrintDataConst.BIFF_Labels:
                        // An empty label record leaves the list empty after clear().
                        if (biff.Size > 0)
                        {
                            _labels.loadFromStream(biff.DataStream);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Writes six records in a fixed order: header, edge, direction, paper size, labels and
        /// EOF. Only the header uses format 1; it carries the marker plus the int 2, which tells
        /// loadFromStream to read the remaining records in format 2.
        /// </summary>
        public void saveToStream(JavaWriter writer)
        {
            BIFF biff = new BIFF();
            biff.TextEncoding = writer.TextEncoding;
            biff.Ident = PrintDataConst.BIFF_Version;
            biff.Writer.WriteStringData(PrintDataConst.BIFF_DATA_FLAG);
            biff.Writer.Write(PrintDataConst.BIFF_DATA_VER_2);
            BIFF.writeBIFF(PrintDataConst.BIFF_DATA_VER, biff, writer);

            biff.Reset();
            biff.Ident = PrintDataConst.BIFF_EDGE;
            biff.Writer.Write(_tEdge);
            biff.Writer.Write(_lEdge);
            biff.Writer.Write(_rEdge);
            biff.Writer.Write(_bEdge);
            BIFF.writeBIFF(PrintDataConst.BIFF_DATA_VER_2, biff, writer);

            biff.Reset();
            biff.Ident = PrintDataConst.BIFF_PAGESDIRECTION;
            biff.Writer.Write(_paperDirection);
            BIFF.writeBIFF(PrintDataConst.BIFF_DATA_VER_2, biff, writer);

            biff.Reset();
            biff.Ident = PrintDataConst.BIFF_PAGESIZE;
            biff.Writer.Write(_paperSize);
            BIFF.writeBIFF(PrintDataConst.BIFF_DATA_VER_2, biff, writer);

            biff.Reset();
            biff.Ident = PrintDataConst.BIFF_Labels;
            // The labels serialise into this record's data stream before the record is written.
            _labels.saveToStream(biff.DataStream);
            BIFF.writeBIFF(PrintDataConst.BIFF_DATA_VER_2, biff, writer);

            biff.Reset();
            //writeEnd
            biff.Ident = PrintDataConst.BIFF_EOF;
            BIFF.writeBIFF(PrintDataConst.BIFF_DATA_VER_2, biff, writer);
        }
        #endregion

        public static byte[] PrintLablesDataToBytes(PrintLablesData printdata)
        {
            return PrintLablesDataToBytes(printdata, PrintLablesData.PrinttDataCharset);
        }
        /// <summary>
        /// Returns null for null input. The writer is closed before ToArray, which MemoryStream
        /// still allows on a closed stream, and both streams are closed even if saving throws.
        /// </summary>
        public static byte[] PrintLablesDataToBytes(PrintLablesData printdata, string encodeCharset)
        {
            if (printdata == null)
            {
                return null;
            }
            MemoryStream buffer = new MemoryStream();
            try
            {
                JavaWriter wr = new JavaWriter(buffer, Encoding.GetEncoding(encodeCharset));
                try
                {
                    printdata.saveToStream(wr);
                }
                finally
                {
                    wr.Close();
                }
                return buffer.ToArray();
            }
            finally
            {
                buffer.Close();
            }
        }

        public static PrintLablesData BytesToPrintLablesData(byte[] data)
        {
            return BytesToPrintLablesData(data, PrintLablesData.PrinttDataCharset);
        }
        /// <summary>
        /// Returns null for null input. Otherwise it reads over a non-writable MemoryStream, and
        /// any exception from loadFromStream, such as StreamException for an unknown header,
        /// propagates after both streams are closed.
        /// </summary>
        public static PrintLablesData BytesToPrintLablesData(byte[] data, string encodeCharset)
        {
            if (data == null)
            {
                return null;
            }
            PrintLablesData pdata = new PrintLablesData();
            MemoryStream buffer = new MemoryStream(data, false);
            try
            {
                JavaReader rd = new JavaReader(buffer, Encoding.GetEncoding(encodeCharset));
                try
                {
                    pdata.loadFromStream(rd);
                }
                finally
                {
                    rd.Close();
                }
            }
            finally
            {
                buffer.Close();
            }
            return pdata;
        }

        /// <summary>
        /// Decodes the base64 text first, then reads the bytes in GBK. The overload below takes the
        /// charset as a parameter.
        /// </summary>
        public static PrintLablesData base64ToPrintData(string base64Str)
        {
            byte[] bytes = Base64.base64ToByteArray(base64Str);
            return BytesToPrintLablesData(bytes);
        }

        public static PrintLablesData base64ToPrintData(string base64Str, string encodeCharset)
        {
            byte[] bytes = Base64.base64ToByteArray(base64Str);
            return BytesToPrintLablesData(bytes, encodeCharset);
        }

        /// <summary>
        /// A null pdata gives null bytes, which are then passed to Base64.byteArrayToBase64.
        /// </summary>
        public static string PrintDataToBase64(PrintLablesData pdata)
        {
            byte[] bytes = PrintLablesDataToBytes(pdata);
            return Base64.byteArrayToBase64(bytes);
        }
        public static string PrintDataToBase64(PrintLablesData pdata, string encodeCharset)
        {
            byte[] bytes = PrintLablesDataToBytes(pdata, encodeCharset);
            return Base64.byteArrayToBase64(bytes);
        }

        /// <summary>
        /// 将打印数据中的标签转换成Xml
        /// </summary>
        /// <param name="pData">打印数据</param>
        /// <returns></returns>
        public static string PrintData2LabelXML(PrintLablesData pData)
        {
            // Builds a labels document with one label element per item: its settings go in
            // attributes and its expression becomes the element text. Text values are XML-escaped
            // when inserted.
            StringBuilder Labels = new StringBuilder();

            Labels.Append(StrHeader);
            Labels.Append(StrLabelPrior);
            for (int i = 0; i < pData.Labels.size(); i++)
            {
                // 将标签属性设置字到Xml里,一个标签一段xml
                string fontStyle = string.Empty;
                List<string> fontStyleList = new List<string>();//标签样式列表
                // Font flags become the codes 0 bold, 1 italic, 2 underline and 3 strikeout,
                // joined by commas. For example, bold plus underline gives "0,2", and a label with
                // no flags gets an empty fontStyles.
                if (pData.Labels.get_Renamed(i).Font.Bold)
                {
                    fontStyleList.Add("0");
                }
                if (pData.Labels.get_Renamed(i).Font.Italic)
                {
                    fontStyleList.Add("1");
                }
                if (pData.Labels.get_Renamed(i).Font.Underline)
                {
                    fontStyleList.Add("2");
                }
                if (pData.Labels.get_Renamed(i).Font.Strikeout)
                {
                    fontStyleList.Add("3");
                }
                fontStyle = String.Join(",", fontStyleList.ToArray());
                Labels.Append(StrLabelContentPrior);
                Labels.Append("name=\"" + System.Security.SecurityElement.Escape(pData.Labels.get_Renamed(i).Name) + "\" ");
                Labels.Append("position=\"" + pData.Labels.get_Renamed(i).Position + "\" ");
                Labels.Append("font=\"" + System.Security.SecurityElement.Escape(pData.Labels.get_Renamed(i).Font.Name) + "\" ");
                Labels.Append("fontSize=\"" + (float)pData.Labels.get_Renamed(i).Font.Size + "\" ");
                Labels.Append("printScope=\"" + pData.Labels.get_Renamed(i).PrintScope + "\" ");
                // index is the label's place in the list, so it follows list order, not the
                // Position value.
                Labels.Append("index=\"" + i.ToString() + "\" ");
                Labels.Append("fontStyles=\"" + fontStyle + "\"");
                Labels.Append(">");
                Labels.Append(System.Security.SecurityElement.Escape(pData.Labels.get_Renamed(i).Expression));
                Labels.Append(StrLabelContentRear);

            }
            Labels.Append(StrLabelRear);
            return Labels.ToString();
        }
        /// <summary>
        /// 将打印数据中的纸张设置转成Xml
        /// </summary>
        /// <param name="pData">打印数据</param>
        /// <returns></returns>
        public static string PrintData2PaperXML(PrintLablesData pData)
        {
            // 边界
            List<string> MarginList = new List<string>();
            // Margins are joined as top, right, bottom, left, which differs from the stream order.
            // For example, top 10, right 20, bottom 30 and left 40 give "10,20,30,40".
            MarginList.Add(pData.TEdge.ToString());
            MarginList.Add(pData.Redge.ToString());
            MarginList.Add(pData.BEdge.ToString());
            MarginList.Add(pData.LEdge.ToString());
            string margin = String.Join(",", MarginList.ToArray());
            // 打印方向(1竖2横)
            string paperDirection = pData.PaperDirection == CaltaFen.ROL.Definitions.PaperDirection.pd_Vert ? "1" : "2";
            StringBuilder Paper = new StringBuilder();

            Paper.Append(StrHeader);
            Paper.Append(StrPaperContentPrior);
            Paper.Append("paperType=\"" + pData.PaperSize.ToString() + "\" ");
            Paper.Append("orientation=\"" + paperDirection + "\" ");
            Paper.Append("margin=\"" + margin + "\" ");
            Paper.Append("paperWidth=\"" + pData.Size.Width + "\" ");
            Paper.Append("paperHeight=\"" + pData.Size.Height + "\" ");
            // useSysMargin is always 0, and the element closes itself with no child content.
            Paper.Append("useSysMargin=\"0\" ");
            Paper.Append("/>");
            return Paper.ToString();
        }
        #region 默认打印标签

        /// <summary>
        /// Builds five labels at indices 0 to 4, named PrintLabel0 to PrintLabel4. The title uses a
        /// 26-point bold font, and the other four share one 9-point Font object, so changing that
        /// font on one label changes all four. Expressions keep their {…} placeholders as text;
        /// positions are 1, 3, 5, 5 and 0, and every label has print scope 0.
        /// </summary>
        public static LabelItems CreateDefaultLabelItems()
        {
            LabelItems labels = new LabelItems();
            LabelItem name = new LabelItem();
            name.Expression = "{#RPTMAINTITLE}";
            Font nameFont = new Font();
            nameFont.Size = 26;
            nameFont.Bold = true;
            nameFont.Strikeout = false;
            nameFont.Underline = false;
            nameFont.Italic = false;

            name.Font = nameFont;
            name.Name = "PrintLabel0";
            name.Position = 1;
            name.PrintScope = 0;

            LabelItem unit = new LabelItem();
            unit.Expression = "编制单位：{[sys_unittitle]}";
            Font unitFont = new Font();
            unitFont.Size = 9;
            unitFont.Bold = false;
            unitFont.Strikeout = false;
            unitFont.Underline = false;
            unitFont.Italic = false;

            unit.Font = unitFont;
            unit.Name = "PrintLabel1";
            unit.Position = 3;
            unit.PrintScope = 0;

            LabelItem reportNo = new LabelItem();
            reportNo.Expression = "报表编号：{#REPORTNUM}";
            reportNo.Font = unitFont;
            reportNo.Name = "PrintLabel2";
            reportNo.Position = 5;
            reportNo.PrintScope = 0;

            LabelItem moneyUnit = new LabelItem();
            moneyUnit.Expression = "金额单位：{#RPTMONEYUNIT}";
            moneyUnit.Font = unitFont;
            moneyUnit.Name = "PrintLabel3";
            moneyUnit.Position = 5;
            moneyUnit.PrintScope = 0;

            LabelItem pageNumber = new LabelItem();
            pageNumber.Expression = "第{#PageNumber}页";
            pageNumber.Font = unitFont;
            pageNumber.Name = "PrintLabel4";
            pageNumber.Position = 0;
            pageNumber.PrintScope = 0;

            labels.add(0, name);
            labels.add(1, unit);
            labels.add(2, reportNo);
            labels.add(3, moneyUnit);
            labels.add(4, pageNumber);

            return labels;
        }

        #endregion

        /// <summary>
        /// 清除
        /// </summary>
        private void clear()
        {
            // Resets every field that the stream carries, but leaves Size as it is.
            _tEdge = 0;
            _bEdge = 0;
            _lEdge = 0;
            _rEdge = 0;
            _paperSize = "";
            _paperDirection = 0;
            _labels.clear();
        }
    }
}
