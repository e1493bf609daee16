/*
 * Writes parameter tables as tab-separated text files and generates the sqlldr control files,
 * batch file and paramdef.xml that describe them. Each TxtTableOperator subclass defines its
 * fields in InitTable and owns one lazily created TxtDataBlock. The block buffers rows in a
 * TextMatrix and appends them to its .TXT file behind a header line of field names. A row is
 * written by BeginWriteRow, one WriteValue per field and then EndWriteRow, and FlushBuffer pushes
 * buffered rows to disk. The last-row calls let a caller amend the final row even after it was
 * flushed, and TxtTableManager.WriteFiles flushes every block, writes its CTL file and then saves
 * paramdef.xml.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace CaltaFen.ROL.ParamIO.TextManager
{
    /// <summary>
    /// Fields are split by SepTxt and rows by LineBreak, the same tab and CRLF that CreateCTL
    /// declares as X'09' and X'0D0A'. LOB values go into files under the PATH_BLOB subfolder.
    /// </summary>
    public class TxtDataConst
    {
        public const string PathDelim = @"/"; //分隔目录符
        public const string SepTxt = "\t";     //txt文本文件默认分隔符
        public const string LineBreak = "\r\n"; //行分隔符

        public const string PATH_BLOB = "Blob";
    }

    /// <summary>
    /// 文本表类型
    /// </summary>
    public enum TextTableType : byte
    {
        /// <summary>
        /// The numeric value is written to the tabletype attribute by TxtTableOperator.SaveToNode.
        /// TxtTableManager.Reset drops tt_DictData tables and keeps tt_Param ones.
        /// </summary>
        tt_Param = 0,
        tt_DictData = 1
    }

    /// <summary>
    /// Buffers the rows of one table and writes them to its text file, with _currBuffRowIdx acting
    /// as the state that decides where header, rows and edits go.
    /// </summary>
    public class TxtDataBlock
    {
        /// <summary>
        /// 数据块名，文件名去掉扩展名（即文件名），根据数据块名生成数据文件路径与CTL文件路径
        /// </summary>
        public string BlockName { get; set; }

        private XmlReader.XmlTableDef _fieldList = null;
        /// <summary>
        /// 字段列表
        /// </summary>
        public XmlReader.XmlTableDef FieldList
        {
            get
            {
                return _fieldList;
            }
            set
            {
                if (value != null)
                {
                    _fieldList = value;
                    // The header is written only while the block is fresh. Because _currBuffRowIdx
                    // stays -2 here, the first BeginWriteRow writes the header again through the
                    // same firstRow path.
                    if (_currBuffRowIdx == -2)
                    {
                        AppendDataStrToFile(_fieldList.GetFieldNameConnStr(TxtDataConst.SepTxt) + TxtDataConst.LineBreak, true);
                        _curRowPos = 0;

                    }
                }
            }
        }

        private string _dirName = "";//数据文件存放的文件夹路径
        /// <summary>
        /// 数据文件存放的文件夹路径
        /// </summary>
        public string DirName
        {
            get { return _dirName; }
            set
            {
                // Only a changed value is stored, and AddPath gives it a trailing '/'. A FileName
                // that has already been built keeps the old folder until Reset rebuilds it.
                if (_dirName != value)
                {
                    _dirName = value;
                    AddPath(ref _dirName);
                }
            }
        }

        /// <summary>
        /// Holds the rows not yet flushed. Each row has FieldList.Count cells and becomes
        /// tab-joined text through GetRowTexts.
        /// </summary>
        private TextMatrix _dataBuffer = new TextMatrix();//编辑格式
        public int RowBuffCount { get; set; } //编辑缓冲区行记录数

        public string Sep { get; set; }//字段分割符 TXT文本或EXCEL用

        /// <summary>
        /// The value is -2 until the header is due, -1 after FlushBuffer has emptied the buffer,
        /// and otherwise the buffer index of the row being edited. Reset returns it to -2.
        /// </summary>
        private int _currBuffRowIdx = -2;//当前编辑行结果集中记录数
        /// <summary>
        /// Counts the rows ended with EndWriteRow since the last Reset. It is appended to LOB file
        /// names, so each row's blob file gets a distinct name.
        /// </summary>
        private int _curRowPos = 0;//当前插入位置
        public int CurRowPos//当前插入位置（最后一行记录在结果集中的顺序号）
        {
            get { return _curRowPos; }
        }

        public int Tag { get; set; }

        /// <summary>
        /// ChangeLastRowStr uses this text to find the tail of the file to replace once the row has
        /// been flushed.
        /// </summary>
        public string LastEndRowStr { get; set; }//数据块文件最后一行

        private string _fileName = "";
        public string FileName
        {
            get
            {
                // The name is built from the folder and block name on first read and then cached,
                // so DirName and BlockName must be set before anything reads it. Reset rebuilds
                // it.
                if (string.IsNullOrEmpty(_fileName))
                {
                    _fileName = _dirName + BlockName + ".TXT";
                }

                return _fileName;
            }
            set
            {
                _fileName = value;
            }
        }
        /// <summary>
        /// While this flag is true and the buffer has been flushed, WriteValueWithoutCheck targets
        /// scratch row 0 instead of the current row.
        /// </summary>
        private bool _isWriteLastValue = false; //是否向最后一行写数据  是为true

        public TxtDataBlock()
        {
            RowBuffCount = 200;
            LastEndRowStr = "";
        }

        /// <summary>
        /// Uses the field definition's case-sensitive lookup. An unknown name yields -1, which the
        /// WriteValue overloads then pass to the field indexer.
        /// </summary>
        public int IndexOfField(string fieldName)
        {
            return _fieldList.IndexOfName(fieldName);
        }

        /// <summary>
        /// Returns the block to the fresh state and deletes its existing data file, so the next
        /// header write starts a new file. The file name is recomputed from the current folder and
        /// block name, replacing any cached or assigned FileName.
        /// </summary>
        public void Reset()
        {
            _currBuffRowIdx = -2;
            _curRowPos = 0;
            LastEndRowStr = "";
            _isWriteLastValue = false;

            AddPath(ref _dirName);
            _fileName = _dirName + BlockName + ".TXT";

            if (System.IO.File.Exists(_fileName))
            {
                System.IO.File.Delete(_fileName);
            }

        }

        /// <summary>
        /// 开始编辑一行记录值
        /// </summary>
        public void BeginWriteRow()
        {
            //如果编辑缓冲区空，则写入字段头和BynaryBuffer
            if (_currBuffRowIdx == -1 || _currBuffRowIdx == -2)
            {
                // The buffer is emptied again when coming back from a flushed state. On the very
                // first row the header is also written and the row counter reset before any data.
                ClearBuffer();
                if (_currBuffRowIdx == -2)
                {
                    AppendDataStrToFile(FieldList.GetFieldNameConnStr(TxtDataConst.SepTxt) + TxtDataConst.LineBreak, true);
                    _curRowPos = 0;
                }
                // ColCount is taken from the field list each time the buffer starts, so FieldList
                // must be set before the first BeginWriteRow.
                _dataBuffer.ColCount = FieldList.Count;
            }

            // Each call adds a row: with two rows already buffered, RowCount becomes 3 and
            // _currBuffRowIdx becomes 2. Rows stay in memory until FlushBuffer.
            _dataBuffer.RowCount++;  //New Row
            _currBuffRowIdx = _dataBuffer.RowCount - 1;  //行索引从0开始
        }
        /// <summary>
        /// 按字段名写入字符串值
        /// </summary>
        /// <param name="fieldName">字段名 区分大小写</param>
        /// <param name="aValue">字符值</param>
        public void WriteValue(string fieldName, string aValue)
        {
            int fieldIndex = IndexOfField(fieldName);
            if (aValue != null)
            {
                // A tab separates fields and a line break ends a record, so values are trimmed and
                // cleaned of both. For example, " a<tab>b<newline>" trims to "a<tab>b" and then
                // becomes "ab". A null value is passed on unchanged.
                aValue = aValue.Trim();
                while (aValue.Contains("\n"))
                    aValue = aValue.Replace("\n", "");

                while (aValue.Contains("\t"))
                {
                    aValue = aValue.Replace("\t", "");
                }

            }


            WriteValue(fieldIndex, aValue);
        }

        /// <summary>
        /// 按字段非负 索引写入字符串值
        /// </summary>
        /// <param name="index">字段索引</param>
        /// <param name="aValue">字符值</param>
        public void WriteValue(int fieldIndex, string aValue)
        {

            // The field type picks the path. Strings and unlisted types go straight into the cell,
            // while Clob and Blob text is saved to its own file and only the relative file name is
            // stored in the cell.
            switch (FieldList[fieldIndex].DataType)
            {
                case XmlReader.XmlDataType.NdtString:
                    WriteValueWithoutCheck(fieldIndex, aValue);
                    break;
                case XmlReader.XmlDataType.NdtClob:
                case XmlReader.XmlDataType.NdtBlob:
                    //保存到Blob目录下
                    string fileFullPath;
                    // Example: DirName "out/", block T, field MEMO and _curRowPos 4 give the cell
                    // value Blob/T-MEMO4 and the file out/Blob/T-MEMO4. The CTL's FILLER column
                    // reads this name back for LOBFILE.
                    string blobfilename = TxtDataConst.PATH_BLOB + TxtDataConst.PathDelim + BlockName + "-" + FieldList[fieldIndex].Name + _curRowPos.ToString();
                    string blobdir = DirName;
                    AddPath(ref blobdir);
                    DirName = blobdir;
                    fileFullPath = DirName + blobfilename;
                    CaltaFen.ROL.ParamIO.Common.StringUtil.SaveToFile(aValue, fileFullPath);
                    //保存文件名
                    WriteValueWithoutCheck(fieldIndex, blobfilename);
                    break;
                default:
                    WriteValueWithoutCheck(fieldIndex, aValue);
                    break;
            }
        }

        /// <summary>
        /// 按字段名称写入整数值
        /// </summary>
        /// <param name="fieldName">字段名 区分大小写</param>
        /// <param name="AValue">整数</param>
        public void WriteValue(string fieldName, int aValue)
        {
            int fieldIndex = IndexOfField(fieldName);
            WriteValue(fieldIndex, aValue);
        }
        /// <summary>
        /// 按字段非负 索引写入整数值
        /// </summary>
        /// <param name="index">字段索引</param>
        /// <param name="AValue">整数</param>
        public void WriteValue(int fieldIndex, int aValue)
        {
            // Integers are accepted only for NdtInteger fields; any other type throws before the
            // buffer is touched.
            if (FieldList[fieldIndex].DataType != XmlReader.XmlDataType.NdtInteger)
                throw new Exception("数据类型不匹配");
            WriteValueWithoutCheck(fieldIndex, aValue.ToString());
        }
        /// <summary>
        /// 按字段名称写入逻辑值
        /// </summary>
        /// <param name="fieldName">字段名 区分大小写</param>
        /// <param name="aValue">逻辑值</param>
        public void WriteValue(string fieldName, bool aValue)
        {
            int fieldIndex = IndexOfField(fieldName);
            WriteValue(fieldIndex, aValue);
        }
        /// <summary>
        /// 按字段非负 索引写入逻辑值
        /// </summary>
        /// <param name="index">字段索引</param>
        /// <param name="aValue">逻辑值</param>
        public void WriteValue(int fieldIndex, bool aValue)
        {
            // Booleans are stored as 1 or 0, with no check of the field type.
            WriteValueWithoutCheck(fieldIndex, aValue ? "1" : "0");
        }
        /// <summary>
        /// 按字段名称写入日期值
        /// </summary>
        /// <param name="fieldName">字段名 区分大小写</param>
        /// <param name="aValue">日期</param>
        public void WriteValue(string fieldName, DateTime aValue)
        {
            int fieldIndex = IndexOfField(fieldName);
            WriteValue(fieldIndex, aValue);
        }
        /// <summary>
        /// 按字段非负 索引写入日期值
        /// </summary>
        /// <param name="index">字段索引</param>
        /// <param name="aValue">日期</param>
        public void WriteValue(int fieldIndex, DateTime aValue)
        {
            // Date and time are written as the CTL for date fields expects: 'yyyy-mm-dd
            // HH24:MI:SS'.
            string str = aValue.ToString("yyyy-MM-dd HH:mm:ss");
            WriteValueWithoutCheck(fieldIndex, str);
        }
        /// <summary>
        /// 按字段名称写入float/decimal值
        /// </summary>
        /// <param name="fieldName">字段名 区分大小写</param>
        /// <param name="aValue">数字</param>
        public void WriteValue(string fieldName, decimal aValue)
        {
            int fieldIndex = IndexOfField(fieldName);
            WriteValue(fieldIndex, aValue);
        }
        /// <summary>
        /// 按字段非负 索引写入浮点值
        /// </summary>
        /// <param name="index">字段索引</param>
        /// <param name="aValue">数字</param>
        public void WriteValue(int fieldIndex, decimal aValue)
        {
            // Decimals need an NdtFloat field. They are written with decimal.ToString, which uses
            // the current culture's decimal separator.
            if (FieldList[fieldIndex].DataType != XmlReader.XmlDataType.NdtFloat)
                throw new Exception("数据类型不匹配");
            WriteValueWithoutCheck(fieldIndex, aValue.ToString());
        }

        /// <summary>
        /// 按字段名称写入二进制流值
        /// </summary>
        /// <param name="fieldName">字段名 区分大小写</param>
        /// <param name="aValue">数组</param>
        public void WriteValue(string fieldName, byte[] aValue)
        {
            int fieldIndex = IndexOfField(fieldName);
            WriteValue(fieldIndex, aValue);
        }
        /// <summary>
        /// 按字段非负 索引写入二进制流值
        /// </summary>
        /// <param name="index">字段索引</param>
        /// <param name="aValue">数组</param>
        public void WriteValue(int fieldIndex, byte[] aValue)
        {
            // Unlike the string overload, a byte array requires a Blob or Clob field and goes to a
            // blob file named the same way as above.
            if (FieldList[fieldIndex].DataType != XmlReader.XmlDataType.NdtBlob &&
                    FieldList[fieldIndex].DataType != XmlReader.XmlDataType.NdtClob)
                throw new Exception("数据类型不匹配");
            //保存到Blob目录下
            string fileFullPath;
            string blobfilename = TxtDataConst.PATH_BLOB + TxtDataConst.PathDelim + BlockName + "-" + FieldList[fieldIndex].Name + _curRowPos.ToString();
            string blobdir = DirName;
            AddPath(ref blobdir);
            DirName = blobdir;
            fileFullPath = DirName + blobfilename;
            CaltaFen.ROL.ParamIO.Common.StringUtil.SaveToFile(aValue, fileFullPath);
            //保存文件名
            WriteValueWithoutCheck(fieldIndex, blobfilename);
        }

        /// <summary>
        /// 编辑完当前行
        /// </summary>
        public void EndWriteRow()
        {

            // The row text is captured before the counter moves on, so LastEndRowStr mirrors the
            // newest ended row. The row itself stays in the buffer until FlushBuffer.
            LastEndRowStr = _dataBuffer.GetRowTexts(_currBuffRowIdx, TxtDataConst.SepTxt);
            _curRowPos++;
        }


        /// <summary>
        /// 开始编辑最后一行记录
        /// </summary>
        //编辑最后一行记录原则 编辑10行以上时，先编辑最后一行记录，通过看最后一行记录时候改变值，判断当前行Dwc代码是否需要生成ValueSQl语句
        //改变值实质上是保存最后一行语句与编辑缓冲区RowTexts 对比
        //编辑10行以下或只编辑一行时，不一定编辑缓冲区最后一行记录，比如强制设置记录中某个字段，对Dwc代码语句而已，前面的语句已经执行（该语句可能为set 或setstate），后面的语句无法补救
        public void BeginWriteLastRowValue()
        {
            // From here on, writes go to the last row: the current buffered row if rows are
            // pending, or scratch row 0 if the buffer has been flushed.
            _isWriteLastValue = true;

            // After a flush the buffer is empty, so one scratch row with a cell per field is made
            // to collect new values for the row already in the file.
            if (_currBuffRowIdx == -1 && _dataBuffer.RowCount == 0)
            {
                _dataBuffer.RowCount = 1;

                _dataBuffer.ColCount = FieldList.Count;

            }

        }

        /// <summary>
        /// 结束编辑最后一行记录
        /// </summary>
        public void EndWriteLastRowValue()
        {
            _isWriteLastValue = false;

            // Only a flushed block needs a file rewrite: the scratch row's text replaces
            // LastEndRowStr at the end of the file, and the scratch row is then dropped. With
            // pending rows, the values were already written into the current buffered row.
            if (_currBuffRowIdx == -1)
            {
                ChangeLastRowStr(_dataBuffer.GetRowTexts(0, TxtDataConst.SepTxt), TxtDataConst.SepTxt);

                _dataBuffer.RowCount = 0;

                _dataBuffer.ColCount = 0;
            }
        }

        /// <summary>
        /// 修改文件最后一行
        /// </summary>
        /// <param name="newLastRowStr">新的最后一行内容</param>
        /// <param name="delimiter">字段分隔符</param>
        public void ChangeLastRowStr(string newLastRowStr, string delimiter)
        {
            // An empty replacement is ignored. With pending rows the current buffer row is
            // overwritten from the delimited text, and after a flush the file tail matching
            // LastEndRowStr is replaced. On a fresh block (-2) nothing happens.
            if (string.IsNullOrEmpty(newLastRowStr))
                return;

            if (_currBuffRowIdx >= 0)
            {
                _dataBuffer.SetRowTexts(_currBuffRowIdx, delimiter, newLastRowStr);
            }
            else if (_currBuffRowIdx == -1)
            {
                CaltaFen.ROL.ParamIO.Common.StringUtil.ChangeFileEnd(newLastRowStr, LastEndRowStr, FileName);
            }
        }

        /// <summary>
        /// 将缓冲区内容写入文件
        /// </summary>
        public void FlushBuffer()
        {
            // Rows 0 to _currBuffRowIdx are joined with CRLF and appended in chunks. With
            // 400-character rows, the text passes 1000 characters after the third row (1206
            // characters) and is written then.
            string TmpStr = "";

            for (int i = 0; i <= _currBuffRowIdx; i++)
            {
                TmpStr = TmpStr + _dataBuffer.GetRowTexts(i, TxtDataConst.SepTxt) + TxtDataConst.LineBreak;

                if (TmpStr.Length > 1000)
                {
                    AppendDataStrToFile(TmpStr);
                    TmpStr = "";
                }
            }

            // The remainder is appended even when it is empty, which is also what happens when no
            // rows are pending.
            AppendDataStrToFile(TmpStr);

            // Only a buffer that held rows moves to the flushed state -1. A fresh block stays at
            // -2, so its header is still written by the next BeginWriteRow.
            if (_currBuffRowIdx >= 0)
            {
                ClearBuffer();
                _currBuffRowIdx = -1;
            }
        }

        /// <summary>
        /// 清空编辑缓冲区
        /// </summary>
        public void ClearBuffer()
        {
            // Shrinks the matrix to 0 by 0 without touching _currBuffRowIdx; callers set that
            // state themselves.
            _dataBuffer.RowCount = 0;
            _dataBuffer.ColCount = 0;
        }

        /// <summary>
        /// 写入不检查数据类型正确性
        /// </summary>
        /// <param name="index">字段索引</param>
        /// <param name="aValue">字段值</param>
        protected void WriteValueWithoutCheck(int fieldIndex, string aValue)
        {

            int row = -1;

            // Writes made inside a last-row edit on a flushed block land in scratch row 0. Every
            // other write goes to the current buffer row.
            if (_isWriteLastValue && _currBuffRowIdx == -1)
            {
                row = 0;
            }
            else
            {
                row = _currBuffRowIdx;
            }
            _dataBuffer.SetCellValue(fieldIndex, row, aValue);
        }

        /// <summary>
        /// 目录结尾加上"/"
        /// </summary>
        /// <param name="dir">目录路径</param>
        /// <returns>目录路径</returns>
        private string AddPath(ref string dir)
        {
            // Null or empty paths stay unchanged, so an unset folder gives file names relative to
            // the working directory. For example, "out" becomes "out/" and "out/" is kept.
            if (!string.IsNullOrEmpty(dir))
            {
                if (!dir.EndsWith(@"/"))
                    dir = dir + @"/";
            }
            return dir;
        }

        /// <summary>
        /// 追加到文本尾
        /// </summary>
        /// <param name="dataStr">追加字符串</param>
        /// <param name="firstRow">第一行(默认false)</param>
        private void AppendDataStrToFile(string dataStr, bool firstRow)
        {
            // The header goes through SaveToFile and all later text through SaveToFileEnd. Both
            // use the upper-cased FileName, so out/t.TXT is written as OUT/T.TXT.
            if (firstRow)
            {
                CaltaFen.ROL.ParamIO.Common.StringUtil.SaveToFile(dataStr, FileName.ToUpper());
            }
            else
            {
                CaltaFen.ROL.ParamIO.Common.StringUtil.SaveToFileEnd(dataStr, FileName.ToUpper());
            }
        }

        /// <summary>
        /// 追加到文本尾
        /// </summary>
        /// <param name="dataStr">追加字符串</param>
        private void AppendDataStrToFile(string dataStr)
        {
            AppendDataStrToFile(dataStr, false);
        }
    }

    /// <summary>
    /// TxtTableManager.QueryTable throws this when no held table has the same TableName.
    /// </summary>
    public class ETableNotFound : System.Exception
    {
        public ETableNotFound(string error)
            : base(error)
        {

        }
    }

    /// <summary>
    /// TxtTableManager.RegisterTable throws this when a table with the same TableName is already
    /// held.
    /// </summary>
    public class ETableDuplicate : System.Exception
    {
        public ETableDuplicate(string error)
            : base(error)
        {

        }
    }

    /// <summary>
    /// Base for one text table. A subclass fills FieldList in InitTable and names the table in
    /// GetTableName, and the base turns that into the prefixed Name. That Name is used for the
    /// data, CTL, log and bad files, the sqlldr target table and the XML entry.
    /// </summary>
    public class TxtTableOperator
    {
        #region 属性
        /// <summary>
        /// Prepended to GetTableName to form Name; TableName returns the bare name without it.
        /// </summary>
        private const string Prefix = "TMP1_SYS_";
        XmlReader.XmlTableDef _fieldList;

        TxtDataBlock _dataBlock;
        /// <summary>
        /// 表名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Unlike TxtDataBlock, this folder is normalized with a trailing backslash; null is left
        /// as is.
        /// </summary>
        private string _dirName = null;
        /// <summary>
        /// 数据文件存放的文件夹路径
        /// </summary>
        public string DirName
        {
            get { return _dirName; }
            set
            {
                if (_dirName != value)
                {
                    _dirName = value;
                    if (_dirName != null && !_dirName.EndsWith(@"\"))
                    {
                        _dirName += @"\";
                    }

                }
            }
        }
        /// <summary>
        /// 表类型
        /// </summary>
        public TextTableType TableType { get; set; }

        public int Tag { get; set; }

        /// <summary>
        /// 数据表缓存
        /// </summary>
        public TxtDataBlock DataBlock
        {
            get
            {
                // The block is built on first access and copies the table's folder, name and
                // fields in that order, because assigning FieldList writes the header to a file
                // name built from the first two. Later changes to DirName or Name reach an
                // existing block only through ResetDataBlock.
                if (_dataBlock == null)
                {
                    _dataBlock = new TxtDataBlock();
                    _dataBlock.DirName = DirName;
                    _dataBlock.BlockName = Name;
                    _dataBlock.FieldList = FieldList;
                }
                return _dataBlock;
            }

        }

        public CaltaFen.ROL.ParamIO.XmlReader.XmlTableDef FieldList
        {
            get
            {
                return _fieldList;
            }
        }
        #endregion

        /// <summary>
        /// 构造一个表操作器
        /// </summary>
        public TxtTableOperator()
        {
            // The field list must exist before InitTable runs, because overrides add fields to it.
            // These virtual calls run subclass overrides before the subclass constructor body, so
            // overrides can rely only on field initializers.
            _fieldList = new CaltaFen.ROL.ParamIO.XmlReader.XmlTableDef();

            _dataBlock = null;
            InitTable();

            // Name is fixed here; a subclass whose GetTableName returns an empty string ends up
            // named TMP1_SYS_.
            Name = Prefix + GetTableName();
            TableType = TextTableType.tt_Param;
            InheritCreate();
        }

        #region 方法

        /// <summary>
        /// 生成CTL文件
        /// </summary>
        /// <returns>成功创建CTL文件返回true</returns>
        public bool CreateCTL()
        {
            bool Result = false;
            List<string> CTLFileContents = new List<string>();
            List<string> dataFileList = new List<string>();

            dataFileList.Add(Name + ".txt");
            if (dataFileList.Count == 0)
            {
                return Result;
            }

            // SKIP=1 skips the header line of field names that the data block writes first.
            // ERRORS, direct and readsize are passed to sqlldr unchanged.
            CTLFileContents.Add("OPTIONS (SKIP=1,ERRORS=60,direct=true,readsize=4194304)");
            CTLFileContents.Add("LOAD DATA");
            int i;
            for (i = 0; i < dataFileList.Count; i++)
            {
                // Records end with CRLF (X'0D0A') and fields are split by a tab (X'09'), matching
                // TxtDataConst.LineBreak and SepTxt.
                CTLFileContents.Add(string.Format("Infile {0} {1}", dataFileList[i], "\"STR X'0D0A'\""));//write txt line end with '0D0A'
            }
            CTLFileContents.Add(@"Append");
            CTLFileContents.Add(@"Into Table " + Name);
            CTLFileContents.Add(@"Fields Terminated by X'09'");
            CTLFileContents.Add(@"Trailing Nullcols");
            CTLFileContents.Add("(");
            string fileName;
            // Adds one column entry per field in field-list order, which is also the order of
            // values in each data line.
            for (i = 0; i < _fieldList.Count; i++)
            {
                switch (_fieldList.GetField(i).DataType)
                {
                    case XmlReader.XmlDataType.NdtClob:
                    case XmlReader.XmlDataType.NdtBlob:
                        // A LOB field takes two entries. A FILLER column reads the Blob/... name
                        // stored in the data line, and the LOB column is then loaded from that
                        // file, null when the name is blank.
                        fileName = _fieldList.GetField(i).Name + "_FileName";
                        CTLFileContents.Add(string.Format("{0} FILLER CHAR(255),", fileName));
                        CTLFileContents.Add(string.Format("{0} LOBFILE({1}) TERMINATED BY EOF nullif {1}=BLANKS", _fieldList.GetField(i).Name, fileName, fileName));
                        break;
                    case XmlReader.XmlDataType.NdtDate:
                        // Dates use the same format that WriteValue(DateTime) produces.
                        CTLFileContents.Add(string.Format("{0} DATE 'yyyy-mm-dd HH24:MI:SS' nullif {0}=BLANKS", _fieldList.GetField(i).Name));
                        break;
                    default:
                        // Other types are read as CHAR sized by the field's DataSize, and a blank
                        // value loads as null.
                        CTLFileContents.Add(string.Format("{0} CHAR({1}) nullif {0}=BLANKS", _fieldList.GetField(i).Name, _fieldList.GetField(i).DataSize));
                        break;
                }
                // The last entry added for each field gets a comma, or the closing parenthesis for
                // the final field. With fields A and B this gives "A CHAR(10) nullif A=BLANKS,"
                // and then "B ...)".
                CTLFileContents[CTLFileContents.Count - 1] += (i < _fieldList.Count - 1) ? "," : ")";
            }

            // The control file is saved in the table's DirName as Name.CTL, while its Infile names
            // Name.txt without a folder.
            CaltaFen.ROL.ParamIO.Common.StringUtil.SaveToFile(CTLFileContents, DirName + Name + ".CTL");
            Result = true;

            return Result;
        }

        /// <summary>
        /// 生成SQLLDR批处理命令
        /// </summary>
        /// <returns>SQLLDR批处理命令</returns>
        public string GetBatStr()
        {
            // Builds one command per table. The control, log and bad files are named after Name
            // with no folder, so they resolve against the directory sqlldr runs in.
            return string.Format("sqlldr userid=USER/PASSWORD@dbhost.example control={0}.ctl log={0}.log bad={0}.bad", Name);
        }

        /// <summary>
        /// 重置DataBlock
        /// </summary>
        public void ResetDataBlock()
        {
            // Only an existing block is reset. Reset deletes its data file and returns it to -2,
            // so reassigning FieldList afterwards writes a fresh header.
            if (_dataBlock != null)
            {
                _dataBlock.Reset();
                _dataBlock.DirName = DirName;
                _dataBlock.BlockName = Name;
                _dataBlock.FieldList = FieldList;
            }
        }

        /// <summary>
        /// 保存到XML节点
        /// </summary>
        /// <param name="node">XML节点</param>
        public void SaveToNode(XmlNode node)
        {

            // Name and the numeric TableType go into existing or new attributes, and the field
            // elements are then appended, so calling this twice on one node duplicates them.
            XmlAttribute Attr = node.Attributes["name"];
            if (Attr == null)
            {
                Attr = node.OwnerDocument.CreateAttribute("name");
                node.Attributes.SetNamedItem(Attr);
            }
            Attr.Value = Name;

            Attr = node.Attributes["tabletype"];
            if (Attr == null)
            {
                Attr = node.OwnerDocument.CreateAttribute("tabletype");
                node.Attributes.SetNamedItem(Attr);
            }
            Attr.Value = ((byte)TableType).ToString();

            _fieldList.SaveToNode(node);

        }

        /// <summary>
        /// Returns the bare name without the prefix; TxtTableManager matches tables by this value.
        /// </summary>
        public string TableName
        {
            get
            {
                return GetTableName();
            }

        }

        /// <summary>
        ///  清理数据文件
        /// </summary>
        public void ClearDataCache()
        {
            ClearCache();
        }


        #endregion

        /// <summary>
        /// InheritCreate runs at the end of the constructor, after Name and TableType are set.
        /// </summary>
        protected virtual void InheritCreate() { }

        protected virtual void InheritDestory() { }

        #region 子类必须要重写

        /// <summary>
        /// 初始化表结构
        /// </summary>
        protected virtual void InitTable() { }

        /// <summary>
        /// 获取表名
        /// </summary>
        protected virtual string GetTableName() { return ""; }




        /// <summary>
        /// 清除缓存
        /// </summary>
        protected virtual void ClearCache() { }
        #endregion
    }

    /// <summary>
    /// The element type of TxtTableManager. Created directly, it keeps the no-op hooks, so it has
    /// no fields and Name is just the prefix.
    /// </summary>
    public class TxtTableClass : TxtTableOperator
    {

    }

    /// <summary>
    /// Keeps TxtTableClass instances in a list and drives file output for all of them. Most loops
    /// run from the last table to the first, so output follows reverse insertion order.
    /// </summary>
    public class TxtTableManager
    {
        /// <summary>
        /// 已经纳入管理的表数组
        /// </summary>
        private List<object> _tables;
        /// <summary>
        /// 数据文件存放的文件夹路径
        /// </summary>
        private string _dirName;
        public TxtTableManager()
        {
            _tables = new List<object>();
        }

        /// <summary>
        /// 数据文件存放的文件夹路径
        /// </summary>
        public string DirName
        {
            get { return _dirName; }
            set
            {
                // Uses the same backslash normalization as TxtTableOperator.DirName. WriteFiles
                // and CreateBatFile build paths by appending file names to it.
                if (_dirName != value)
                {
                    _dirName = value;
                    if (_dirName != null && !_dirName.EndsWith(@"\"))
                    {
                        _dirName += @"\";
                    }
                }
            }
        }

        public int Count
        {
            get
            {
                return _tables.Count;
            }
        }

        public TxtTableClass this[int index]
        {
            get
            {
                // Entries are stored as object and cast back here.
                return (TxtTableClass)_tables[index];
            }
            set
            {
                // Assigning past the end pads the list with nulls up to the index; setting index 5
                // on a 2-entry list leaves entries 2 to 4 null.
                while (index >= _tables.Count)
                {
                    _tables.Add(null);
                }

                if (_tables.Count > index)
                {
                    _tables[index] = value;
                }
            }
        }

        /// <summary>
        /// 通过表名注册表的唯一实例到管理器
        /// </summary>
        /// <param name="table">表类型</param>
        public void RegisterTable(TxtTableClass table)
        {
            //表已经注册
            int index = IndexOfTable(table);
            // Duplicates are judged by TableName, not by instance. Unlike AddTable, this does not
            // copy the manager's folder to the table.
            if (index != -1)
            {
                throw new ETableDuplicate("表名已被注册");
            }

            _tables.Add(table);
        }


        /// <summary>
        /// 检测表名是否以被注册
        /// </summary>
        /// <param name="table">表名</param>
        /// <returns>表注册成功T,否则F</returns>
        public bool CheckTableRegister(TxtTableClass table)
        {
            int index = IndexOfTable(table);
            if (index == -1)
            {
                return false;
            }
            return true;
        }

        public void QueryTable(TxtTableClass table, out object tableOp)
        {
            int index = IndexOfTable(table);
            if (index == -1)
            {
                throw new ETableNotFound("表未注册");
            }

            // Returns the held instance with that TableName, which may be a different object from
            // the argument.
            tableOp = (TxtTableClass)_tables[index];
        }

        public void AddTable(TxtTableClass table)
        {
            // The folder is copied before the table's DataBlock is first built, so a block created
            // later writes into this folder; a block that already exists keeps its own. No
            // duplicate check is made here.
            table.DirName = DirName;
            _tables.Add(table);
        }

        public int IndexOfTable(TxtTableClass table)
        {
            int Result = -1;

            // Linear scan that returns the first exact, case-sensitive TableName match, or -1.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].TableName == table.TableName)
                {
                    Result = i;
                    break;
                }
            }

            return Result;
        }

        /// <summary>
        /// 重置所有表
        /// </summary>
        public void Reset()
        {
            // Dictionary-data tables are removed from the end backwards, so RemoveAt never shifts
            // an index still to be visited. The remaining tables then have their data files
            // deleted and their headers rewritten.
            for (int i = Count - 1; i >= 0; --i)
            {
                if (this[i].TableType == TextTableType.tt_DictData)
                    _tables.RemoveAt(i);
            }

            for (int i = Count - 1; i >= 0; --i)
            {
                this[i].ResetDataBlock();
            }
        }

        /// <summary>
        /// 生成DBA批处理所有表的CTL文件
        /// </summary>
        public void CreateCtlFiles()
        {
            // Each table writes its CTL file into its own DirName.
            for (int i = Count - 1; i >= 0; --i)
            {
                this[i].CreateCTL();
            }
        }

        /// <summary>
        /// 保存XML
        /// </summary>
        /// <param name="fileName">XML文件名</param>
        public void SaveToXml(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            // An existing file is loaded and its root kept, whatever its name, so repeated saves
            // append further table elements. Without a file, a paramdef root is created, which is
            // the name XmlTableReader requires.
            if (System.IO.File.Exists(fileName))
            {
                doc.Load(fileName);
            }

            XmlNode ColumnListNode = doc.DocumentElement;
            if (ColumnListNode == null)
            {
                ColumnListNode = doc.CreateElement("paramdef");
                ColumnListNode = doc.AppendChild(ColumnListNode);
            }

            // Tables are written last to first, each as a new table element.
            for (int i = Count - 1; i >= 0; --i)
            {
                XmlNode memberNode = doc.CreateElement("table");
                memberNode = ColumnListNode.AppendChild(memberNode);
                this[i].SaveToNode(memberNode);
            }

            doc.Save(fileName);
        }

        /// <summary>
        /// 刷新DataBlock数据到内存，保存xmlparamdef，生产ctl等控制文件
        /// </summary>
        public void WriteFiles()
        {

            try
            {
                // For each table, pending rows go to the data file, which builds the block and its
                // header if it was never used; then the CTL is written and the subclass clears its
                // cache. paramdef.xml is saved only after every table succeeds.
                for (int i = Count - 1; i >= 0; --i)
                {
                    this[i].DataBlock.FlushBuffer();
                    this[i].CreateCTL();
                    this[i].ClearDataCache();
                }
                SaveToXml(_dirName + "paramdef.xml");

            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception carrying only the message; the original
                // exception type and stack trace are not kept.
                throw new System.Exception(ex.Message);
            }
        }

        public void CreateBatFile()
        {
            List<string> batContents = new List<string>();

            for (int i = Count - 1; i >= 0; --i)
            {
                batContents.Add(this[i].GetBatStr());
            }

            // Execute.bat holds one sqlldr line per table, last table first, in the manager's
            // folder.
            CaltaFen.ROL.ParamIO.Common.StringUtil.SaveToFile(batContents, _dirName + "Execute.bat");

        }
    }
}
