/*
 * Packs a list of attached files into one binary value and unpacks it again. The encoded form
 * starts with the info header from BlobDataWithInfoHeader, whose JSON holds a Files array with
 * each file's info. The contents of every file follow back to back, and each file's SectionStart
 * is measured from the end of the header. Each BlobSection keeps its metadata in a JsonObject and
 * its content in a Stream, and reports edits through OnDataChange to BlobFiles. BlobFiles then
 * only flags that its bytes must be rebuilt on the next read of DataBytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CaltaFen.ROL.DataAccess.Blob;
using CaltaFen.ROL.UI.Model.Types;


namespace CaltaFen.ROL.DataAccess.Blob
{
    /// <summary>
    /// BlobFile的数据结构：
    /// 存储区块1头部信息(文件列表和第一个文件块在整个区块的起始位置)
    /// 存储区块1内容(文件列表，文件的端点位置和长度)
    /// 存储区块2 文件1
    /// 存储区块3 文件2
    /// 。。。
    /// </summary>
    public class BlobFiles : BlobDataWithInfoHeader
    {
        /// <summary>
        /// Key in the header JSON that holds the array of file info objects.
        /// </summary>
        const string FilesTag = "Files";

        private readonly List<BlobSection> _files = new List<BlobSection>();
        
        #region 属性

        public int FileCount
        {
            get
            {
                return _files.Count;
            }
        }

        public BlobSection this[int index]
        {
            get
            {
                return _files[index];
            }
            set
            {
                // Assigning the same instance does nothing. Otherwise the old file is unhooked,
                // the new one is hooked, and the blob is flagged as changed, even when the new
                // value is null.
                if (ReferenceEquals(_files[index], value))
                    return;
                if (_files[index] != null)
                    _files[index].OnDataChange = null;
                _files[index] = value;
                if (value != null)
                    value.OnDataChange = BlobDataChanged;
                BlobDataChanged(value);
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 添加文件
        /// </summary>
        /// <param name="file"></param>
        public void AddFile(BlobSection file)
        {
            // The file must not be null. Hooking it first lets its later edits reach this blob.
            file.OnDataChange = BlobDataChanged;
            _files.Add(file);
            BlobDataChanged(file);
        }

        /// <summary>
        /// 删除指定的文件
        /// </summary>
        /// <param name="index">文件在附件组中的索引</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// file不存在。
        /// </exception>
        public void RemoveFile(int index)
        {
            // An out-of-range index throws before the list changes. The removed file is unhooked
            // but not disposed, so its stream stays usable by the caller.
            var file = _files[index];
            _files.RemoveAt(index);
            if (file != null)
                file.OnDataChange = null;
            BlobDataChanged(file);
        }

        public void ClearFiles()
        {
            // Removes files from the end and disposes each one. Unlike RemoveFile, it raises no
            // change notification.
            for (var i = _files.Count - 1; i >= 0; i--)
            {
                var file = _files[i];
                if (file != null)
                {
                    file.OnDataChange = null;
                    file.Dispose();
                }
                _files.RemoveAt(i);
            }
        }

        #endregion

        #region mothod

        /// <summary>
        /// 附件组编码格式：
        /// 存储区块头(存储附件组头信息，存储附件组中有效附件的信息列表以及其在附件中端点位置和长度),dataStart对应位置
        /// 存储区块1(附件内容)
        /// 
        /// 存储区块N-1(附件内容)
        /// 存储区块N(附件组附件)
        /// </summary>
        /// <returns></returns>
        protected override byte[] EncodeDataBytes()
        {
            // No files gives null, which the base stores as empty, so DataBytes then returns null.
            if (_files.Count == 0) return null;

            //去除无效的附件
            for (var i = _files.Count - 1; i >= 0; i--)
            {
                // Null entries are dropped here, so the offset pass, the header list and the copy
                // pass all see only real files.
                if (_files[i] == null)
                    _files.RemoveAt(i);
            }

            //实际数据的长度
            var dataLength = 0;
            //实际包含数据的文件
            var files = new JsonObject[_files.Count];
            for (int i = 0, n = _files.Count; i < n; i++)
            {
                var file = _files[i];
                // A file without a stream counts as zero bytes.
                var fileLength = file.DataStream == null ? 0 : (int)file.DataStream.Length;

                // Offsets are relative to the end of the header. For example, files of 10, 0 and 5
                // bytes get starts 0, 10 and 10, and dataLength ends at 15. Setting these fires
                // the file's notification, which the base clears after encoding.
                file.SectionStart = dataLength;
                file.SectionLength = fileLength;
                dataLength += fileLength;
                files[i] = file.InfoData;
            }

            _infoData[FilesTag] = files; //保存文件列表信息
            // The offsets must already be set, because the header text is built from the info
            // objects listed just above.
            var fileArrayData = EncodeHeadInfo();

            // When every file is empty, the header alone is the encoded value.
            if (dataLength == 0) return fileArrayData;

            var buffData = new byte[fileArrayData.Length + dataLength];
            Array.Copy(fileArrayData, buffData, fileArrayData.Length);

            // From here dataLength is reused as the write position, starting just past the header.
            dataLength = fileArrayData.Length; //后继文件数据开始的地方

            for (int i = 0, n = _files.Count; i < n; i++)
            {
                var file = _files[i];
                if (file.DataStream != null)
                {
                    var fileLength = (int)file.DataStream.Length;
                    // Rewinds each stream so it is copied from its first byte, in the same order
                    // used to compute the offsets.
                    file.DataStream.Position = 0;
                    file.DataStream.Read(buffData, dataLength, fileLength);

                    dataLength += fileLength;
                }
            }
            return buffData;
        }

        protected override void DecodeDataBytes(byte[] newData)
        {
            var dataStart = 0;
            // Existing files are disposed before the new list is read.
            ClearFiles();

            //解析附加信息。
            dataStart = DecodeHeadInfo(newData);

            //头部信息之后还有具体的附件数据。

            var files = (System.Collections.IList)_infoData[FilesTag];
            // A header without a Files entry, including the one created for empty data, yields no
            // files.
            if (files != null)
            {
                //解析附件列表信息
                for (int i = 0, n = files.Count; i < n; i++)
                {
                    // Wraps a copy of the dictionary. A missing FileGuid gets a new one, and no
                    // notification fires yet because the section isn't hooked.
                    var file = new BlobSection((IDictionary<string, object>)files[i]);
                    // A freshly built section has no handler, so it is always hooked here.
                    if (file.OnDataChange == null)
                        file.OnDataChange = BlobDataChanged;
                    if (file.SectionLength >= 0)
                        file.DataStream = new MemoryStream(newData, dataStart + file.SectionStart, file.SectionLength);
                    _files.Add(file);
                }
            }
        }

        #endregion

        #region IDisposable 成员

        public override void Dispose()
        {
            // Disposes every file and its stream before the base releases the header and bytes.
            ClearFiles();
            base.Dispose();
        }

        #endregion
    }

    /// <summary>
    /// 表示附件组中的一个文件。
    /// </summary>
    public class BlobSection : IDisposable
    {
        #region Readonly & Constant

        /// <summary>
        /// 相对地址目录
        /// </summary>
        public static readonly string FileRelativePathTag = "RelativePath";
        /// <summary>
        /// 文件guid
        /// </summary>
        public static readonly string FileGuidTag = "FileGuid";
        /// <summary>
        /// 文件类型名称标签
        /// </summary>
        public static readonly string DataTypeTag = "DataType";
        /// <summary>
        /// 文件名标签。
        /// </summary>
        public static readonly string FileNameTag = "FileName";
        /// <summary>
        /// 文件说明的标签。
        /// </summary>
        public static readonly string DescriptionTag = "Description";
        /// <summary>
        /// 文件的更新时间
        /// </summary>
        public static readonly string ModifyTimeTag = "ModifyTime";
        /// <summary>
        /// 文件在附件组中的起始位置。
        /// </summary>
        public static readonly string SectionStartTag = "SectionStart";
        /// <summary>
        /// 文件在附件组中的长度。
        /// </summary>
        public static readonly string SectionLengthTag = "SectionLength";

        #endregion

        #region 创建实例

        public BlobSection()
        {
            // A new file always gets a fresh GUID.
            _infoData = new JsonObject();
            FileGuid = Guid.NewGuid().ToString();
        }

        internal BlobSection(JsonObject infoData)
        {
            // Uses the given JsonObject itself, so edits through this section change that object
            // too. A GUID is added only when none is present.
            _infoData = infoData;
            //创建文件的时候不指定文件Guid
            if (string.IsNullOrEmpty(FileGuid))
                FileGuid = Guid.NewGuid().ToString();
        }

        internal BlobSection(IDictionary<string, object> infoData)
        {
            _infoData = new JsonObject(infoData);
            //创建文件的时候不指定文件Guid
            if (string.IsNullOrEmpty(FileGuid))
                FileGuid = Guid.NewGuid().ToString();
        }

        #endregion

        /// <summary>
        /// Shares the other section's info object rather than copying it, so later metadata edits
        /// through either section affect both. The stream isn't taken, and the method returns this
        /// for chaining.
        /// </summary>
        public BlobSection CopyFrom(BlobSection blobSection)
        {
            _infoData = blobSection.InfoData;
            //创建文件的时候不指定文件Guid
            if (string.IsNullOrEmpty(FileGuid))
                FileGuid = Guid.NewGuid().ToString();
            return this;
        }

        #region 属性

        private JsonObject _infoData;
        private bool _modified;
        private BlobDataNotify _onDataChange;
        private Stream _dataStream;

        /// <summary>
        /// 文件是否修改。
        /// </summary>
        public bool Modified
        {
            get { return _modified; }
            // Every assignment, including false, notifies the owner.
            set
            {
                _modified = value;
                if (_onDataChange != null)
                    _onDataChange(this);
            }
        }

        /// <summary>
        /// 用于当文件更新时，通知上级对象。
        /// </summary>
        protected internal BlobDataNotify OnDataChange
        {
            get { return _onDataChange; }
            set { _onDataChange = value; }
        }

        /// <summary>
        /// 文件的其他数据信息
        /// </summary>
        public JsonObject InfoData
        {
            get
            {
                return _infoData;
            }
        }

        /// <summary>
        /// 文件相对路径
        /// </summary>
        public string FileRelativePath
        {
            get
            {
                return (string)_infoData[FileRelativePathTag];
            }
            set
            {
                // The change is reported before the new value is stored. This works for BlobFiles
                // because its handler only sets flags and encodes later.
                var oldValue = (string)_infoData[FileRelativePathTag];
                if (!Equals(oldValue, value))
                    Modified = true;
                _infoData[FileRelativePathTag] = value;
            }
        }

        /// <summary>
        /// 文件的GUID信息，用于保持文件名称和服务器端的文件名称一致性
        /// 只读属性
        /// </summary>
        public string FileGuid
        {
            get
            {
                if (_infoData[FileGuidTag] == null)
                    return null;

                return (string)_infoData[FileGuidTag];
            }
            // Always marks the file modified, even when the value is unchanged.
            private set
            {
                _infoData[FileGuidTag] = value;
                Modified = true;
            }
        }
        

        /// <summary>
        /// 文件的类型标识。
        /// </summary>
        public string DataType
        {
            get
            {
                return (string)_infoData[DataTypeTag];
            }
            set
            {
                var oldValue = (string)_infoData[DataTypeTag];
                if (!Equals(oldValue, value))
                    Modified = true;
                _infoData[DataTypeTag] = value;
            }
        }

        /// <summary>
        /// 文件名。
        /// </summary>
        public string FileName
        {
            get
            {
                return (string) _infoData[FileNameTag];
            }
            set
            {
                var oldValue = (string)_infoData[FileNameTag];
                if (!Equals(oldValue, value))
                    Modified = true;
                _infoData[FileNameTag] = value;
            }
        }

        /// <summary>
        /// 文件的说明。
        /// </summary>
        public string Description
        {
            get
            {
                return (string)_infoData[DescriptionTag];
            }
            set
            {
                var oldValue = (string)_infoData[DescriptionTag];
                if (!Equals(oldValue, value))
                    Modified = true;
                _infoData[DescriptionTag] = value;
            }
        }

        public string ModifyTime
        {
            get
            {
                return (string)_infoData[ModifyTimeTag];
            }
            set
            {
                var oldValue = (string)_infoData[ModifyTimeTag];
                if (!Equals(oldValue, value))
                    Modified = true;
                _infoData[ModifyTimeTag] = value;
            }
        }

        protected internal int SectionStart
        {
            get
            {
                // Stored as text, and a missing entry converts to 0.
                return Convert.ToInt32(_infoData[SectionStartTag]);
            }
            set
            {
                var oldValue = (string)_infoData[SectionStartTag];
                if (!Equals(oldValue, value))
                    Modified = true;
                // Stores the number as its decimal text.
                _infoData[SectionStartTag] = value.ToString();
            }
        }

        protected internal int SectionLength
        {
            get
            {
                return Convert.ToInt32(_infoData[SectionLengthTag]);
            }
            set
            {
                var oldValue = (string)_infoData[SectionLengthTag];
                if (!Equals(oldValue, value))
                    Modified = true;
                _infoData[SectionLengthTag] = value.ToString();
            }
        }

        /// <summary>
        /// 文件内容
        /// </summary>
        public Stream DataStream
        {
            get
            {
                return _dataStream;
            }
            set
            {
                // Any assignment marks the file modified, and the previous stream is not disposed.
                Modified = true;
                _dataStream = value;
            }
        }
        #endregion

        #region IDisposable 成员

        public void Dispose()
        {
            // The info object is only released, not cleared, since CopyFrom or the JsonObject
            // constructor may share it; only the stream is disposed.
            _infoData = null;
            if (_dataStream != null)
            {
                _dataStream.Dispose();
                _dataStream = null;
            }
        }

        #endregion
    }
}
