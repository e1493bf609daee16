/*
 * Tracks blob-file transactions and records, per record key, the file writes and deletes so that
 * stored files follow the database commit or rollback. The static constructor registers the
 * transaction type and one manager instance with the factory under the blob flag. Transactions are
 * registered by id and get a lock object, shared with any already-locked transaction they conflict
 * with; they are dropped from both maps after commit or rollback. Each BlobFileTransaction keeps
 * one RecordOpers per key, which saves new file data at once, deletes old files on Commit and new
 * ones on Rollback. UpdateRecordBeforeDbCommit re-reads old paths from the database beforehand so
 * Commit removes what the row actually referenced.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Blob;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep.DA;
using CaltaFen.Nep.Special;

namespace CaltaFen.ROL.DataAccess.Impl.Data.Blob
{
    class BlobFileTransactionManager : ICustomTransactionManager
    {
        /// <summary>
        /// Registered transactions keyed by TransactionId; every access locks the dictionary
        /// itself.
        /// </summary>
        private readonly Dictionary<long, CustomTransaction> _allTransaction = new Dictionary<long, CustomTransaction>();

        /// <summary>
        /// Lock object handed to each transaction, keyed by its id; conflicting transactions
        /// receive the same object.
        /// </summary>
        private readonly Dictionary<long, object> _transactionLocks = new Dictionary<long, object>();

        static BlobFileTransactionManager()
        {
            CustomTransaction.RegisterCustomTransaction(typeof(BlobFileTransaction));
            CustomTransactionFactory.RegisterICustomTransactionManagerImpl(CustomTransactionFactory.BlobFileTransactionFlag, new BlobFileTransactionManager());
        }

        /// <summary>
        /// A null argument throws ArgumentNullException and a repeated id throws ArgumentException.
        /// Registration must come first, because GetTransactionLockObj looks the transaction up by
        /// id.
        /// </summary>
        public void RegisterTransaction(CustomTransaction customTransaction)
        {
            if (customTransaction == null)
            {
                throw new ArgumentNullException("customTransaction");
            }

            lock (_allTransaction)
            {
                if (_allTransaction.ContainsKey(customTransaction.TransactionId))
                {
                    throw new ArgumentException("事务已存在。");
                }

                _allTransaction.Add(customTransaction.TransactionId, customTransaction);
            }
        }

        private CustomTransaction GetTransaction(long transactionId)
        {
            CustomTransaction tranInstance;
            lock (_allTransaction)
            {
                // The indexer throws KeyNotFoundException for an unregistered id, unlike
                // QueryTransaction, which returns null.
                tranInstance = _allTransaction[transactionId];
            }

            return tranInstance;
        }

        public CustomTransaction QueryTransaction(long transactionId)
        {
            CustomTransaction tranInstance;

            lock (_allTransaction)
            {
                if (_allTransaction.TryGetValue(transactionId, out tranInstance))
                {
                    return tranInstance;
                }
            }

            return null;
        }

        /// <summary>
        /// Runs with _transactionLocks held and takes the _allTransaction lock inside it. The first
        /// already-locked transaction that shares a key with this one lends its object; otherwise a
        /// new one is made. Example: T1 writes key K and gets new object A; T2 also writes K, finds
        /// T1 exclusive and is given A as well.
        /// </summary>
        public object GetTransactionLockObj(CustomTransaction customTransaction)
        {
            object result = null;

            lock (_transactionLocks)
            {
                //因为使用的是写平反，所以只需要与其它事务比较一下即可，因为其它事务肯定不是独占的。
                CustomTransaction curTran = GetTransaction(customTransaction.TransactionId);
                foreach (KeyValuePair<long, object> kv in _transactionLocks)
                {
                    CustomTransaction otherTran = GetTransaction(kv.Key);
                    if (otherTran != null)
                    {
                        if (curTran.IsExclusive(otherTran))
                        {
                            result = kv.Value;
                            break;
                        }
                    }
                }

                if (result == null)
                {
                    result = new object();
                }

                // Dictionary.Add throws ArgumentException if this transaction already holds a lock
                // entry, so each transaction may ask only once until it is removed.
                _transactionLocks.Add(curTran.TransactionId, result);

                return result;
            }
        }

        /// <summary>
        /// The two locks are taken one after the other, never nested. Removing an id that is absent
        /// does nothing.
        /// </summary>
        public void RemoveTransactionAfterCommitRollback(CustomTransaction customTransaction)
        {
            lock (_transactionLocks)
            {
                _transactionLocks.Remove(customTransaction.TransactionId);
            }

            lock (_allTransaction)
            {
                _allTransaction.Remove(customTransaction.TransactionId);
            }
        }
    }

    class BlobFileTransaction : CustomTransaction
    {
        /// <summary>
        /// One RecordOpers per record key touched by this transaction, created on first write or
        /// delete.
        /// </summary>
        private Dictionary<TransactionKeyValue, RecordOpers> _opers = new Dictionary<TransactionKeyValue, RecordOpers>();

        public BlobFileTransaction(long transactionId)
            : base(transactionId)
        {
        }

        /// <summary>
        /// True when both transactions hold an entry for at least one common key. Any transaction
        /// that is not a BlobFileTransaction never conflicts.
        /// </summary>
        public override bool IsExclusive(CustomTransaction otherObj)
        {
            BlobFileTransaction otherTran = otherObj as BlobFileTransaction;
            if (otherTran == null)
            {
                return false;
            }

            //有一个操作是相同的，那么这个操作就是独立的，应该一个一个的处理。

            foreach (KeyValuePair<TransactionKeyValue, RecordOpers> kv in _opers)
            {
                if (otherTran._opers.ContainsKey(kv.Key))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks up or creates the entry under the _opers lock, so concurrent writes to one key
        /// share a single RecordOpers.
        /// </summary>
        private RecordOpers GetRecordOpers(TransactionKeyValue keyValue)
        {
            RecordOpers value;
            lock (_opers)
            {
                if (!_opers.TryGetValue(keyValue, out value))
                {
                    value = new RecordOpers(keyValue);
                    _opers.Add(keyValue, value);
                }

                return value;
            }
        }

        /// <summary>
        /// Values are cast with 'as', so anything that is not BlobFiles arrives as null and clears
        /// the new path.
        /// </summary>
        public override void WriteValue(TransactionKeyValue keyValues, object oldValue, object newValue)
        {
            RecordOpers recordOpers = GetRecordOpers(keyValues);
            recordOpers.Write(oldValue as BlobFiles, newValue as BlobFiles);
        }

        public override void DeleteValue(TransactionKeyValue keyValues, object oldValue)
        {
            RecordOpers recordOpers = GetRecordOpers(keyValues);
            recordOpers.Delete(oldValue as BlobFiles);
        }

        /// <summary>
        /// Deletes each record's old files; the files written during the transaction stay.
        /// </summary>
        public override void Commit()
        {
            foreach (var kv in _opers)
            {
                kv.Value.Commit();
            }
        }

        /// <summary>
        /// Deletes the files each record wrote during the transaction; the old files stay.
        /// </summary>
        public override void RollBack()
        {
            foreach (var kv in _opers)
            {
                kv.Value.Rollback();
            }
        }

        public override void UpdateRecordBeforeDbCommit()
        {
            // Snapshots the entries into a list, which is passed to UpdateOldValues through the
            // context's AsyncDo. The returned handle is then joined; the context supplies the Dao
            // that is queried.
            List<RecordOpers> recordOperses = new List<RecordOpers>(_opers.Count);
            foreach (KeyValuePair<TransactionKeyValue, RecordOpers> kv in _opers)
            {
                recordOperses.Add(kv.Value);
            }

            var asyncHandle = AppUtils.CurrentContext.AsyncDo(UpdateOldValues, recordOperses);
            AppUtils.CurrentContext.Join(asyncHandle);
        }

        public static void UpdateOldValues(IContext context, List<RecordOpers> recordOperses)
        {
            foreach (RecordOpers recordOper in recordOperses)
            {
                recordOper.UpdateOldValues(context.Dao);
            }
        }
    }

    /// <summary>
    /// Holds one record's file state within a transaction. Example: Write(old A, new B) saves B
    /// with OldPath=A and NewPath=B. A later Write(old B, new C) deletes B and sets NewPath=C,
    /// while OldPath stays A. Commit then deletes A; Rollback deletes C.
    /// </summary>
    class RecordOpers
    {
        public readonly FieldKeyInfos KeyValues;

        /// <summary>
        /// Path of the files the record held before the transaction, or empty when it had none.
        /// </summary>
        public string OldPath
        {
            get;
            private set;
        }

        /// <summary>
        /// Path of files this transaction has written for the record, or empty.
        /// </summary>
        public string NewPath
        {
            get;
            private set;
        }

        public OperType LastOpType
        {
            get;
            private set;
        }

        public RecordOpers(TransactionKeyValue keyValue)
        {
            KeyValues = keyValue as FieldKeyInfos;
            OldPath = string.Empty;
            NewPath = string.Empty;
        }

        public void Write(BlobFiles oldValue, BlobFiles newBlobFiles)
        {
            lock (KeyValues)
            {
                // A file written earlier in the same transaction is replaced, so it is deleted
                // first.
                if (!string.IsNullOrEmpty(NewPath))
                {
                    DeleteFile(NewPath);
                }

                if (newBlobFiles != null)
                {
                    // GetRelativePath throws when the value has no sections or its first section
                    // has no path.
                    NewPath = BlobFilesUtils.GetRelativePath(newBlobFiles);
                }
                else
                {
                    NewPath = string.Empty;
                }

                // Only the first old value seen is kept; later calls pass values this transaction
                // itself wrote.
                if (string.IsNullOrEmpty(OldPath) && (oldValue != null))
                {
                    OldPath = BlobFilesUtils.GetRelativePath(oldValue);
                }

                if (newBlobFiles != null)
                {
                    byte[] data = newBlobFiles.DataBytes;

                    // With null or empty data no file is saved, yet NewPath is still set from the
                    // descriptor.
                    if ((data != null) && (data.Length > 0))
                    {
                        IBlobFileTransfer blobFileTransfer =
                            BlobFileTransferFactory.NewInstance(BlobFilesUtils.GetTransferType());
                        blobFileTransfer.SaveBlobFiles(NewPath, data);
                    }
                }

                LastOpType = OperType.Update;
            }
        }

        /// <summary>
        /// Drops any file written earlier in this transaction and keeps the first old path, so
        /// Commit still removes the original files.
        /// </summary>
        public void Delete(BlobFiles oldValue)
        {
            lock (KeyValues)
            {
                if (!string.IsNullOrEmpty(NewPath))
                {
                    DeleteFile(NewPath);
                }

                if (string.IsNullOrEmpty(OldPath) && (oldValue != null))
                {
                    OldPath = BlobFilesUtils.GetRelativePath(oldValue);
                }

                NewPath = string.Empty;
                LastOpType = OperType.Delete;
            }
        }

        public void Commit()
        {
            //已存在的文件需要删除掉
            DeleteFile(OldPath);
        }

        private void DeleteFile(string relativePath)
        {
            if (!string.IsNullOrEmpty(relativePath))
            {
                IBlobFileTransfer blobFileTransfer =
                    BlobFileTransferFactory.NewInstance(BlobFilesUtils.GetTransferType());
                blobFileTransfer.DeleteBlobFiles(relativePath);
            }
        }

        /// <summary>
        /// Overwrites OldPath with what the database holds now. A DBNull value, a null value or
        /// zero files all give an empty path, so Commit deletes nothing.
        /// </summary>
        public void UpdateOldValues(IDao dao)
        {
            object oldDbVal = KeyValues.QueryValue(dao);

            if (oldDbVal is DBNull)
            {
                OldPath = string.Empty;
                return;
            }

            if (oldDbVal == null)
            {
                OldPath = string.Empty;
                return;
            }

            // The raw column bytes are parsed back into a descriptor to read its path.
            BlobFiles oldBlobFiles =    new BlobFiles()
                                        {
                                            DataBytes = (byte[])oldDbVal
                                        };

            if (oldBlobFiles.FileCount == 0)
            {
                OldPath = string.Empty;
                return;
            }

            //更新,不锁定,因为这不属于事务性的操作。
            OldPath = BlobFilesUtils.GetRelativePath(oldBlobFiles);
        }

        public void Rollback()
        {
            if (!string.IsNullOrEmpty(NewPath))
            {
                DeleteFile(NewPath);
            }
        }
    }

}
