/*
 * Builds and maintains the storage definitions behind a survey form: a base table and data region
 * for ordinary topics, an auxiliary table and region for fixed per-submission fields and
 * dictionary topics, and data links that point each control at a field. An instance wraps one
 * SurveyBase and one batch updater, and UpdateParasFromSurvey(int) is its entry point. When the
 * form has no regions yet, the whole set is created. Otherwise the topics are compared with the
 * version saved in the FormDefine, and links and dictionary columns are added, changed or removed.
 * The LinkId written onto each control is how later updates and copies find the links that control
 * owns. The static CopyFormRef and CopyFormDeep copy a form with fresh IDs: the first shares the
 * source's tables, and the second clones its general tables and fields and remaps the IDs that
 * refer to them.
 */
using com.miletra.util;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.Survey.Common;
using CaltaFen.ROL.Survey.Controllers;
using CaltaFen.ROL.Survey.Definition;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaltaFen.ROL.Survey.Paras
{
    /// <summary>
    /// Holds one survey and one BatchDefinitionsUpdater. Most definition writes made by instance
    /// methods go through that updater, so they must run between its BeginUpdate and EndUpdate,
    /// which only UpdateParasFromSurvey(int) calls. The one direct write is
    /// DeleteDataLinkByRegionId in the no-data update branch.
    /// </summary>
    public class SurveyDefCtrl
    {
        /// <summary>
        /// Shared batch writer for the fields, tables, regions and links the instance methods
        /// create, update or delete; UpdateParasFromSurvey(int) opens and closes the batch around
        /// them.
        /// </summary>
        private IBatchDefinitionsUpdater _updater;
        /// <summary>
        /// The survey being parameterised. Its BaseRegionId, AssRegionId and control LinkId values
        /// are written as definitions are created, and later updates read them to find the existing
        /// definitions.
        /// </summary>
        private SurveyBase _survey;
        /// <summary>
        /// Task-level settings built from the task and survey id. They supply the table code
        /// prefix, the owning field group and the reference fields that FdStrZdm, FdStrSq and
        /// FdStrWd point at.
        /// </summary>
        private BaseTaskParas _baseParas;

        /// <summary>
        /// Only stores state and allocates a fresh updater, so nothing is written until
        /// UpdateParasFromSurvey is called.
        /// </summary>
        internal SurveyDefCtrl(TaskDefine task, SurveyBase survey)
        {
            _survey = survey;
            _baseParas = new BaseTaskParas(task, survey.Id);
            _updater = new BatchDefinitionsUpdater();
        }

        //从_survey创建参数
        private void CreateParasFromSurvey()
        {
            //创建表和数据区
            Dictionary<string, FieldDefine> fieldDic = new Dictionary<string, FieldDefine>();
            // Creates a new base table and fills fieldDic with its fields keyed by code. The link
            // builders look up value fields in this dictionary, so the table must exist before any
            // topic is linked. The flow is base table, base region, topic links, then auxiliary
            // table, region and links.
            TableDefine baseTable = CreateBaseTableDefine(_baseParas, _survey, ref fieldDic);
            DataRegionDefine baseRegion = CreateBaseRegion(_survey, baseTable);
            // The region id is stored on the survey so later updates can find the base region and,
            // through its SingleTableID, the base table.
            _survey.BaseRegionId = baseRegion.ID;

            //按照题目，创建链接
            List<ITopicBase> topics = _survey.Topics.QueryAllTopic();
            // Dictionary topics (SelectViewId > 0) get no base-table links. They are collected
            // here and later each gets its own column in the auxiliary table.
            List<ITopicBase> topicsRefView = new List<ITopicBase>();
            for (int i = 0; i < topics.Count; i++)
            {
                ITopicBase topic = topics[i];
                (topic as TopicBase).ResetControlls(false);

                if (topic.SelectViewId > 0)
                {
                    //此题是字典题
                    topicsRefView.Add(topic);
                }
                else
                {
                    // Links every option of an ordinary topic to one of the shared base value
                    // fields and writes each new link id onto its control.
                    CreateDataLinkFormTopic(baseRegion, ref topic, fieldDic);
                }
            }
            // The same dictionary is cleared and refilled with the auxiliary table's codes. After
            // this point, looking up a base-field code would raise KeyNotFoundException.
            fieldDic.Clear();

            //再创建其他表和数据区
            TableDefine assTable = CreateAssTableDefine(_baseParas, _survey, ref fieldDic);
            // Creates the auxiliary region, its six fixed links, and one column plus links per
            // dictionary topic, all against assTable.
            DataRegionDefine assRegion = CreateAssRegionAndLink(_survey, assTable, fieldDic, topicsRefView);
            _survey.AssRegionId = assRegion.ID;
        }

        /// <summary>
        /// With srcSurveyId &gt; 0, no new tables are created: new regions and links are built that
        /// point at the source survey's base and auxiliary tables. Zero or a negative id falls back
        /// to building fresh tables.
        /// </summary>
        private void CreateParasFromSurvey(int srcSurveyId)
        {
            if (srcSurveyId <= 0)
            {
                CreateParasFromSurvey();
                return;
            }
            // The source survey and its base region are read first; their ids lead to the tables
            // this survey will share.
            SurveyBase srcSurvey = SurveyService.GetDesignTimeCtrl().QuerySurvey(srcSurveyId);
            DataRegionDefine srcBaseRegionDefine = DesignCtrl.ViewCtrl.QueryDataRegionDefine(srcSurvey.BaseRegionId);
            Dictionary<string, FieldDefine> fieldDic = new Dictionary<string, FieldDefine>();
            // fieldDic is filled from the source base table, so the type switch in
            // CreateDataLinkFormTopic resolves to the source's value fields. Dictionary.Add throws
            // if two fields share a code.
            TableDefine srcBaseTableDefine = DesignCtrl.DataCtrl.QueryTableDefine(srcBaseRegionDefine.SingleTableID);
            foreach (var item in DesignCtrl.DataCtrl.GetAllFieldsInTable(srcBaseTableDefine.ID))
            {
                fieldDic.Add(item.Code, item);
            }
            // The new survey gets its own region, but that region's SingleTableID is the source
            // table, so both surveys store rows in the same base table.
            DataRegionDefine baseRegion = CreateBaseRegion(_survey, srcBaseTableDefine);
            _survey.BaseRegionId = baseRegion.ID;
            List<ITopicBase> topics = _survey.Topics.QueryAllTopic();
            List<ITopicBase> topicsRefView = new List<ITopicBase>();
            for (int i = 0; i < topics.Count; i++)
            {
                ITopicBase topic = topics[i];
                // Unlike the parameterless variant, this loop does not call ResetControlls on the
                // topics before linking them.
                if (topic.SelectViewId > 0)
                {
                    //此题是字典题
                    topicsRefView.Add(topic);
                }
                else
                {
                    CreateDataLinkFormTopic(baseRegion, ref topic, fieldDic);
                }
            }
            fieldDic.Clear();
            DataRegionDefine assRegionDefinde = null;
            // The auxiliary region is taken to be any region of the source form other than its
            // base region. If several exist, the last one returned wins, so the source form is
            // expected to have exactly one such region.
            foreach (var item in DesignCtrl.ViewCtrl.GetAllRegionsInForm(srcSurvey.Id))
            {
                if (item.ID != srcBaseRegionDefine.ID)
                {
                    assRegionDefinde = item;
                }
            }
            TableDefine srcAssTableDefine = DesignCtrl.DataCtrl.QueryTableDefine(assRegionDefinde.SingleTableID);
            foreach (var item in DesignCtrl.DataCtrl.GetAllFieldsInTable(srcAssTableDefine.ID))
            {
                fieldDic.Add(item.Code, item);
            }
            //再创建其他表和数据区
            DataRegionDefine assRegion = CreateAssRegionAndLink(_survey, srcAssTableDefine, fieldDic, topicsRefView);
            // UpdateRefTopic and the deletion steps find the auxiliary table through this region
            // id.
            _survey.AssRegionId = assRegion.ID;
        }


        /// <summary>
        /// Builds the base table and its nine fields, registering each in fieldDic by code and
        /// inserting it through the updater. Four non-nullable fields (FdStrZdm, FdStrSq,
        /// FdStrTopic, FdStrWd) form the business key. Five nullable value fields (int, bool,
        /// string, date, double) hold answers, so options are told apart by key values rather than
        /// by a column per option.
        /// </summary>
        private TableDefine CreateBaseTableDefine(BaseTaskParas taskParas, SurveyBase survey, ref Dictionary<string, FieldDefine> fieldDic)
        {
            IDataDefinitionsDesignController dataCtrl = DesignCtrl.DataCtrl;
            TableDefine tableDefine = dataCtrl.CreateTableDefine();
            tableDefine.AllowBalanceGather = false;
            // The table code and physical name are the task prefix, an underscore, the survey code
            // and "BASE". For example, prefix T1 and survey code Q5 give T1_Q5BASE.
            tableDefine.Code = taskParas.CodePre + "_" + survey.Code + "BASE";
            tableDefine.TableName = tableDefine.Code;
            tableDefine.GatherType = TableGatherType.TGT_NONE;
            tableDefine.Kind = TableKind.TK_GENERAL;
            tableDefine.OwnerGroupID = taskParas.FieldGroupOfSurvey.ID;
            tableDefine.ServerCode = SurveyParasUtil.ServerCode; //服务器来源默认本机
            tableDefine.Title = survey.Title + "基础表";
            tableDefine.UseDataAreas = true;

            // Each field goes through the same steps: create, fill via SetNormalFieldValue,
            // optionally set ReferField, register in fieldDic by code, and insert through the
            // updater. Dictionary.Add throws if two constants share a code.
            FieldDefine zdmFieldDefine = dataCtrl.CreateFieldDefine();
            SetNormalFieldValue(zdmFieldDefine, SurveyParasConst.FdStrZdm, "单位主代码", FieldType.String, SurveyParasConst.LenStrZdm, false, FieldValueType.NONE, tableDefine.ID, tableDefine.TableName);
            // Points this key column at the task's RefZdmField by ID.
            zdmFieldDefine.ReferField = taskParas.RefZdmField.ID;
            fieldDic.Add(zdmFieldDefine.Code, zdmFieldDefine);
            this._updater.InsertFieldDefine(zdmFieldDefine);

            FieldDefine sqFieldDefine = dataCtrl.CreateFieldDefine();
            // FieldValueType.SQ is set only on this field, and this field becomes the table's
            // PeriodFieldID below.
            SetNormalFieldValue(sqFieldDefine, SurveyParasConst.FdStrSq, "时期", FieldType.String, SurveyParasConst.LenStrSq, false, FieldValueType.SQ, tableDefine.ID, tableDefine.TableName);
            sqFieldDefine.ReferField = taskParas.RefSQField.ID;
            fieldDic.Add(sqFieldDefine.Code, sqFieldDefine);
            this._updater.InsertFieldDefine(sqFieldDefine);

            FieldDefine topicFieldDefine = dataCtrl.CreateFieldDefine();
            SetNormalFieldValue(topicFieldDefine, SurveyParasConst.FdStrTopic, "题目", FieldType.String, SurveyParasConst.LenStrTopic, false, FieldValueType.NONE, tableDefine.ID, tableDefine.TableName);
            fieldDic.Add(topicFieldDefine.Code, topicFieldDefine);
            this._updater.InsertFieldDefine(topicFieldDefine);

            FieldDefine wdFieldDefine = dataCtrl.CreateFieldDefine();
            SetNormalFieldValue(wdFieldDefine, SurveyParasConst.FdStrWd, "维度", FieldType.String, SurveyParasConst.LenStrWd, false, FieldValueType.NONE, tableDefine.ID, tableDefine.TableName);
            wdFieldDefine.ReferField = _baseParas.RefWdField.ID;
            fieldDic.Add(wdFieldDefine.Code, wdFieldDefine);
            this._updater.InsertFieldDefine(wdFieldDefine);

            // Value fields are nullable because a link fills only the one that matches its
            // control's type.
            FieldDefine intFieldDefine = dataCtrl.CreateFieldDefine();
            SetNormalFieldValue(intFieldDefine, SurveyParasConst.FdStrInt, "整形", FieldType.Integer, SurveyParasConst.LenFdInt, true, FieldValueType.NONE, tableDefine.ID, tableDefine.TableName);
            fieldDic.Add(intFieldDefine.Code, intFieldDefine);
            this._updater.InsertFieldDefine(intFieldDefine);

            FieldDefine boolFieldDefine = dataCtrl.CreateFieldDefine();
            // The boolean field is stored as an Integer of size 1.
            SetNormalFieldValue(boolFieldDefine, SurveyParasConst.FdStrBool, "布尔", FieldType.Integer, 1, true, FieldValueType.NONE, tableDefine.ID, tableDefine.TableName);
            fieldDic.Add(boolFieldDefine.Code, boolFieldDefine);
            this._updater.InsertFieldDefine(boolFieldDefine);

            FieldDefine strFieldDefine = dataCtrl.CreateFieldDefine();
            SetNormalFieldValue(strFieldDefine, SurveyParasConst.FdStrStr, "字符", FieldType.String, SurveyParasConst.LenFdStr, true, FieldValueType.NONE, tableDefine.ID, tableDefine.TableName);
            fieldDic.Add(strFieldDefine.Code, strFieldDefine);
            this._updater.InsertFieldDefine(strFieldDefine);

            FieldDefine dateFieldDefine = dataCtrl.CreateFieldDefine();
            SetNormalFieldValue(dateFieldDefine, SurveyParasConst.FdStrDate, "时期", FieldType.Date, 0, true, FieldValueType.NONE, tableDefine.ID, tableDefine.TableName);
            fieldDic.Add(dateFieldDefine.Code, dateFieldDefine);
            this._updater.InsertFieldDefine(dateFieldDefine);

            FieldDefine doubleFieldDefine = dataCtrl.CreateFieldDefine();
            SetNormalFieldValue(doubleFieldDefine, SurveyParasConst.FdStrDouble, "浮点", FieldType.Double, SurveyParasConst.LenFdDouble, true, FieldValueType.NONE, tableDefine.ID, tableDefine.TableName);
            // Size and precision are overridden after SetNormalFieldValue, so the double field
            // ends up with 18 digits, 2 after the point, whatever LenFdDouble holds.
            doubleFieldDefine.Size = 18;
            doubleFieldDefine.FractionDigits = 2;
            fieldDic.Add(doubleFieldDefine.Code, doubleFieldDefine);
            this._updater.InsertFieldDefine(doubleFieldDefine);

            // The business key is the four key field IDs joined by semicolons; for example, IDs
            // 11, 12, 13 and 14 give "11;12;13;14". The IDs are already set because they are read
            // from the objects CreateFieldDefine returned.
            tableDefine.BizKeyFieldsStr = zdmFieldDefine.ID.ToString() + ";" + sqFieldDefine.ID + ";" + topicFieldDefine.ID + ";" + wdFieldDefine.ID;
            tableDefine.PeriodFieldID = sqFieldDefine.ID;
            // DimensionList is ";;" plus the FdStrTopic code plus ";", which places that code in
            // the third semicolon-separated slot.
            tableDefine.DimensionList = string.Format(";;{0};", SurveyParasConst.FdStrTopic);


            // The table is inserted after its fields. The fields already carry tableDefine.ID,
            // read from the object CreateTableDefine returned.
            this._updater.InsertTableDefine(tableDefine);
            return tableDefine;
        }

        /// <summary>
        /// Creates a normal region on the survey's form, spanning 1..10 by 1..10, bound to a single
        /// table and with FullDeleteByForm set. The auxiliary region uses the same layout.
        /// </summary>
        private DataRegionDefine CreateBaseRegion(SurveyBase survey, TableDefine tableDefine)
        {
            IDesignTimeViewController viewCtrl = DesignCtrl.ViewCtrl;
            DataRegionDefine dataRegionDefine = viewCtrl.CreateDataRegionDefine();
            dataRegionDefine.FormID = survey.Id;
            dataRegionDefine.FullDeleteByForm = true;
            dataRegionDefine.RegionLeft = 1;
            dataRegionDefine.RegionTop = 1;
            dataRegionDefine.RegionBottom = 10;
            dataRegionDefine.RegionRight = 10;
            dataRegionDefine.RegionKind = DataRegionKind.TDRK_NORMAL;
            dataRegionDefine.ServerCode = SurveyParasUtil.ServerCode;
            dataRegionDefine.SingleTableID = tableDefine.ID;
            dataRegionDefine.Title = "题目信息区域";

            _updater.InsertDataRegion(dataRegionDefine);
            return dataRegionDefine;
        }
        /// <summary>
        /// Creates one data link per option from topic.Controlls.GetAllOptions(), placed in column
        /// 1 at rows 0, 1, 2 and so on; the first option gets row 0 because row++ yields the value
        /// before incrementing. Each link targets a shared base value field chosen by control type.
        /// The option's Dimension in the binding is what tells options apart.
        /// </summary>
        private void CreateDataLinkFormTopic(DataRegionDefine dataRegion, ref ITopicBase topic, Dictionary<string, FieldDefine> fieldDic)
        {
            int row = 0;
            IDesignTimeViewController viewCtrl = DesignCtrl.ViewCtrl;
            foreach (ICtrlBase ctrl in topic.Controlls.GetAllOptions())
            {
                DataLinkDefine defineDefine = viewCtrl.CreateDataLinkDefine();
                defineDefine.ColNum = defineDefine.PosX = 1;
                defineDefine.RowNum = defineDefine.PosY = row++;
                defineDefine.DataRegionID = dataRegion.ID;
                defineDefine.FormMaked = true;
                defineDefine.ServerCode = SurveyParasUtil.ServerCode;
                defineDefine.Order = OrderGenerator.NewStringOrder();
                defineDefine.Title = ctrl.Title;

                //关联字段的绑定
                defineDefine.BindingExpression = string.Format("{0}={1}", SurveyParasConst.FdStrWd, ctrl.Dimension);

                // The control type picks the value field. Text, combo, masked text and ct_None go
                // to FdStrStr; integer text, check box and radio go to FdStrInt; the date picker
                // goes to FdStrDate; double and percent text go to FdStrDouble. LinkExpression
                // holds the field ID as a decimal string, which DeleteTopic and UpdateRefTopic
                // later parse with Int32.TryParse.
                switch (ctrl.OptType)
                {
                    case CtrlType.ct_None:
                    case CtrlType.ct_TextBox:
                    case CtrlType.ct_ComboBox:
                    case CtrlType.ct_MastedTextBox:
                        defineDefine.LinkExpression = fieldDic[SurveyParasConst.FdStrStr].ID.ToString();
                        break;
                    case CtrlType.ct_TextBoxOfInt:
                    case CtrlType.ct_CheckBox:
                    case CtrlType.ct_Radio:
                        defineDefine.LinkExpression = fieldDic[SurveyParasConst.FdStrInt].ID.ToString();
                        break;
                    case CtrlType.ct_DateTimePicker:
                        defineDefine.LinkExpression = fieldDic[SurveyParasConst.FdStrDate].ID.ToString();
                        break;
                    case CtrlType.ct_TextBoxOfDouble:
                    case CtrlType.ct_TextBoxOfPercent:
                        defineDefine.LinkExpression = fieldDic[SurveyParasConst.FdStrDouble].ID.ToString();
                        break;
                    default:
                        // Any other control type stops with an exception. Links for this topic's
                        // earlier options have already been handed to the updater by then.
                        throw new Exception("不支持的选项类型");
                }
                // The link ID is written onto the control so that ModifyTopic, DeleteTopic and the
                // copy methods can find this link later.
                ctrl.LinkId = defineDefine.ID;
                _updater.InsertDataLink(defineDefine);
            }
        }
        /// <summary>
        /// Creates the auxiliary region, then six fixed links, then the per-topic dictionary
        /// columns and links. fieldDic must contain FdStrArea, FdStrIp, FdStrHost, FdStrFDate,
        /// FdStrLDate and FdStrCount, or the indexer throws KeyNotFoundException. The FdStrState
        /// field gets no link here.
        /// </summary>
        private DataRegionDefine CreateAssRegionAndLink(SurveyBase survey, TableDefine tableDefine, Dictionary<string, FieldDefine> fieldDic, List<ITopicBase> topicListRefView)
        {
            IDesignTimeViewController viewCtrl = DesignCtrl.ViewCtrl;
            DataRegionDefine dataRegionDefine = viewCtrl.CreateDataRegionDefine();
            dataRegionDefine.FormID = survey.Id;
            dataRegionDefine.FullDeleteByForm = true;
            dataRegionDefine.RegionLeft = 1;
            dataRegionDefine.RegionTop = 1;
            dataRegionDefine.RegionBottom = 10;
            dataRegionDefine.RegionRight = 10;
            dataRegionDefine.RegionKind = DataRegionKind.TDRK_NORMAL;
            dataRegionDefine.ServerCode = SurveyParasUtil.ServerCode;
            dataRegionDefine.SingleTableID = tableDefine.ID;
            dataRegionDefine.Title = "基础区域";
            // The region is handed to the updater before any link that refers to its ID.
            _updater.InsertDataRegion(dataRegionDefine);

            // All six fixed links share position 0,0 and differ only in Title and target field.
            // Unlike topic links, they carry no BindingExpression.
            DataLinkDefine defineDefine = viewCtrl.CreateDataLinkDefine();
            defineDefine.ColNum = defineDefine.PosX = 0;
            defineDefine.RowNum = defineDefine.PosY = 0;
            defineDefine.DataRegionID = dataRegionDefine.ID;
            defineDefine.FormMaked = true;
            defineDefine.ServerCode = SurveyParasUtil.ServerCode;
            defineDefine.Order = OrderGenerator.NewStringOrder();
            defineDefine.Title = "区域";
            defineDefine.LinkExpression = fieldDic[SurveyParasConst.FdStrArea].ID.ToString();
            _updater.InsertDataLink(defineDefine);

            defineDefine = viewCtrl.CreateDataLinkDefine();
            defineDefine.ColNum = defineDefine.PosX = 0;
            defineDefine.RowNum = defineDefine.PosY = 0;
            defineDefine.DataRegionID = dataRegionDefine.ID;
            defineDefine.FormMaked = true;
            defineDefine.ServerCode = SurveyParasUtil.ServerCode;
            defineDefine.Order = OrderGenerator.NewStringOrder();
            defineDefine.Title = "IP";
            defineDefine.LinkExpression = fieldDic[SurveyParasConst.FdStrIp].ID.ToString();
            _updater.InsertDataLink(defineDefine);

            defineDefine = viewCtrl.CreateDataLinkDefine();
            defineDefine.ColNum = defineDefine.PosX = 0;
            defineDefine.RowNum = defineDefine.PosY = 0;
            defineDefine.DataRegionID = dataRegionDefine.ID;
            defineDefine.FormMaked = true;
            defineDefine.ServerCode = SurveyParasUtil.ServerCode;
            defineDefine.Order = OrderGenerator.NewStringOrder();
            defineDefine.Title = "HOST";
            defineDefine.LinkExpression = fieldDic[SurveyParasConst.FdStrHost].ID.ToString();
            _updater.InsertDataLink(defineDefine);

            defineDefine = viewCtrl.CreateDataLinkDefine();
            defineDefine.ColNum = defineDefine.PosX = 0;
            defineDefine.RowNum = defineDefine.PosY = 0;
            defineDefine.DataRegionID = dataRegionDefine.ID;
            defineDefine.FormMaked = true;
            defineDefine.ServerCode = SurveyParasUtil.ServerCode;
            defineDefine.Order = OrderGenerator.NewStringOrder();
            defineDefine.Title = "首次填报时间";
            defineDefine.LinkExpression = fieldDic[SurveyParasConst.FdStrFDate].ID.ToString();
            _updater.InsertDataLink(defineDefine);

            defineDefine = viewCtrl.CreateDataLinkDefine();
            defineDefine.ColNum = defineDefine.PosX = 0;
            defineDefine.RowNum = defineDefine.PosY = 0;
            defineDefine.DataRegionID = dataRegionDefine.ID;
            defineDefine.FormMaked = true;
            defineDefine.ServerCode = SurveyParasUtil.ServerCode;
            defineDefine.Order = OrderGenerator.NewStringOrder();
            defineDefine.Title = "最后更新时间";
            defineDefine.LinkExpression = fieldDic[SurveyParasConst.FdStrLDate].ID.ToString();
            _updater.InsertDataLink(defineDefine);

            defineDefine = viewCtrl.CreateDataLinkDefine();
            defineDefine.ColNum = defineDefine.PosX = 0;
            defineDefine.RowNum = defineDefine.PosY = 0;
            defineDefine.DataRegionID = dataRegionDefine.ID;
            defineDefine.FormMaked = true;
            defineDefine.ServerCode = SurveyParasUtil.ServerCode;
            defineDefine.Order = OrderGenerator.NewStringOrder();
            defineDefine.Title = "计数";
            defineDefine.LinkExpression = fieldDic[SurveyParasConst.FdStrCount].ID.ToString();
            _updater.InsertDataLink(defineDefine);

            // Each dictionary topic adds a column to tableDefine, so this loop changes the
            // auxiliary table's schema, not only its links.
            foreach (var topic in topicListRefView)
            {
                CreateDataLinkFromTopicRefView(dataRegionDefine, tableDefine, topic);
            }
            return dataRegionDefine;
        }
        /// <summary>
        /// Adds one string column, FdStrDicPre plus topic.Id, to the given table for a dictionary
        /// topic. The column refers to the first business key field of the entity view's table, and
        /// every control of the topic is linked to it.
        /// </summary>
        private void CreateDataLinkFromTopicRefView(DataRegionDefine dataRegion, TableDefine tableDefine, ITopicBase topic)
        {
            IDesignTimeViewController viewCtrl = DesignCtrl.ViewCtrl;
            IDataDefinitionsDesignController defineCtrl = DesignCtrl.DataCtrl;
            EntityViewDefine viewDefine = DesignCtrl.EntityViewCtrl.QueryEntityView(topic.SelectViewId);
            TableDefine refTableDefine = defineCtrl.QueryTableDefine(viewDefine.TableID);
            // Only the first business key field of the view's table is used; its ID becomes the
            // new column's ReferField.
            FieldDefine refbizFieldDefine = defineCtrl.QueryFieldDefine(refTableDefine.BizKeyFieldsID[0]);
            int sizeOfFieldDefine = refbizFieldDefine.Size;
            // The column size starts from the key field's size but is set to 100 for single choice
            // and 255 for multiple choice. For example, a key of size 20 stays 20 for any other
            // topic type.
            switch (topic.TopicType)
            {
                case TopicType.SingleChoice:
                    sizeOfFieldDefine = 100;
                    break;
                case TopicType.MultiChoice:
                    sizeOfFieldDefine = 255;
                    break;
                default:
                    break;
            }
            //创建字段
            FieldDefine fieldTopic = defineCtrl.CreateFieldDefine();
            // The column code is the prefix followed by the topic id, for example FdStrDicPre
            // followed by 42 for topic 42. UpdateRefTopic relies on this code to match columns
            // back to topics.
            SetNormalFieldValue(fieldTopic, SurveyParasConst.FdStrDicPre + topic.Id, topic.Title, FieldType.String, sizeOfFieldDefine, true, FieldValueType.NONE, tableDefine.ID, tableDefine.TableName);
            fieldTopic.ReferField = refbizFieldDefine.ID;
            _updater.InsertFieldDefine(fieldTopic);

            // Iterates topic.Controlls directly rather than GetAllOptions(). Every link gets the
            // same LinkExpression, so all controls of the topic map to one column.
            foreach (var ctrl in topic.Controlls)
            {
                DataLinkDefine defineDefine = viewCtrl.CreateDataLinkDefine();
                defineDefine.ColNum = defineDefine.PosX = 0;
                defineDefine.RowNum = defineDefine.PosY = 0;
                defineDefine.DataRegionID = dataRegion.ID;
                defineDefine.FormMaked = true;
                defineDefine.ServerCode = SurveyParasUtil.ServerCode;
                defineDefine.Order = OrderGenerator.NewStringOrder();
                defineDefine.Title = ctrl.Title;
                defineDefine.LinkExpression = fieldTopic.ID.ToString();
                ctrl.LinkId = defineDefine.ID;
                _updater.InsertDataLink(defineDefine);
            }
        }

        /// <summary>
        /// Builds the auxiliary table with the same FdStrZdm and FdStrSq key fields as the base
        /// table, plus nullable FdStrIp, FdStrArea, FdStrHost, FdStrFDate, FdStrLDate, FdStrCount
        /// and FdStrState fields. Its code ends in "Ass" instead of "BASE", following the same
        /// prefix and survey-code pattern.
        /// </summary>
        private TableDefine CreateAssTableDefine(BaseTaskParas taskParas, SurveyBase survey, ref Dictionary<string, FieldDefine> fieldDic)
        {
            IDataDefinitionsDesignController dataCtrl = DesignCtrl.DataCtrl;
            TableDefine tableDefine = dataCtrl.CreateTableDefine();
            tableDefine.AllowBalanceGather = false;
            tableDefine.Code = taskParas.CodePre + "_" + survey.Code + "Ass";
            tableDefine.TableName = tableDefine.Code;
            tableDefine.GatherType = TableGatherType.TGT_NONE;
            tableDefine.Kind = TableKind.TK_GENERAL;
            tableDefine.OwnerGroupID = taskParas.FieldGroupOfSurvey.ID;
            tableDefine.ServerCode = SurveyParasUtil.ServerCode; //服务器来源默认本机
            tableDefine.Title = survey.Title + "附加信息表";
            tableDefine.UseDataAreas = true;

            FieldDefine zdmFieldDefine = dataCtrl.CreateFieldDefine();
            SetNormalFieldValue(zdmFieldDefine, SurveyParasConst.FdStrZdm, "单位主代码", FieldType.String, SurveyParasConst.LenStrZdm, false, FieldValueType.NONE, tableDefine.ID, tableDefine.TableName);
            zdmFieldDefine.ReferField = taskParas.RefZdmField.ID;
            fieldDic.Add(zdmFieldDefine.Code, zdmFieldDefine);
            this._updater.InsertFieldDefine(zdmFieldDefine);

            FieldDefine sqFieldDefine = dataCtrl.CreateFieldDefine();
            SetNormalFieldValue(sqFieldDefine, SurveyParasConst.FdStrSq, "时期", FieldType.String, SurveyParasConst.LenStrSq, false, FieldValueType.SQ, tableDefine.ID, tableDefine.TableName);
            sqFieldDefine.ReferField = taskParas.RefSQField.ID;
            fieldDic.Add(sqFieldDefine.Code, sqFieldDefine);
            this._updater.InsertFieldDefine(sqFieldDefine);

            // These fields take their sizes directly in the call: 50 for FdStrIp, 255 for
            // FdStrArea and FdStrHost, and 10 for FdStrCount and FdStrState.
            FieldDefine ipFieldDefine = dataCtrl.CreateFieldDefine();
            SetNormalFieldValue(ipFieldDefine, SurveyParasConst.FdStrIp, "IP", FieldType.String, 50, true, FieldValueType.NONE, tableDefine.ID, tableDefine.TableName);
            fieldDic.Add(ipFieldDefine.Code, ipFieldDefine);
            this._updater.InsertFieldDefine(ipFieldDefine);

            FieldDefine areaFieldDefine = dataCtrl.CreateFieldDefine();
            SetNormalFieldValue(areaFieldDefine, SurveyParasConst.FdStrArea, "AREA", FieldType.String, 255, true, FieldValueType.NONE, tableDefine.ID, tableDefine.TableName);
            fieldDic.Add(areaFieldDefine.Code, areaFieldDefine);
            this._updater.InsertFieldDefine(areaFieldDefine);

            FieldDefine hFieldDefine = dataCtrl.CreateFieldDefine();
            SetNormalFieldValue(hFieldDefine, SurveyParasConst.FdStrHost, "HOST", FieldType.String, 255, true, FieldValueType.NONE, tableDefine.ID, tableDefine.TableName);
            fieldDic.Add(hFieldDefine.Code, hFieldDefine);
            this._updater.InsertFieldDefine(hFieldDefine);

            FieldDefine dateFieldDefine = dataCtrl.CreateFieldDefine();
            SetNormalFieldValue(dateFieldDefine, SurveyParasConst.FdStrFDate, "首次填报时间", FieldType.Date, 0, true, FieldValueType.NONE, tableDefine.ID, tableDefine.TableName);
            fieldDic.Add(dateFieldDefine.Code, dateFieldDefine);
            this._updater.InsertFieldDefine(dateFieldDefine);

            FieldDefine lDateFieldDefine = dataCtrl.CreateFieldDefine();
            SetNormalFieldValue(lDateFieldDefine, SurveyParasConst.FdStrLDate, "最后填报时间", FieldType.Date, 0, true, FieldValueType.NONE, tableDefine.ID, tableDefine.TableName);
            fieldDic.Add(lDateFieldDefine.Code, lDateFieldDefine);
            this._updater.InsertFieldDefine(lDateFieldDefine);

            FieldDefine countFieldDefine = dataCtrl.CreateFieldDefine();
            SetNormalFieldValue(countFieldDefine, SurveyParasConst.FdStrCount, "计数", FieldType.Integer, 10, true, FieldValueType.NONE, tableDefine.ID, tableDefine.TableName);
            fieldDic.Add(countFieldDefine.Code, countFieldDefine);
            this._updater.InsertFieldDefine(countFieldDefine);

            FieldDefine stateFieldDefine = dataCtrl.CreateFieldDefine();
            SetNormalFieldValue(stateFieldDefine, SurveyParasConst.FdStrState, StaticName.Upload + "状态", FieldType.Integer, 10, true, FieldValueType.NONE, tableDefine.ID, tableDefine.TableName);
            fieldDic.Add(stateFieldDefine.Code, stateFieldDefine);
            this._updater.InsertFieldDefine(stateFieldDefine);

            // The business key here is only the two key field IDs; for example, IDs 21 and 22 give
            // "21;22". No DimensionList is set on this table.
            tableDefine.BizKeyFieldsStr = zdmFieldDefine.ID.ToString() + ";" + sqFieldDefine.ID;
            tableDefine.PeriodFieldID = sqFieldDefine.ID;
            this._updater.InsertTableDefine(tableDefine);
            return tableDefine;
        }

        /// <summary>
        /// 创建参数
        /// </summary>
        internal void UpdateParasFromSurvey()
        {
            // Passes 0, so a form without regions gets new tables rather than reusing another
            // survey's.
            UpdateParasFromSurvey(0);
        }

        /// <summary>
        /// Writes parameters only when the survey is flagged ParasModified. A form with no regions
        /// is built from scratch. Otherwise the saved survey is read back from the FormDefine and
        /// compared with _survey: one path keeps existing links when data exists, the other relinks
        /// everything when it does not. The surveyId argument matters only in the from-scratch
        /// case.
        /// </summary>
        internal void UpdateParasFromSurvey(int surveyId)
        {
            if (!this._survey.ParasModified)
            {
                return;
            }
            // Updater calls from here on belong to one batch, and each normal exit below reaches
            // EndUpdate.
            this._updater.BeginUpdate();
            IDesignTimeViewController viewCtrl = DesignCtrl.ViewCtrl;
            // A form with no regions has never had parameters created, so the whole set is built;
            // this is the only place surveyId is passed on.
            if (viewCtrl.GetAllRegionsInForm(_survey.Id).Count == 0)
            {
                CreateParasFromSurvey(surveyId);
                this._updater.EndUpdate();
                return;
            }
            // When data exists, the base table is not touched and links are kept for options that
            // still exist; only added or removed options change.
            if (HasData(_survey))
            {
                #region 修改参数，但是已经填过数据
                FormDefine formDefine = viewCtrl.QueryFormById(_survey.Id);
                SurveyBase subSurvey = new SurveyBase();
                // subSurvey is the survey as last saved in the form definition. Comparing it with
                // _survey by topic id shows which topics were added, changed or removed.
                SurveyXmlConverter.BaseInfoForm2Survey(formDefine, ref subSurvey);
                //获取基础表和区域

                DataRegionDefine baseRegin;
                TableDefine baseTable;
                GetBaseTableDefineAndDataRegion(out baseTable, out baseRegin);
                //获取基础表的字段
                IDataDefinitionsDesignController defineCtrl = DesignCtrl.DataCtrl;
                Dictionary<string, FieldDefine> fieldDic = new Dictionary<string, FieldDefine>();
                // Base fields are loaded by code so AddTopic and ModifyTopic can find the value
                // fields by their constant codes.
                foreach (var item in defineCtrl.GetAllFieldsInTable(baseTable.ID))
                {
                    fieldDic.Add(item.Code, item);
                }

                //添加题目变更
                List<ITopicBase> topicListRefView = new List<ITopicBase>();

                // Dictionary topics are set aside for UpdateRefTopic. Other topics go to AddTopic
                // when the saved version lacks their id, and to ModifyTopic otherwise. Controls
                // are not reset in this branch, because ModifyTopic uses their LinkId values to
                // tell kept options from new ones.
                foreach (var topic in _survey.Topics.QueryAllTopic())
                {
                    //是否字典题目
                    if (topic.SelectViewId > 0)
                    {
                        //添加到列表中
                        topicListRefView.Add(topic);
                        continue;
                    }
                    ITopicBase oldTopic = subSurvey.Topics.QueryTopicById(topic.Id);
                    if (oldTopic == null)
                    {
                        AddTopic(baseRegin, topic, fieldDic);
                    }
                    else
                    {
                        ModifyTopic(baseRegin, topic, oldTopic, fieldDic);
                    }
                }

                //删除题目
                DataRegionDefine assRegin = DesignCtrl.ViewCtrl.QueryDataRegionDefine(_survey.AssRegionId);
                // The auxiliary table is needed because DeleteTopic removes dictionary columns
                // from it.
                TableDefine assTable = DesignCtrl.DataCtrl.QueryTableDefine(assRegin.SingleTableID);
                // Walks the saved topics and deletes any whose id no longer exists in _survey.
                // Removals can only be found this way, since the current list shows only what
                // remains.
                foreach (var topic in subSurvey.Topics.QueryAllTopic())
                {
                    ITopicBase newTopic = _survey.Topics.QueryTopicById(topic.Id);
                    if (newTopic == null)
                    {
                        //题目被删除
                        DeleteTopic(topic, baseTable, assTable);
                    }
                }

                //修改关联
                UpdateRefTopic(defineCtrl, topicListRefView, subSurvey);

                #endregion
            }
            else
            {
                #region 修改参数，尚未填过数据

                // Without data, the base links are discarded and rebuilt: the region's links are
                // deleted, then every ordinary topic's controls are reset and linked afresh.
                FormDefine formDefine = viewCtrl.QueryFormById(_survey.Id);
                SurveyBase subSurvey = new SurveyBase();
                SurveyXmlConverter.BaseInfoForm2Survey(formDefine, ref subSurvey);
                //获取基础表和区域
                DataRegionDefine baseRegin;
                TableDefine baseTable;
                // The link deletion that follows calls viewCtrl directly rather than the batch
                // updater.
                GetBaseTableDefineAndDataRegion(out baseTable, out baseRegin);

                //同时将Region下的数据链路清空
                viewCtrl.DeleteDataLinkByRegionId(baseRegin.ID);

                //获取基础表的字段
                IDataDefinitionsDesignController defineCtrl = DesignCtrl.DataCtrl;
                Dictionary<string, FieldDefine> fieldDic = new Dictionary<string, FieldDefine>();
                foreach (var item in defineCtrl.GetAllFieldsInTable(baseTable.ID))
                {
                    fieldDic.Add(item.Code, item);
                }
                List<ITopicBase> tempTopics = _survey.Topics.QueryAllTopic();

                //添加题目变更
                List<ITopicBase> topicsRefView = new List<ITopicBase>();
                for (int i = 0; i < tempTopics.Count; i++)
                {
                    // Same per-topic handling as CreateParasFromSurvey: ResetControlls(false),
                    // then dictionary topics are deferred and the others get new links in the base
                    // region.
                    ITopicBase topic = tempTopics[i];
                    (topic as TopicBase).ResetControlls(false);

                    if (topic.SelectViewId > 0)
                    {
                        //此题是字典题
                        topicsRefView.Add(topic);
                    }
                    else
                    {
                        CreateDataLinkFormTopic(baseRegin, ref topic, fieldDic);
                    }
                }

                //删除题目
                DataRegionDefine assRegin = DesignCtrl.ViewCtrl.QueryDataRegionDefine(_survey.AssRegionId);
                TableDefine assTable = DesignCtrl.DataCtrl.QueryTableDefine(assRegin.SingleTableID);
                // Removed topics are still passed to DeleteTopic. For ordinary topics, their links
                // were in the region whose links were just deleted.
                foreach (var topic in subSurvey.Topics.QueryAllTopic())
                {
                    ITopicBase newTopic = _survey.Topics.QueryTopicById(topic.Id);
                    if (newTopic == null)
                    {
                        //题目被删除
                        DeleteTopic(topic, baseTable, assTable);
                    }
                }
                //修改关联
                UpdateRefTopic(defineCtrl, topicsRefView, subSurvey);

                #endregion
            }
            // Closes the batch opened above, for both comparison branches.
            this._updater.EndUpdate();
        }

        /// <summary>
        /// Removes the definitions of a topic that no longer exists. For a dictionary topic, its
        /// links and its columns in the auxiliary table are deleted and the table is flagged to
        /// synchronise. For an ordinary topic only its links are deleted, because the base value
        /// fields are shared by all topics.
        /// </summary>
        private void DeleteTopic(ITopicBase topic, TableDefine baseTable, TableDefine assTable)
        {
            if (topic.SelectViewId > 0)
            {
                // The HashSets record each ID once, since several controls of a dictionary topic
                // point at the same column. HashSet.Add already ignores duplicates, so the
                // Contains checks do not change the result.
                HashSet<int> needDeleteDataLink = new HashSet<int>();
                HashSet<int> needDeleteDataDefine = new HashSet<int>();
                foreach (var ctrl in topic.Controlls.GetAllOptions())
                {
                    DataLinkDefine linkDefine = ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().QueryDataLinkDefine(ctrl.LinkId);
                    int fieldId = 0;
                    // A control is skipped when its link cannot be found or its LinkExpression is
                    // not a plain integer. LinkExpression is read as the field ID written by the
                    // link builders.
                    if (linkDefine != null && Int32.TryParse(linkDefine.LinkExpression, out fieldId))
                    {
                        FieldDefine resultDefine = DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().QueryFieldDefine(fieldId);
                        // Only columns owned by the auxiliary table are collected, so a link whose
                        // field lies in another table is left alone.
                        if (resultDefine != null && resultDefine.OwnerTableID == assTable.ID)
                        {
                            //附加信息表的字段
                            if (!needDeleteDataLink.Contains(ctrl.LinkId))
                            {
                                needDeleteDataLink.Add(ctrl.LinkId);
                            }
                            if (!needDeleteDataDefine.Contains(fieldId))
                            {
                                needDeleteDataDefine.Add(fieldId);
                            }
                        }
                    }
                }
                // Links are deleted before the columns they point at.
                foreach (var iDataLinkID in needDeleteDataLink)
                {
                    this._updater.DeleteDataLink(iDataLinkID);
                }
                foreach (var iFieldID in needDeleteDataDefine)
                {
                    this._updater.DeleteFieldDefine(iFieldID);
                }
                // The table is flagged NeedSynchronize and updated even when no column was
                // collected.
                assTable.NeedSynchronize = true;
                this._updater.UpdateTableDefine(assTable);
            }
            else
            {
                HashSet<int> needDeleteDataLink = new HashSet<int>();
                foreach (var ctrl in topic.Controlls.GetAllOptions())
                {
                    DataLinkDefine linkDefine = ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().QueryDataLinkDefine(ctrl.LinkId);
                    int fieldId = 0;
                    if (linkDefine != null && Int32.TryParse(linkDefine.LinkExpression, out fieldId))
                    {
                        FieldDefine resultDefine = DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().QueryFieldDefine(fieldId);
                        // For ordinary topics the owner check is against the base table, and only
                        // link IDs are collected.
                        if (resultDefine != null && resultDefine.OwnerTableID == baseTable.ID)
                        {
                            if (!needDeleteDataLink.Contains(ctrl.LinkId))
                            {
                                needDeleteDataLink.Add(ctrl.LinkId);
                            }
                        }
                    }
                }
                foreach (var iDataLinkID in needDeleteDataLink)
                {
                    this._updater.DeleteDataLink(iDataLinkID);
                }
            }
        }
        /// <summary>
        /// Reconciles dictionary columns in the auxiliary table with the current dictionary topics.
        /// Every column whose code starts with FdStrDicPre is first marked for deletion. Each
        /// current dictionary topic then either reuses its column or gets a new one, and the
        /// columns still marked at the end are deleted. For example, with columns for topics 5 and
        /// 7 and current dictionary topics 5 and 9, column 5 is kept and relinked, 9 is created,
        /// and 7 is deleted.
        /// </summary>
        private void UpdateRefTopic(IDataDefinitionsDesignController dataCtrl, List<ITopicBase> topicListRefView, SurveyBase oldSurvey)
        {
            DataRegionDefine assRegin = DesignCtrl.ViewCtrl.QueryDataRegionDefine(_survey.AssRegionId);
            TableDefine assTable = DesignCtrl.DataCtrl.QueryTableDefine(assRegin.SingleTableID);
            // Keys are column codes; a value later set to null means the column is kept.
            Dictionary<string, FieldDefine> dicNeedeDelete = new Dictionary<string, FieldDefine>();
            foreach (var fieldOld in DesignCtrl.DataCtrl.GetAllFieldsInTable(assTable.ID))
            {
                if (fieldOld.Code.StartsWith(SurveyParasConst.FdStrDicPre))
                {
                    dicNeedeDelete.Add(fieldOld.Code, fieldOld);
                }
            }
            // The loop variable is typed TopicBase, so each list element is cast;
            // ResetControlls(true) below is called on that type.
            foreach (TopicBase topic in topicListRefView)
            {
                FieldDefine fieldDefine;
                // The lookup uses the same code CreateDataLinkFromTopicRefView generates: the
                // prefix plus the topic id.
                if (dicNeedeDelete.TryGetValue(SurveyParasConst.FdStrDicPre + topic.Id, out fieldDefine))
                {
                    //字段存在，最好判断下是否需要改字段关联关系
                    EntityViewDefine viewDefine = DesignCtrl.EntityViewCtrl.QueryEntityView(topic.SelectViewId);
                    TableDefine refTableDefine = dataCtrl.QueryTableDefine(viewDefine.TableID);
                    FieldDefine refbizFieldDefine = dataCtrl.QueryFieldDefine(refTableDefine.BizKeyFieldsID[0]);
                    // For a kept column, only ReferField is compared and updated; its Size and
                    // Title stay as they were. A changed reference also flags the table to
                    // synchronise.
                    if (fieldDefine.ReferField != refbizFieldDefine.ID)
                    {
                        fieldDefine.ReferField = refbizFieldDefine.ID;
                        this._updater.UpdateFieldDefine(fieldDefine);

                        assTable.NeedSynchronize = true;
                        this._updater.UpdateTableDefine(assTable);
                    }
                    //先将数据链路全部删除，再新建
                    //同时也需要将数据链路删除掉，如果更换关联视图的话：
                    HashSet<int> needDeleteDataLink = new HashSet<int>();
                    // Old links are found through the saved topic's controls, and only those
                    // pointing into the auxiliary table are removed. A topic missing from the
                    // saved version has no old links to remove.
                    ITopicBase topicOld = oldSurvey.Topics.QueryTopicById(topic.Id);
                    if (topicOld != null)
                    {
                        foreach (var ctrl in topicOld.Controlls.GetAllOptions())
                        {
                            DataLinkDefine linkDefine = ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().QueryDataLinkDefine(ctrl.LinkId);
                            int fieldId = 0;
                            if (linkDefine != null && Int32.TryParse(linkDefine.LinkExpression, out fieldId))
                            {
                                FieldDefine resultDefine = DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().QueryFieldDefine(fieldId);
                                if (resultDefine != null && resultDefine.OwnerTableID == assTable.ID)
                                {
                                    if (!needDeleteDataLink.Contains(ctrl.LinkId))
                                    {
                                        needDeleteDataLink.Add(ctrl.LinkId);
                                    }
                                }
                            }
                        }
                        foreach (var iDataLinkID in needDeleteDataLink)
                        {
                            this._updater.DeleteDataLink(iDataLinkID);
                        }
                    }
                    // Controls are reset before relinking. Every control then gets a new link to
                    // the kept column, and its LinkId is overwritten with the new link's ID.
                    topic.ResetControlls(true);
                    foreach (var ctrl in topic.Controlls)
                    {
                        DataLinkDefine defineDefine = DesignCtrl.ViewCtrl.CreateDataLinkDefine();
                        defineDefine.ColNum = defineDefine.PosX = 0;
                        defineDefine.RowNum = defineDefine.PosY = 0;
                        defineDefine.DataRegionID = assRegin.ID;
                        defineDefine.FormMaked = true;
                        defineDefine.ServerCode = SurveyParasUtil.ServerCode;
                        defineDefine.Order = OrderGenerator.NewStringOrder();
                        defineDefine.Title = ctrl.Title;
                        defineDefine.LinkExpression = fieldDefine.ID.ToString();
                        ctrl.LinkId = defineDefine.ID;
                        _updater.InsertDataLink(defineDefine);
                    }
                    //标记该字段保留，不再删除
                    dicNeedeDelete[SurveyParasConst.FdStrDicPre + topic.Id] = null;
                }
                else
                {
                    //字段不存在，新增题目
                    EntityViewDefine viewDefine = DesignCtrl.EntityViewCtrl.QueryEntityView(topic.SelectViewId);

                    // A new dictionary topic follows the same size rule as
                    // CreateDataLinkFromTopicRefView: 100 for single choice, 255 for multiple
                    // choice, otherwise the referenced key's size. The column goes into the
                    // auxiliary table found through _survey.AssRegionId.
                    TableDefine refTableDefine = dataCtrl.QueryTableDefine(viewDefine.TableID);
                    FieldDefine refbizFieldDefine = dataCtrl.QueryFieldDefine(refTableDefine.BizKeyFieldsID[0]);
                    FieldDefine fieldTopic = dataCtrl.CreateFieldDefine();
                    int sizeOfFieldDefine = refbizFieldDefine.Size;
                    switch (topic.TopicType)
                    {
                        case TopicType.SingleChoice:
                            sizeOfFieldDefine = 100;
                            break;
                        case TopicType.MultiChoice:
                            sizeOfFieldDefine = 255;
                            break;
                        default:
                            break;
                    }
                    SetNormalFieldValue(fieldTopic, SurveyParasConst.FdStrDicPre + topic.Id, topic.Title, FieldType.String, sizeOfFieldDefine, true, FieldValueType.NONE, assTable.ID, assTable.TableName);
                    fieldTopic.ReferField = refbizFieldDefine.ID;
                    _updater.InsertFieldDefine(fieldTopic);

                    // Adding a column changes the table's schema, so the table is flagged to
                    // synchronise.
                    assTable.NeedSynchronize = true;
                    this._updater.UpdateTableDefine(assTable);

                    foreach (var ctrl in topic.Controlls)
                    {
                        DataLinkDefine defineDefine = DesignCtrl.ViewCtrl.CreateDataLinkDefine();
                        defineDefine.ColNum = defineDefine.PosX = 0;
                        defineDefine.RowNum = defineDefine.PosY = 0;
                        defineDefine.DataRegionID = assRegin.ID;
                        defineDefine.FormMaked = true;
                        defineDefine.ServerCode = SurveyParasUtil.ServerCode;
                        defineDefine.Order = OrderGenerator.NewStringOrder();
                        defineDefine.Title = ctrl.Title;
                        defineDefine.LinkExpression = fieldTopic.ID.ToString();
                        ctrl.LinkId = defineDefine.ID;
                        _updater.InsertDataLink(defineDefine);
                    }

                }
            }
            //删除原来保存，但是现在题目没保存的题目
            foreach (var item in dicNeedeDelete)
            {
                // Entries still non-null are columns that no current dictionary topic claimed.
                // This loop deletes the columns only; it neither removes links nor flags the table
                // to synchronise.
                if (item.Value != null)
                {
                    _updater.DeleteFieldDefine(item.Value.ID);
                }
            }

        }

        /// <summary>
        /// Compares one ordinary topic that exists in both versions. Every old option's LinkId
        /// starts as unclaimed. A new option with LinkId 0 gets a new link in the base region, and
        /// a positive LinkId found among the old ones claims it. Old links still unclaimed at the
        /// end are deleted: for example, old links 11, 12 and 13 and new options with 11, 13 and 0
        /// create one link and delete 12.
        /// </summary>
        private void ModifyTopic(DataRegionDefine dataRegion, ITopicBase newTopic, ITopicBase oldTopic, Dictionary<string, FieldDefine> fieldDic)
        {
            IDesignTimeViewController viewCtrl = DesignCtrl.ViewCtrl;
            //先记录原来的所有链路ID
            Dictionary<int, bool> dicBeforeLinks = new Dictionary<int, bool>();
            // Dictionary.Add throws ArgumentException if two old options share a LinkId.
            foreach (var ctrl in oldTopic.Controlls.GetAllOptions())
            {
                dicBeforeLinks.Add(ctrl.LinkId, false);
            }
            //搜索要添加的选项
            foreach (var ctrl in newTopic.Controlls.GetAllOptions())
            {

                // New links are placed at position 0,0 and use the same control-type-to-field
                // mapping as CreateDataLinkFormTopic.
                if (ctrl.LinkId == 0)
                {
                    DataLinkDefine defineDefine = viewCtrl.CreateDataLinkDefine();
                    defineDefine.ColNum = defineDefine.PosX = 0;
                    defineDefine.RowNum = defineDefine.PosY = 0;
                    defineDefine.DataRegionID = dataRegion.ID;
                    defineDefine.FormMaked = true;
                    defineDefine.ServerCode = SurveyParasUtil.ServerCode;
                    defineDefine.Order = OrderGenerator.NewStringOrder();
                    defineDefine.Title = ctrl.Title;

                    //关联字段的绑定
                    defineDefine.BindingExpression = string.Format("{0}={1}", SurveyParasConst.FdStrWd, ctrl.Dimension);

                    switch (ctrl.OptType)
                    {
                        case CtrlType.ct_None:
                        case CtrlType.ct_TextBox:
                        case CtrlType.ct_ComboBox:
                        case CtrlType.ct_MastedTextBox:
                            defineDefine.LinkExpression = fieldDic[SurveyParasConst.FdStrStr].ID.ToString();
                            break;
                        case CtrlType.ct_TextBoxOfInt:
                        case CtrlType.ct_CheckBox:
                        case CtrlType.ct_Radio:
                            defineDefine.LinkExpression = fieldDic[SurveyParasConst.FdStrInt].ID.ToString();
                            break;
                        case CtrlType.ct_DateTimePicker:
                            defineDefine.LinkExpression = fieldDic[SurveyParasConst.FdStrDate].ID.ToString();
                            break;
                        case CtrlType.ct_TextBoxOfDouble:
                        case CtrlType.ct_TextBoxOfPercent:
                            defineDefine.LinkExpression = fieldDic[SurveyParasConst.FdStrDouble].ID.ToString();
                            break;
                        default:
                            throw new Exception("不支持的选项类型");
                    }
                    ctrl.LinkId = defineDefine.ID;
                    _updater.InsertDataLink(defineDefine);
                }
                else if (ctrl.LinkId > 0)
                {
                    // A positive LinkId that is not among the old links is neither claimed nor
                    // recreated; it is left as it is.
                    if (dicBeforeLinks.ContainsKey(ctrl.LinkId))
                    {
                        dicBeforeLinks[ctrl.LinkId] = true;
                    }
                }
            }
            // Deletions run after the loop so every new option has had the chance to claim its old
            // link first.
            foreach (var item in dicBeforeLinks)
            {
                if (!item.Value)
                {
                    //删除掉该数据链路
                    _updater.DeleteDataLink(item.Key);
                }
            }
        }
        /// <summary>
        /// Links every option of a topic that is new in this version. It matches
        /// CreateDataLinkFormTopic except that every link sits at position 0,0 instead of one row
        /// per option.
        /// </summary>
        private void AddTopic(DataRegionDefine dataRegion, ITopicBase topic, Dictionary<string, FieldDefine> fieldDic)
        {
            IDesignTimeViewController viewCtrl = DesignCtrl.ViewCtrl;
            foreach (var ctrl in topic.Controlls.GetAllOptions())
            {
                DataLinkDefine defineDefine = viewCtrl.CreateDataLinkDefine();
                defineDefine.ColNum = defineDefine.PosX = 0;
                defineDefine.RowNum = defineDefine.PosY = 0;
                defineDefine.DataRegionID = dataRegion.ID;
                defineDefine.FormMaked = true;
                defineDefine.ServerCode = SurveyParasUtil.ServerCode;
                defineDefine.Order = OrderGenerator.NewStringOrder();
                defineDefine.Title = ctrl.Title;

                //关联字段的绑定
                defineDefine.BindingExpression = string.Format("{0}={1}", SurveyParasConst.FdStrWd, ctrl.Dimension);

                switch (ctrl.OptType)
                {
                    case CtrlType.ct_None:
                    case CtrlType.ct_TextBox:
                    case CtrlType.ct_ComboBox:
                    case CtrlType.ct_MastedTextBox:
                        defineDefine.LinkExpression = fieldDic[SurveyParasConst.FdStrStr].ID.ToString();
                        break;
                    case CtrlType.ct_TextBoxOfInt:
                    case CtrlType.ct_CheckBox:
                    case CtrlType.ct_Radio:
                        defineDefine.LinkExpression = fieldDic[SurveyParasConst.FdStrInt].ID.ToString();
                        break;
                    case CtrlType.ct_DateTimePicker:
                        defineDefine.LinkExpression = fieldDic[SurveyParasConst.FdStrDate].ID.ToString();
                        break;
                    case CtrlType.ct_TextBoxOfDouble:
                    case CtrlType.ct_TextBoxOfPercent:
                        defineDefine.LinkExpression = fieldDic[SurveyParasConst.FdStrDouble].ID.ToString();
                        break;
                    default:
                        throw new Exception("不支持的选项类型");
                }
                ctrl.LinkId = defineDefine.ID;
                _updater.InsertDataLink(defineDefine);
            }
        }

        /// <summary>
        /// Resolves the base region from _survey.BaseRegionId and its table from SingleTableID. Any
        /// exception, including one from a null region, is replaced by a message naming the
        /// survey's title, code and id, and the original exception is not kept.
        /// </summary>
        private void GetBaseTableDefineAndDataRegion(out TableDefine tableDefine, out DataRegionDefine dataRegionDefine)
        {
            try
            {
                IDesignTimeViewController viewCtrl = DesignCtrl.ViewCtrl;
                dataRegionDefine = viewCtrl.QueryDataRegionDefine(_survey.BaseRegionId);
                IDataDefinitionsDesignController defineCtrl = DesignCtrl.DataCtrl;
                tableDefine = defineCtrl.QueryTableDefine(dataRegionDefine.SingleTableID);
            }
            catch
            {
                // The message is formatted as title, then code and id in brackets, so the failing
                // survey can be identified.
                throw new Exception(string.Format("问卷“{0}[{1}({2})]”参数有误，请联系管理员", _survey.Title, _survey.Code, _survey.Id));
            }
        }
        /// <summary>
        /// Passes the survey with null, null and an empty string to TopicUtils.HasData. A true
        /// result selects the branch of UpdateParasFromSurvey that keeps existing links.
        /// </summary>
        private bool HasData(SurveyBase survey)
        {
            return TopicUtils.HasData(survey, null, null, string.Empty);
        }
        /// <summary>
        /// Fills the common properties of a new field. FieldName is set to the code, so every field
        /// built through this method has a column name equal to its code.
        /// </summary>
        private void SetNormalFieldValue(FieldDefine fieldDefine, string code, string title, FieldType fieldType, int size,
            bool nullable, FieldValueType valueType, int tableId, string tableName)
        {
            fieldDefine.Code = code;
            fieldDefine.FieldName = code;
            fieldDefine.Title = title;
            fieldDefine.Type = fieldType;
            fieldDefine.Size = size;
            fieldDefine.Nullable = nullable;
            fieldDefine.ValueType = valueType;
            fieldDefine.OwnerTableID = tableId;
            fieldDefine.TableName = tableName;
        }

        /// <summary>
        /// Copies a form by reference: the new form, its regions and its links get fresh IDs, but
        /// regions keep their SingleTableID and links keep their LinkExpression, so the copy uses
        /// the same tables and fields as the source. Controls in the copied survey are remapped to
        /// the new link IDs. Titles longer than 125 characters are rejected before anything is
        /// written.
        /// </summary>
        public static FormDefine CopyFormRef(int oldFormId, int groupId, string title, string code)
        {
            if (title.Length > 125)
            {
                throw new Exception("问卷标题长度超出限制！");
            }
            // A local updater is needed because the method is static; all inserts here share its
            // one batch.
            BatchDefinitionsUpdater btUpdater = new BatchDefinitionsUpdater();
            btUpdater.BeginUpdate();
            FormDefine oldForm = DesignCtrl.ViewCtrl.QueryFormById(oldFormId);
            SurveyBase oldSurvey = new SurveyBase();
            SurveyXmlConverter.BaseInfoForm2Survey(oldForm, ref oldSurvey);
            //创建FormDefine
            FormDefine formDefine = DesignCtrl.ViewCtrl.CreateFormDefine();
            // The newly allocated ID is saved before CopyFrom and written back after it, so the
            // copy keeps its own ID whatever CopyFrom copied. Regions and links below follow the
            // same pattern.
            int iNewID = formDefine.ID;
            formDefine.CopyFrom(oldForm);
            formDefine.ID = iNewID;
            formDefine.Title = title;
            formDefine.ActiveCondition = oldSurvey.ActiveCondition;
            // An empty or null code falls back to "Q" plus the new ID; for example, ID 345 gives
            // Q345.
            formDefine.Code = string.IsNullOrEmpty(code) ? "Q" + formDefine.ID : code;
            formDefine.Order = OrderGenerator.NewStringOrder();
            //修改,调整顺序
            SurveyBase newSurvey = new SurveyBase();
            SurveyXmlConverter.BaseInfoForm2Survey(formDefine, ref newSurvey);
            // RefSurveyId points at the first survey of a copy chain. Copying survey 10, which has
            // no reference, gives 10, and copying that copy again still gives 10.
            if (oldSurvey.RefSurveyId > 0)
            {
                newSurvey.RefSurveyId = oldSurvey.RefSurveyId;
            }
            else
            {
                newSurvey.RefSurveyId = oldSurvey.Id;
            }
            // The form is handed to the updater here and is changed again below by
            // BaseInfoSurvey2Form before EndUpdate.
            btUpdater.InsertFormDefine(formDefine);

            //数据链路id映射
            Dictionary<int, int> mapLinkId = new Dictionary<int, int>();
            // Each source region is cloned onto the new form, with its SingleTableID copied
            // unchanged.
            foreach (DataRegionDefine oldRegion in DesignCtrl.ViewCtrl.GetAllRegionsInForm(oldForm.ID))
            {
                //创建新的区域
                DataRegionDefine regionDefine = DesignCtrl.ViewCtrl.CreateDataRegionDefine();
                iNewID = regionDefine.ID;
                regionDefine.CopyFrom(oldRegion);
                regionDefine.ID = iNewID;
                regionDefine.FormID = formDefine.ID;
                btUpdater.InsertDataRegion(regionDefine);

                //区域映射
                if (oldRegion.ID == oldSurvey.BaseRegionId)
                {
                    // The region ids recorded in the survey move to the clones. Regions that are
                    // neither base nor auxiliary are copied but not recorded.
                    newSurvey.BaseRegionId = regionDefine.ID;
                }
                else if (oldRegion.ID == oldSurvey.AssRegionId)
                {
                    newSurvey.AssRegionId = regionDefine.ID;
                }

                //插入数据链路
                List<DataLinkDefine> oldDefines = DesignCtrl.ViewCtrl.GetAllLinksInRegion(oldRegion.ID);
                if (oldDefines.Count > 0)
                {
                    for (int j = 0; j < oldDefines.Count; j++)
                    {
                        DataLinkDefine newDefine = DesignCtrl.ViewCtrl.CreateDataLinkDefine();
                        iNewID = newDefine.ID;
                        // mapLinkId maps each source link ID to its clone so control LinkIds can
                        // be rewritten afterwards; a link ID seen twice keeps its first mapping.
                        if (!mapLinkId.ContainsKey(oldDefines[j].ID))
                        {
                            mapLinkId.Add(oldDefines[j].ID, iNewID);
                        }
                        newDefine.CopyFrom(oldDefines[j]);
                        newDefine.Order = OrderGenerator.NewStringOrder();
                        newDefine.ID = iNewID;
                        newDefine.DataRegionID = regionDefine.ID;
                        btUpdater.InsertDataLink(newDefine);
                    }
                }
            }
            //最后映射其中的
            foreach (var topic in newSurvey.Topics.QueryAllTopic())
            {
                // Every control is remapped, not only options. A LinkId with no entry in the map,
                // such as 0, is left unchanged.
                foreach (var ctrl in topic.Controlls)
                {
                    if (mapLinkId.ContainsKey(ctrl.LinkId))
                    {
                        ctrl.LinkId = mapLinkId[ctrl.LinkId];
                    }
                }
            }
            // The remapped survey, including its region ids and RefSurveyId, is written back into
            // formDefine before the batch ends.
            SurveyXmlConverter.BaseInfoSurvey2Form(newSurvey, ref formDefine);
            btUpdater.EndUpdate();
            // Group membership is added after EndUpdate, outside the batch.
            DesignCtrl.ViewCtrl.AddFormToGroup(formDefine.ID, groupId);
            return formDefine;
        }

        /// <summary>
        /// Copies a form together with its general tables and their fields. Tables, fields, regions
        /// and links get new IDs, and maps built along the way rewrite the IDs they carry: owner
        /// table, ReferField, period, row id and business key fields, SingleTableID, GatherFields,
        /// InputOrderFieldID and numeric LinkExpression. Unlike CopyFormRef, there is no title
        /// length check.
        /// </summary>
        public static FormDefine CopyFormDeep(int oldFormId, int groupId, string title, string code)
        {
            BatchDefinitionsUpdater btUpdater = new BatchDefinitionsUpdater();
            btUpdater.BeginUpdate();
            FormDefine oldForm = DesignCtrl.ViewCtrl.QueryFormById(oldFormId);
            SurveyBase oldSurvey = new SurveyBase();
            SurveyXmlConverter.BaseInfoForm2Survey(oldForm, ref oldSurvey);
            //创建FormDefine
            FormDefine formDefine = DesignCtrl.ViewCtrl.CreateFormDefine();
            int iNewID = formDefine.ID;
            formDefine.CopyFrom(oldForm);
            formDefine.ID = iNewID;
            formDefine.Title = title;
            formDefine.Code = string.IsNullOrEmpty(code) ? "Q" + formDefine.ID : code;
            formDefine.Order = OrderGenerator.NewStringOrder();
            //修改,调整顺序
            SurveyBase newSurvey = new SurveyBase();
            SurveyXmlConverter.BaseInfoForm2Survey(formDefine, ref newSurvey);
            // Copied as is, so copying a survey whose RefSurveyId is 0 gives 0, where CopyFormRef
            // would set the source's id instead.
            newSurvey.RefSurveyId = oldSurvey.RefSurveyId;
            //复制表和数据区
            List<TableDefine> oldTableDefineSrc = DesignCtrl.DataCtrl.QueryTableDefineByForm(oldForm.ID);
            List<FieldDefine> oldFieldDefineSrc = DesignCtrl.DataCtrl.GetAllFieldsInForm(oldForm.ID);
            //建立映射字典
            Dictionary<int, TableDefine> mapOldTable = new Dictionary<int, TableDefine>();
            Dictionary<int, FieldDefine> mapOldField = new Dictionary<int, FieldDefine>();
            // A form with no tables cannot be deep-copied; the exception is raised before any
            // insert.
            if (oldTableDefineSrc.Count == 0)
            {
                //源表单数据库没有存储
                throw new Exception("源表单参数有误，没有对应的存储表");
            }
            //复制表
            Dictionary<int, int> mapLinkId = new Dictionary<int, int>();
            foreach (var item in oldTableDefineSrc)
            {
                // Only TK_GENERAL tables are cloned. A field owned by any other table has no entry
                // in mapOldTable, and the owner lookup below would throw KeyNotFoundException.
                if (item.Kind == TableKind.TK_GENERAL)
                {
                    //需要复制的表
                    TableDefine newTableDefine = DesignCtrl.DataCtrl.CreateTableDefine();
                    iNewID = newTableDefine.ID;
                    newTableDefine.CopyFrom(item);
                    newTableDefine.ID = iNewID;
                    mapOldTable.Add(item.ID, newTableDefine);
                }
            }
            //复制字段
            List<FieldDefine> newFields = DesignCtrl.DataCtrl.CreateFieldDefines(oldFieldDefineSrc.Count);
            int iIndex = 0;
            foreach (var item in oldFieldDefineSrc)
            {
                FieldDefine fieldDefine = newFields[iIndex++];
                iNewID = fieldDefine.ID;
                fieldDefine.CopyFrom(item);
                fieldDefine.ID = iNewID;
                // The owner table ID is swapped for the clone's, so the new fields belong to the
                // new tables.
                fieldDefine.OwnerTableID = mapOldTable[item.OwnerTableID].ID;
                mapOldField.Add(item.ID, fieldDefine);
            }
            //替换关联字段ID
            foreach (var item in mapOldField.Values)
            {
                FieldDefine relateField;
                // ReferField is remapped only when it points at another field of this form; a
                // reference to a field outside the form keeps its original ID.
                if (item.ReferField > 0 && mapOldField.TryGetValue(item.ReferField, out relateField))
                {
                    item.ReferField = relateField.ID;
                }
                btUpdater.InsertFieldDefine(item);
            }
            //替换表的ID
            foreach (var item in mapOldTable.Values)
            {
                // Table-level field references are remapped with the indexer, so each must name a
                // field of this form or a KeyNotFoundException is raised. BizKeyFieldsID is
                // rewritten element by element up to BizKeyFieldCount.
                if (item.PeriodFieldID > 0)
                {
                    item.PeriodFieldID = mapOldField[item.PeriodFieldID].ID;
                }
                if (item.RowIDFieldID > 0)
                {
                    item.RowIDFieldID = mapOldField[item.RowIDFieldID].ID;
                }
                for (iIndex = 0; iIndex < item.BizKeyFieldCount; iIndex++)
                {
                    item.BizKeyFieldsID[iIndex] = mapOldField[item.BizKeyFieldsID[iIndex]].ID;
                }
                btUpdater.InsertTableDefine(item);
            }
            //区域id映射
            foreach (DataRegionDefine oldRegion in DesignCtrl.ViewCtrl.GetAllRegionsInForm(oldForm.ID))
            {
                //创建新的区域
                DataRegionDefine regionDefine = DesignCtrl.ViewCtrl.CreateDataRegionDefine();
                iNewID = regionDefine.ID;
                regionDefine.CopyFrom(oldRegion);
                regionDefine.ID = iNewID;
                regionDefine.FormID = formDefine.ID;
                // A region with SingleTableID 0 or less keeps it; a positive value must belong to
                // a cloned general table.
                if (regionDefine.SingleTableID > 0)
                {
                    regionDefine.SingleTableID = mapOldTable[regionDefine.SingleTableID].ID;
                }
                //区域映射
                if (oldRegion.ID == oldSurvey.BaseRegionId)
                {
                    newSurvey.BaseRegionId = regionDefine.ID;
                }
                else if (oldRegion.ID == oldSurvey.AssRegionId)
                {
                    newSurvey.AssRegionId = regionDefine.ID;
                }
                // GatherFields is a semicolon-separated list of field IDs. Each entry is remapped
                // and outer semicolons are trimmed; for example, "101;102;" with 101→501 and
                // 102→502 becomes "501;502". An entry that is not an integer makes int.Parse
                // throw.
                if (!string.IsNullOrEmpty(regionDefine.GatherFields))
                {
                    string strResult = string.Empty;
                    foreach (var subField in regionDefine.GatherFields.Split(';'))
                    {
                        if (!string.IsNullOrEmpty(subField))
                        {
                            strResult += mapOldField[int.Parse(subField)].ID + ";";
                        }
                    }
                    regionDefine.GatherFields = strResult.Trim(';');
                }
                // The input-order field is remapped the same way and must also be a field of this
                // form.
                if (regionDefine.InputOrderFieldID > 0)
                {
                    regionDefine.InputOrderFieldID = mapOldField[regionDefine.InputOrderFieldID].ID;
                }
                btUpdater.InsertDataRegion(regionDefine);
                //插入数据链路
                List<DataLinkDefine> oldDefines = DesignCtrl.ViewCtrl.GetAllLinksInRegion(oldRegion.ID);
                if (oldDefines.Count > 0)
                {
                    for (iIndex = 0; iIndex < oldDefines.Count; iIndex++)
                    {
                        DataLinkDefine newDefine = DesignCtrl.ViewCtrl.CreateDataLinkDefine();
                        iNewID = newDefine.ID;
                        if (!mapLinkId.ContainsKey(oldDefines[iIndex].ID))
                        {
                            mapLinkId.Add(oldDefines[iIndex].ID, iNewID);
                        }
                        newDefine.CopyFrom(oldDefines[iIndex]);
                        newDefine.ID = iNewID;
                        newDefine.DataRegionID = regionDefine.ID;
                        newDefine.Order = OrderGenerator.NewStringOrder();
                        // Only a LinkExpression that parses as an integer and names a copied field
                        // is rewritten; other expressions are copied unchanged. iNewID is reused
                        // as the TryParse output after newDefine.ID has already been set from it,
                        // so the link's own ID does not change.
                        if (!string.IsNullOrEmpty(newDefine.LinkExpression))
                        {
                            if (Int32.TryParse(newDefine.LinkExpression, out iNewID))
                            {
                                FieldDefine relateField;
                                if (mapOldField.TryGetValue(iNewID, out relateField))
                                {
                                    newDefine.LinkExpression = relateField.ID.ToString();
                                }
                            }
                        }
                        btUpdater.InsertDataLink(newDefine);
                    }
                }
            }
            //最后映射其中的
            foreach (var topic in newSurvey.Topics.QueryAllTopic())
            {
                // Same control remapping as in CopyFormRef: a LinkId missing from mapLinkId is
                // left as it is.
                foreach (var ctrl in topic.Controlls)
                {
                    if (mapLinkId.ContainsKey(ctrl.LinkId))
                    {
                        ctrl.LinkId = mapLinkId[ctrl.LinkId];
                    }
                }
            }
            // Writes the remapped survey back, then closes the batch and adds the form to the
            // group outside it.
            SurveyXmlConverter.BaseInfoSurvey2Form(newSurvey, ref formDefine);
            btUpdater.EndUpdate();
            DesignCtrl.ViewCtrl.AddFormToGroup(formDefine.ID, groupId);
            return formDefine;
        }
    }
}
