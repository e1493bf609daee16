/*
 * Returns one IBlobFileTransfer shared by every caller, built on the first call using
 * double-checked locking. After that call the argument is ignored, so the first caller's type
 * decides local, UNC or FTP transfer for the process. A type not listed throws and leaves the
 * instance null, so a later call can try again.
 */
using CaltaFen.Nep;
using CaltaFen.ROL;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.DataAccess.Impl.Data.Blob
{
    /// <summary>
    /// 二进制文件的传输工厂。
    /// <para>依据指定的配置，生产DataTransfer实例。</para>
    /// </summary>
    public class BlobFileTransferFactory
    {
        private static readonly object InitLock = new object();

        private static IBlobFileTransfer DefaultInstance;

        public static IBlobFileTransfer NewInstance(CaltaFen.ROL.DataAccess.Blob.BlobFileTransferEnum blobFileTransfer)
        {
            if (DefaultInstance == null)
            {
                lock (InitLock)
                {
                    if (DefaultInstance == null)
                    {
                        switch (blobFileTransfer)
                        {
                            case CaltaFen.ROL.DataAccess.Blob.BlobFileTransferEnum.LocalFile:
                                DefaultInstance = new LocalBlobFileTransfer();
                                break;
                            case CaltaFen.ROL.DataAccess.Blob.BlobFileTransferEnum.UNCFile:
                                DefaultInstance = new UNCBlobFileTransfer();
                                break;
                            case CaltaFen.ROL.DataAccess.Blob.BlobFileTransferEnum.FTPFile:
                                DefaultInstance = new FTPBlobFileTransfer();
                                break;
                            default:
                                // StoreDB, or any other value not listed, lands here because it
                                // has no file transfer.
                                throw new System.ComponentModel.InvalidEnumArgumentException();
                        }
                    }
                }
            }

            return DefaultInstance;
        }
    }
}
