/*
 * Makes sure the database objects that the parameter tables rely on exist: one event-log table and
 * a series of sequences. The table is built from a dictionary of column descriptions and then
 * given a primary key constraint. Each method first asks DboManager whether its object is already
 * there and returns at once if it is, so running it again after a successful run creates nothing.
 * Sequence names come either from a literal string or from GetSeqName with a ParamTableType value.
 * The methods keep no state of their own, DboManager is the only thing they share, and none of
 * them needs another to have run first.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Library.DAO;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 参数表提供程序
    /// </summary>
    public partial class ParamTableProvider
    {
        /// <summary>
        /// 创建日志系统表
        /// </summary>
        private void CreateTableEvent(string tableName)
        {
            //表已存在
            if (DboManager.TableExsist(tableName))
                return;

            // Columns are keyed by ColumnDbName. The field variable below is pointed at a new
            // FieldItem for each column, so every dictionary entry holds its own object. A second
            // column with the same ColumnDbName would make Dictionary.Add throw ArgumentException
            // before CreateTable is reached.
            Dictionary<string, FieldItem> fields = new Dictionary<string, FieldItem>();

            //主键
            FieldItem field = new FieldItem();
            // This is the only column with IsKey set to true, which makes it the only name that
            // ends up in the primary key list built after CreateTable.
            field.ColumnDbName = "evt_id";
            field.ColumnName = "主键";
            field.DbDataType = DataType.Integer;
            field.ColumnSize = 0;
            // Integer columns here set ColumnSize to 0 and carry precision 10 with scale 0.
            // VarChar columns do the reverse, with a size and zero precision. The length of a
            // column is therefore given through ColumnSize for text and through NumericPrecision
            // for numbers.
            field.NumericPrecision = 10;
            field.NumericScale = 0;
            // The key column is the only one declared non-nullable; every column added after it
            // sets AllowDBNull to true.
            field.AllowDBNull = false;
            field.IsKey = true;

            fields.Add(field.ColumnDbName, field);

            //事件类型
            field = new FieldItem();
            field.ColumnDbName = "evt_type";
            field.ColumnName = "类型";
            // VarChar columns in this table use a size of 300, except evt_desc, which is widened
            // to 1000.
            field.DbDataType = DataType.VarChar;
            field.ColumnSize = 300;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;

            fields.Add(field.ColumnDbName, field);

            //事件模块
            field = new FieldItem();
            field.ColumnDbName = "evt_module";
            field.ColumnName = "模块";
            field.DbDataType = DataType.VarChar;
            field.ColumnSize = 300;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;

            fields.Add(field.ColumnDbName, field);

            //时间
            field = new FieldItem();
            // A TimeStamp column with no size or precision. Its database name is upper case while
            // several others are lower case, and every name is passed to CreateTable exactly as
            // written here.
            field.ColumnDbName = "EVT_TIME";
            field.ColumnName = "日志发生时间";
            field.DbDataType = DataType.TimeStamp;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;

            fields.Add(field.ColumnDbName, field);

            //操作员
            field = new FieldItem();
            field.ColumnDbName = "evt_user";
            field.ColumnName = "FieldType";
            // The operator column is stored as an integer rather than text, with the same
            // precision 10, scale 0 shape as the key.
            field.DbDataType = DataType.Integer;
            field.ColumnSize = 0;
            field.NumericPrecision = 10;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;

            fields.Add(field.ColumnDbName, field);

            //计算机
            field = new FieldItem();
            field.ColumnDbName = "evt_host";
            field.ColumnName = "计算机";
            field.DbDataType = DataType.VarChar;
            field.ColumnSize = 300;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;

            fields.Add(field.ColumnDbName, field);

            //事件描述
            field = new FieldItem();
            field.ColumnDbName = "evt_desc";
            field.ColumnName = "描述";
            field.DbDataType = DataType.VarChar;
            // The only VarChar column wider than 300, giving descriptions up to 1000 characters.
            field.ColumnSize = 1000;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;

            fields.Add(field.ColumnDbName, field);

            //事件详细
            field = new FieldItem();
            field.ColumnDbName = "evt_info";
            field.ColumnName = "详细描述";
            // LongText takes no length, so ColumnSize stays 0, as it does for the other non-text
            // types.
            field.DbDataType = DataType.LongText;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;

            fields.Add(field.ColumnDbName, field);

            //过滤标识
            field = new FieldItem();
            field.ColumnDbName = "EVT_FILTERTAG";
            field.ColumnName = "过滤标识";
            field.DbDataType = DataType.VarChar;
            field.ColumnSize = 300;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;

            fields.Add(field.ColumnDbName, field);

            //当前任务
            field = new FieldItem();
            // A nullable integer, set up the same way as evt_user.
            field.ColumnDbName = "EVT_TASK";
            field.ColumnName = "当前操作任务";
            field.DbDataType = DataType.Integer;
            field.ColumnSize = 0;
            field.NumericPrecision = 10;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;

            fields.Add(field.ColumnDbName, field);

            //当前数据分区
            field = new FieldItem();
            field.ColumnDbName = "EVT_DATAAREA";
            field.ColumnName = "当前分区";
            field.DbDataType = DataType.VarChar;
            field.ColumnSize = 300;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;

            fields.Add(field.ColumnDbName, field);

            //创建表
            DboManager.CreateTable(tableName, fields);

            //主键约束
            TableDescribe table = new TableDescribe();

            // Only Name is set on this descriptor; it tells AddConstraint which table the
            // constraint belongs to.
            table.Name = tableName;

            // Builds a comma-separated list of key column names. With the columns above, only
            // evt_id has IsKey set, so the loop yields "evt_id," and TrimEnd(',') turns it into
            // "evt_id". With two key columns a and b it would become "a,b", in the dictionary's
            // enumeration order.
            string parmary = "";
            foreach (KeyValuePair<string, FieldItem> kv in fields)
            {
                if (kv.Value.IsKey)
                    parmary += kv.Value.ColumnDbName + ",";
            }

            // If no field were marked as a key, the string stays empty and no constraint is added.
            // The constraint name comes from GetParmaryKeyName(tableName). Because the method
            // returns early when the table already exists, this code never adds the constraint to
            // a table that is already there.
            if (!string.IsNullOrEmpty(parmary))
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.Primary, table, parmary.TrimEnd(','));
        }

        /// <summary>
        /// 创建单点登录会话ID序列
        /// </summary>
        private void CreateSeqActorId()
        {
            // Uses a literal sequence name and sets only Name, so every other SequenceDescribe
            // setting keeps its default when passed to CreateSequence.
            SequenceDescribe de = new SequenceDescribe()
            {
                Name = "SEQ_ACTORKEY"
            };

            // The check goes by name and by object type Sequence; if such a sequence exists, the
            // method ends without touching it.
            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 创建表计数记录ID
        /// </summary>
        private void CreateSeqEntityCheckRecordId()
        {
            // Same pattern as the other literal-named sequences: the name is fixed here rather
            // than derived from a ParamTableType.
            SequenceDescribe de = new SequenceDescribe()
                                      {Name = "SEQ_ENTITYCOUNTCHECKID"};

            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 创建待办任务ID
        /// </summary>
        private void CreateSeqPortal()
        {
            // A literal name again; the existence check and the creation both read de.Name, so
            // they always agree on the sequence they refer to.
            SequenceDescribe de = new SequenceDescribe()
                                      {Name = "SEQ_PORTAL"};

            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 创建数据采集ID
        /// </summary>
        private void CreateSeqDataUpload()
        {
            SequenceDescribe de = new SequenceDescribe()
                                      {Name = "SEQ_DATAUPLOAD"};

            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 创建校核标识ID
        /// </summary>
        private void CreateSeqCheckId()
        {
            // The name is assigned after construction instead of in an object initializer, which
            // has the same effect on the object passed to CreateSequence.
            SequenceDescribe de = new SequenceDescribe();

            de.Name = "SEQ_CHECKID";
            
            // Without this check, CreateSequence would be called for a sequence that already
            // exists on every repeated run.
            if (DboManager.ObjectExsist(de.Name,DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 创建错误ID
        /// </summary>
        private void CreateSeqErrorId()
        {
            SequenceDescribe de = new SequenceDescribe();

            de.Name = "SEQ_ERRORID";

            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 创建字段定义ID
        /// </summary>
        private void CreateSeqFieldDefine()
        {
            SequenceDescribe de = new SequenceDescribe();

            // The name is not written here but returned by GetSeqName for FieldDefined. Both the
            // existence check and the creation use that returned string, so this sequence's name
            // follows that mapping.
            de.Name = GetSeqName(ParamTableType.FieldDefined);

            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 创建字段分类ID
        /// </summary>
        private void CreateSeqFieldGroup()
        {
            SequenceDescribe de = new SequenceDescribe();

            // The name is derived from FieldDefinedGroup through GetSeqName.
            de.Name = GetSeqName(ParamTableType.FieldDefinedGroup);

            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 创建表定义ID
        /// </summary>
        private void CreateSeqTableDefine()
        {
            SequenceDescribe de = new SequenceDescribe();

            // The name is derived from TableDefined through GetSeqName.
            de.Name = GetSeqName(ParamTableType.TableDefined);

            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 创建实体视图ID
        /// </summary>
        private void CreateSeqEntityViewDefine()
        {
            SequenceDescribe de = new SequenceDescribe();

            // EntityViewDefined selects the name through GetSeqName; everything after that matches
            // the other sequence methods.
            de.Name = GetSeqName(ParamTableType.EntityViewDefined);

            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 创建打印模板ID
        /// </summary>
        private void CreateSeqPrintTemplet()
        {
            SequenceDescribe de = new SequenceDescribe();

            // PrintTemplet selects the name through GetSeqName.
            de.Name = GetSeqName(ParamTableType.PrintTemplet);

            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 创建打印模板分组ID
        /// </summary>
        private void CreateSeqPrintTempletGroup()
        {
            SequenceDescribe de = new SequenceDescribe();

            // PrintTempletGroup selects the name through GetSeqName.
            de.Name = GetSeqName(ParamTableType.PrintTempletGroup);

            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 创建数据区ID
        /// </summary>
        private void CreateSeqDataAreaDefine()
        {
            SequenceDescribe de = new SequenceDescribe();

            // DataAreaDefined selects the name through GetSeqName.
            de.Name = GetSeqName(ParamTableType.DataAreaDefined);

            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 创建区域链ID
        /// </summary>
        private void CreateSeqDataLink()
        {
            SequenceDescribe de = new SequenceDescribe();

            // DataLink selects the name through GetSeqName.
            de.Name = GetSeqName(ParamTableType.DataLink);

            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 创建区域ID
        /// </summary>
        private void CreateSeqDataRegion()
        {
            SequenceDescribe de = new SequenceDescribe();

            // DataRegion selects the name through GetSeqName.
            de.Name = GetSeqName(ParamTableType.DataRegion);

            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 创建表单ID
        /// </summary>
        private void CreateSeqFormDefine()
        {
            SequenceDescribe de = new SequenceDescribe();

            // FormDefined selects the name through GetSeqName.
            de.Name = GetSeqName(ParamTableType.FormDefined);

            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 创建表单分组ID
        /// </summary>
        private void CreateSeqFormGroup()
        {
            SequenceDescribe de = new SequenceDescribe();

            // FormDefinedGroup selects the name through GetSeqName.
            de.Name = GetSeqName(ParamTableType.FormDefinedGroup);

            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 创建校核公式ID
        /// </summary>
        private void CreateSeqFormulaDefine()
        {
            SequenceDescribe de = new SequenceDescribe();

            // The name comes from the CheckFormDefined table type passed to GetSeqName.
            de.Name = GetSeqName(ParamTableType.CheckFormDefined);

            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 创建公式方案ID
        /// </summary>
        private void CreateSeqFormulaScheme()
        {
            SequenceDescribe de = new SequenceDescribe();

            // The name comes from the FormScheme table type passed to GetSeqName.
            de.Name = GetSeqName(ParamTableType.FormScheme);

            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 创建表权限定义ID
        /// </summary>
        private void CreateSeqTableAuthDefine()
        {
            SequenceDescribe de = new SequenceDescribe();

            // The name comes from TableDefinedAuth through GetSeqName.
            de.Name = GetSeqName(ParamTableType.TableDefinedAuth);

            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 创建任务ID
        /// </summary>
        private void CreateSeqTaskDefine()
        {
            SequenceDescribe de = new SequenceDescribe();

            // TaskDefined through GetSeqName gives the name used for both the check and the
            // creation.
            de.Name = GetSeqName(ParamTableType.TaskDefined);

            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 创建数据采集模板ID
        /// </summary>
        private void CreateSeqGatherTemplet()
        {
            SequenceDescribe de = new SequenceDescribe();

            // GatherTemplet through GetSeqName gives the name used for both the check and the
            // creation.
            de.Name = GetSeqName(ParamTableType.GatherTemplet);

            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 创建任务分组 ID
        /// </summary>
        private void CreateSeqTaskGroup()
        {
            SequenceDescribe de = new SequenceDescribe();

            // TaskGroup through GetSeqName gives the name.
            de.Name = GetSeqName(ParamTableType.TaskGroup);

            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 创建计划任务 ID
        /// </summary>
        private void CreateSeqPlanTask()
        {
            SequenceDescribe de = new SequenceDescribe();

            // PlanTask through GetSeqName gives the name.
            de.Name = GetSeqName(ParamTableType.PlanTask);

            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 创建任务分类 ID
        /// </summary>
        private void CreateSeqTaskType()
        {
            SequenceDescribe de = new SequenceDescribe();

            // TaskType through GetSeqName gives the name.
            de.Name = GetSeqName(ParamTableType.TaskType);

            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 创建任务状态 ID
        /// </summary>
        private void CreateSeqTaskState()
        {
            SequenceDescribe de = new SequenceDescribe();

            // TaskState through GetSeqName gives the name.
            de.Name = GetSeqName(ParamTableType.TaskState);

            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 单点登录 ID
        /// </summary>
        private void CreateSeqSinglePointLogin()
        {
            SequenceDescribe de = new SequenceDescribe();

            // This name comes from GetSeqName for SinglePointLogin. It is a separate lookup from
            // the literal SEQ_ACTORKEY used by CreateSeqActorId, so the two sequences are checked
            // and created independently.
            de.Name = GetSeqName(ParamTableType.SinglePointLogin);

            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }

        /// <summary>
        /// 系统事件序列
        /// </summary>
        private void CreateSeqSystemLog()
        {
            // A literal name. Nothing in this code ties it to the table name passed to
            // CreateTableEvent, so creating one of them never creates the other.
            SequenceDescribe de = new SequenceDescribe()
                                      {Name = "SEQ_SYS_EVENT"};

            if (DboManager.ObjectExsist(de.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(de);
        }
    }

}
