/*
 * Data types and constants for links between a field in the current task and a field in a target
 * task, plus a factory for the controllers that manage them. Setting CurrentField or TargetField
 * also fills the matching field and table codes. Clone relies on this: it copies the codes first
 * and then assigns the fields, so non-null fields overwrite the copied codes. The factory hands
 * out a new field-link controller on each call but keeps a single history mapping controller and a
 * single history config setting in static fields.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Framework;
using CaltaFen.Framework.Asm;
using CaltaFen.Framework.Common;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Definitions
{
    public class FieldLinkDefine
    {
        public int ID { get; set; }
        public string CurTaskCode { get; set; }
        public string CurFieldCode { get; set; }
        public string CurTableCode { get; set; }
        public string CurFormCode { get; set; }
        public string TarTaskCode { get; set; }
        public string TarFieldCode { get; set; }
        public string TarTableCode { get; set; }
        public string TarFormCode { get; set; }
        public int LinkGroupID { get; set; }
        public int TarID { get; set; }
        private FieldDefine currentField;
        public FieldDefine CurrentField
        {
            get
            {
                return currentField;
            }
            set
            {
                this.currentField = value;
                // A null field only clears the reference; the codes set earlier stay in place.
                if (value != null)
                {
                    this.CurFieldCode = value.Code;
                    this.CurTableCode = value.TableName;
                }
            }
        }
        private FieldDefine targetField;
        public FieldDefine TargetField
        {
            get
            {
                return targetField;
            }
            set
            {
                this.targetField = value;
                if (value != null)
                {
                    this.TarFieldCode = value.Code;
                    this.TarTableCode = value.TableName;
                }
            }
        }
        public int CurFormID { get; set; }
        public int TarFormID { get; set; }

        /// <summary>
        /// 对本次工作流中找不到匹配字段时，增加用设定名称查找字段匹配的功能。
        /// </summary>
        public FieldMapStrategyEnum FieldMapStreategy { get; set; }


        /// <summary>
        /// Copies the ID, codes, fields and form IDs; LinkGroupID, TarID and FieldMapStreategy are
        /// not copied, so the clone keeps their default values.
        /// </summary>
        public FieldLinkDefine Clone()
        {
            FieldLinkDefine fieldLink = new FieldLinkDefine();
            fieldLink.ID = ID;
            fieldLink.CurTaskCode = CurTaskCode;
            fieldLink.CurFieldCode = CurFieldCode;
            fieldLink.CurTableCode = CurTableCode;
            fieldLink.CurFormCode = CurFormCode;
            fieldLink.TarTaskCode = TarTaskCode;
            fieldLink.TarFieldCode = TarFieldCode;
            fieldLink.TarTableCode = TarTableCode;
            fieldLink.TarFormCode = TarFormCode;
            // These setters run after the code copies, so CurFieldCode and CurTableCode come from
            // CurrentField whenever it is non-null. For example, a source with CurFieldCode "A"
            // but CurrentField.Code "B" yields a clone with "B".
            fieldLink.CurrentField = CurrentField;
            fieldLink.TargetField = TargetField;
            fieldLink.CurFormID = CurFormID;
            fieldLink.TarFormID = TarFormID;

            return fieldLink;
        }
    }

    public class FieldMapDTO
    {
        public int ID { get; set; }
        public string TaskCode { get; set; }
        public string FieldCode { get; set; }
        public string TableCode { get; set; }
        public string FormCode { get; set; }
        public int FormID { get; set; }
        public int LinkGroupID { get; set; }

        /// <summary>
        /// 对本次工作流中找不到匹配字段时，增加用设定名称查找字段匹配的功能。
        /// </summary>
        public FieldMapStrategyEnum FieldMapStreategy { get; set; }
    }

    public class FieldLinkConst
    {
        public const string FormulaFlag = "$GS$";//公式标示，不要修改
        public const string FormulaFlagDescription = "公式";
        /// <summary>
        /// Composite format string with two slots, so string.Format with "A" and "B" gives "A_B".
        /// </summary>
        public const string FieldLinkKeyFormat = "{0}_{1}";//需求映射对
        public const string DefaultTaskId = "DefaultTaskId";
        public const string LinkedFieldsFlag = "LinkedFieldsFlag";
    }

    public class FieldDefineLinkOperateArgs : EventArgs
    {
        private System.Collections.Generic.List<FieldLinkDefine> FieldLinks
        {
            get;
            set;
        }
    }

    public class FieldLinkControllerManagerFactory
    {
        public static IFieldLinkController CreateFieldLinkDAO(IContext context)
        {
            // The concrete controller type is resolved through LateBindingManager rather than
            // referenced here.
            IFieldLinkController ctrl = LateBindingManager.NewBindingInstance<IFieldLinkController>();
            // Each call gets its own controller, so each caller keeps the context it passed.
            ctrl.RolContext = context;
            return ctrl;
        }
        /// <summary>
        /// The first call creates the controller and later calls return that same instance;
        /// volatile makes the stored reference visible to other threads.
        /// </summary>
        private static volatile CaltaFen.ROL.Definitions.HistoryFieldLink.IHistoryDWMappingController historyMapCtrl;
        public static CaltaFen.ROL.Definitions.HistoryFieldLink.IHistoryDWMappingController CreateHistoryDWMappingController()
        {
            if (historyMapCtrl == null)
            {
                historyMapCtrl = LateBindingManager.NewBindingInstance<CaltaFen.ROL.Definitions.HistoryFieldLink.IHistoryDWMappingController>();
            }
            return historyMapCtrl;
        }
        /// <summary>
        /// Same lazy static caching as the history mapping controller above.
        /// </summary>
        private static volatile CaltaFen.ROL.Definitions.HistoryFieldLink.IHistoryFieldMapConfigSetting _historyFieldMapConfigSetting;
        public static CaltaFen.ROL.Definitions.HistoryFieldLink.IHistoryFieldMapConfigSetting CreateHistoryFieldMapConfigSetting()
        {
            if (_historyFieldMapConfigSetting == null)
            {
                _historyFieldMapConfigSetting = LateBindingManager.NewBindingInstance<CaltaFen.ROL.Definitions.HistoryFieldLink.IHistoryFieldMapConfigSetting>();
            }
            return _historyFieldMapConfigSetting;
        }
    }
}
