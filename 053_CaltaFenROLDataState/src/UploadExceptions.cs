/*
 * Defines the exceptions raised by data-state changes: a common base, a stage-upload failure whose
 * message names the lower units that blocked it, a stage-reject failure and an authority failure.
 * UploadByStageException builds its text in its constructor. It loads the task's default entity
 * view for the period and area and maps each failing entity key to its row caption.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using CaltaFen.ROL.DataState.DataUploadManageImpl;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.StaticNames;
using com.miletra.expression.common;
using com.miletra.expression.intf;

namespace CaltaFen.ROL.DataState
{
    /// <summary>
    /// 上报填报数据状态时的异常。
    /// </summary>
    public class DataStateException : Exception
    {
        public DataStateException()
            : base()
        {            
        }

        public DataStateException(string message)
            : base (message)
        {
            
        }
    }

    /// <summary>
    /// 按级上报时由于检查不通过引发的异常。
    /// </summary>
    public class UploadByStageException : DataStateException
    {
        private string _message;

        private readonly List<string> _errorEntityKeys = new List<string>();

        /// <summary>
        /// Rejects a null or empty key list. The keys are copied, so later changes to the caller's
        /// list do not affect the message.
        /// </summary>
        internal UploadByStageException(IContext context, int taskId, string period, string areaCode, IList<string> errorEntityKeys)
        {
            if (errorEntityKeys == null)
            {
                throw new ArgumentNullException("errorEntityKeys");
            }
            if (errorEntityKeys.Count == 0)
            {
                throw new ArgumentException("errorEntityKeys是空列表。");
            }
            this._errorEntityKeys = new List<string>();
            this._errorEntityKeys.AddRange(errorEntityKeys);
            this.GenerateMessage(context, taskId, period, areaCode);
        }

        private void GenerateMessage(IContext context, int taskId, string period, string areaCode)
        {
            if (this._errorEntityKeys.Count == 0)
            {
                this._message = "请确认所有下级单位均已" + StaticName.Upload + "！";
                return;
            }
            // Loads the full entity table without authority filtering, so units the current user
            // cannot see are still named.
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
            query.MasterKeys = new NameValueSet();
            query.LoadMode = EntityLoadMode.EntityFull;
            query.FilterRowByAuthority = false;
            query.EntityView = DataUploadManageUtil.GetDefaultEntityViewDefine(taskId, context);
            query.DataAreaCode = areaCode;
            query.DefaultTaskId = taskId;
            query.MasterKeys["时期"] = period;
            // A set, so units with the same caption appear once; keys not found in the table are
            // skipped.
            HashSet<string> entities = new HashSet<string>();
            using (IEntityTable entityTable = query.ExecuteReader(context))
            {
                foreach (string key in this._errorEntityKeys)
                {
                    IDataRow unitRow = entityTable.FindByEntityKey(key);
                    if (unitRow != null)
                    {
                        string unitTitle = unitRow.RowCaption;
                        entities.Add(unitTitle);
                    }
                }
            }
            // If no key matched a row, the generic message is used.
            if (entities.Count == 0)
            {
                this._message = "请确认所有下级单位均已" + StaticName.Upload + "！";
                return;
            }
            StringBuilder str = new StringBuilder();
            foreach (string unit in entities)
            {
                str.Append("【");
                str.Append(unit);
                str.Append("】、");
            }
            // Removes the trailing separator. Example: captions A and B give 【A】、【B】、, then
            // 【A】、【B】.
            str.Length = str.Length - 1;
            this._message = "下级单位" + str.ToString() + "未" + StaticName.Upload + "，请确认所有下级单位均已" + StaticName.Upload + "！";
        }

        /// <summary>
        /// Returns the generated text instead of the base message, which the parameterless base
        /// constructor left at its default.
        /// </summary>
        public override string Message
        {
            get
            {
                return this._message;
            }
        }
    }

    /// <summary>
    /// 按级退回时由于检查不通过引发的异常。
    /// </summary>
    public class RejectByStageException : DataStateException
    {
        /// <summary>
        /// A fixed message; no unit details are collected for rejections.
        /// </summary>
        internal RejectByStageException()
            : base("请确认上级单位已经" + StaticName.Return + "！")
        {
        }
    }

    /// <summary>
    /// 由于权限不足引发的异常。
    /// </summary>
    public class DataUploadAuthorityException : DataStateException
    {
        /// <summary>
        /// 初始化CaltaFen.ROL.DataState.DataUploadAuthorityException类的新实例。
        /// </summary>
        public DataUploadAuthorityException()
            : base("您没有进行该操作的权限。")
        {
        }

        /// <summary>
        /// 初始化CaltaFen.ROL.DataState.DataUploadAuthorityException类的新实例。
        /// </summary>
        /// <param name="message">描述异常的信息。</param>
        public DataUploadAuthorityException(string message)
            : base(message)
        {
        }
    }
}
