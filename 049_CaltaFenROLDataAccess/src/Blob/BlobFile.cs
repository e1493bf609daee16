/*
 * Packs a single BlobSection into the byte payload of a container that has an info header, and
 * unpacks it again. On encode, the section's info goes into the inherited info data under the
 * "File" key. The header is then encoded and the section's stream bytes are appended after it. On
 * decode, the header is read first and the section is rebuilt from that same key. The rebuilt
 * section gets a stream over the bytes that follow the header. The File setter moves the change
 * callback from the old section to the new one and then reports the change.
 */
using CaltaFen.ROL.UI.Model.Types;
using System;
using System.IO;

namespace CaltaFen.ROL.DataAccess.Blob {
  /// <summary>
  /// <para>Blob文件</para>
  /// <para>适用于文件数据的二级容器</para>
  /// </summary>
  public class BlobFile : BlobDataWithInfoHeader {

    private const string FileTag = "File";
    private BlobSection _file;

    /// <summary>
    /// Blob文件
    /// </summary>
    public BlobSection File {
      get { return _file; }
      set {
        // Assigning the section already held does nothing, so no change is reported for it.
        if (ReferenceEquals(_file, value)) {
          return;
        }
        if (_file != null) {
          // Detaching the old section's callback stops a replaced section from still reporting
          // changes to this container.
          _file.OnDataChange = null;
        }
        _file = value;
        if (_file != null) {
          _file.OnDataChange = BlobDataChanged;
        }
        // The change is reported even when the new value is null, so clearing the file also counts
        // as a change.
        this.BlobDataChanged(_file);
      }
    }

    /// <summary>
    /// 编码DataBytes，封装时调用
    /// </summary>
    /// <returns>编码的数据</returns>
    protected override byte[] EncodeDataBytes() {
      if (this._file == null) {
        return null;
      }

      int dataLength = this._file.DataStream != null ? (int)this._file.DataStream.Length : 0;

      // The one section's bytes sit right after the header, so its start is 0 relative to the
      // header end. DecodeDataBytes adds the header length back on.
      this._file.SectionStart = 0;
      this._file.SectionLength = dataLength;

      // The section info has to be in _infoData before EncodeHeadInfo runs, or the header would
      // not describe the section.
      _infoData[FileTag] = _file.InfoData;

      byte[] headBytes = this.EncodeHeadInfo();
      if (this._file.DataStream == null) {
        return headBytes;
      }

      byte[] bytes = new byte[headBytes.Length + dataLength];
      System.Array.Copy(headBytes, bytes, headBytes.Length);
      this._file.DataStream.Position = 0;
      this._file.DataStream.Read(bytes, headBytes.Length, dataLength);
      return bytes;
    }

    /// <summary>
    /// 解码DataBytes, 在解封的时候被调用
    /// </summary>
    protected override void DecodeDataBytes(byte[] newData) {
      BlobSection section = null;

      int infoLen = this.DecodeHeadInfo(newData);

      JsonObject tmp = _infoData[FileTag] as JsonObject;
      if (tmp != null) {
        section = new BlobSection(tmp);
        if (section.OnDataChange == null) {
          section.OnDataChange = this.BlobDataChanged;
        }
        if (section.SectionLength > 0) {
          // The MemoryStream wraps newData without copying it. For example, a 40-byte header,
          // SectionStart 0 and SectionLength 100 give a view over bytes 40 to 139 of the same
          // array.
          section.DataStream = new MemoryStream(newData, infoLen + section.SectionStart, section.SectionLength);
        }
      }
      // Assigning through the setter attaches the callback and reports the change. When the header
      // has no "File" entry, File becomes null.
      this.File = section;
    }

    public override void Dispose() {
      if (this._file != null) {
        this._file.Dispose();
        // The section is disposed and dropped before the base cleanup runs.
        _file = null;
      }
      base.Dispose();
    }
  }
}
