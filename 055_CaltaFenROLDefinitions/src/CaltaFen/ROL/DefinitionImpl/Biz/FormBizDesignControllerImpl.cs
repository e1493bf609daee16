/*
 * Answers two design-time questions about a form. It looks up the form's data regions and their
 * linked fields through the view controller, and table and field definitions through the data
 * controller. IsSameEntityTableOnly reports whether every linked field belongs to one table of
 * kind FormTable. CanBeShareToTask uses that result, then compares business key fields of the
 * form's table with the key fields of the task's master entity views. Both rely on RootEqual,
 * which follows ReferField chains to the originating field. Controllers are fetched from their
 * factories on each call, and no state is kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Biz;


namespace CaltaFen.ROL.DefinitionImpl.Biz
{
    /// <summary>
    /// 表单业务设计时期控制类的实现
    /// </summary>
    class FormBizDesignControllerImpl : IFormBizDesignController
    {
        #region IFormBizDesignController 成员

        /// <summary>
        /// 判断是否只与一个实体表设计有业务模型关联
        /// </summary>
        /// <param name="form">当前表单</param>
        /// <param name="tableId">实体表的id(只有在函数返回值为ture时有意义)</param>
        /// <returns>是否只与一个设实体表有业务模型关联</returns>
        public bool IsSameEntityTableOnly(FormDefine form, out int tableId)
        {
            //获得设计时期的视图Controller
            IDesignTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController();
            //根据当前布局获得所有关联的数据区域
            List<DataRegionDefine> dataRegionList = viewController.GetAllRegionsInForm(form.ID);
            // Fields from all regions of the form are merged before the single-table check.
            List<FieldDefine> fieldDefineList = new List<FieldDefine>();

            //遍历当前所有的数据区域获的当前域所有的关联字段
            foreach (DataRegionDefine dataRegion in dataRegionList)
            {
            //合计当前表单中所有区域域所有的关联字段
                fieldDefineList.AddRange(viewController.GetAllFieldsByLinksInRegion(dataRegion.ID));
            }
            // With no linked fields tableId stays 0, the loop below does nothing, and the table
            // lookup runs with id 0.
            tableId = 0 ;
            if (fieldDefineList.Count != 0)
            {
                // The first field's table is the reference. Example: fields owned by tables 5, 5
                // and 8 stop at the third field, reset tableId to 0 and return false.
                tableId = fieldDefineList.First().OwnerTableID;
            }
            //判断所有的字段是否归属于同一个表
            foreach (FieldDefine field in fieldDefineList)
            {
                if (tableId != field.OwnerTableID)
                {
                    tableId = 0;
                    return false;
                }
            }

            IDataDefinitionsDesignController dataController = DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController();
            TableDefine table = dataController.QueryTableDefine(tableId);
            // A single shared table still counts only when its kind is FormTable; otherwise
            // tableId is reset, so callers always see 0 when the result is false.
            if (table.Kind == TableKind.FormTable)//表为表单表
            {
                return true;
            }
            tableId = 0;
            return false;
        }

        /// <summary>
        /// 判断一个表单是否可以分享到任务（实体分组）
        /// </summary>
        /// <param name="form">表单实体</param>
        /// <param name="task">任务（或实体分组）实体</param>
        /// <returns></returns>
        public bool CanBeShareToTask(FormDefine form, TaskDefine task)
        {
            //获得设计时期的视图Controller
            IDesignTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController();
            //获得设计时期的Controller 
            IDataDefinitionsDesignController dataDesignController = DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController();
            IEntityViewDesigntimeController entityViewController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewDesignTimeController();
            // Each master entity view of the task is mapped to the table it is built on.
            int[] entityViewArray = task.MasterEntitiesID; //任务对应的主实体视图
            List<int> tableIdList = new List<int>();
            foreach (int entityViewId in entityViewArray)
            {
                EntityViewDefine entityView = entityViewController.QueryEntityView(entityViewId);
                tableIdList.Add(entityView.TableID);
            }
            List<FieldDefine> taskPrimaryFieldList = new List<FieldDefine>(); //主实体视图的主关键字
            foreach (int currentId in tableIdList)
            {
                TableDefine table = dataDesignController.QueryTableDefine(currentId);
                // Only the first business key field of each master table is collected, so one key
                // per master view takes part in the comparison.
                taskPrimaryFieldList.Add(dataDesignController.QueryFieldDefine((table.BizKeyFieldsID)[0]));
            }

            int tableId = 0;
            // When the form maps to a single form table with exactly one business key, the answer
            // is decided here. The result is true if that key has the same root as any task master
            // key. Tables with several keys, and forms that fail the check, fall through to the
            // region-based test.
            if (IsSameEntityTableOnly(form, out tableId))
            {
                //主实体是否在form已经关联的实体中
                TableDefine table = dataDesignController.QueryTableDefine(tableId);
                int[] bizKeyFieldIds = table.BizKeyFieldsID;
                //业务关键字是单一的
                if (bizKeyFieldIds.Length == 1)
                {
                    FieldDefine field = dataDesignController.QueryFieldDefine(bizKeyFieldIds[0]);
                    foreach (FieldDefine taskPrimaryField in taskPrimaryFieldList)
                    {
                        if (RootEqual(field, taskPrimaryField))
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }

            //如果没有已经关联的实体，那么返回的Form中只有第一个区域的第一个数据区域不是特殊字段的第一个操作域对应的表
            List<DataRegionDefine> dataRegionList = viewController.GetAllRegionsInForm(form.ID);
            // Only the first data region's linked fields are used in this fallback.
            List<FieldDefine> fieldDefineList = new List<FieldDefine>();
            if ((dataRegionList != null) && (dataRegionList.Count != 0))
            {
                fieldDefineList.AddRange(viewController.GetAllFieldsByLinksInRegion(dataRegionList[0].ID));
            }

            //按业务关键字进行包含处理
            int defineTableId = 0;
            if (fieldDefineList.Count != 0)
            {
                // The table of the first field in that region supplies the business keys; it stays
                // 0 when the region has no fields.
                defineTableId = fieldDefineList[0].OwnerTableID;
            }

            List<FieldDefine> defineBizKeyFieldList = new List<FieldDefine>();
            TableDefine defineTable = dataDesignController.QueryTableDefine(defineTableId);
            foreach(int fieldId in defineTable.BizKeyFieldsID)
            {
            defineBizKeyFieldList.Add(dataDesignController.QueryFieldDefine(fieldId));
            }

            // Counts matching pairs, not distinct keys. Example: task keys [A, B] with form keys
            // [A', C], where A' shares A's root, give 1, which is below 2, so the result is false.
            // With no task keys the result is 0 >= 0, which is true.
            int defineIndex = 0;
            foreach (FieldDefine defineBizKeyField in defineBizKeyFieldList)
            {
                foreach (FieldDefine taskPrimaryField in taskPrimaryFieldList)
                {
                    if (RootEqual(defineBizKeyField, taskPrimaryField))
                    {
                        ++defineIndex;
                    }
                }
            }
            return defineIndex >= taskPrimaryFieldList.Count ;
        }

        #endregion

        /// <summary>
        /// 按源头比较；field1和field2是否是源头上的同一个字段
        /// </summary>
        /// <param name="field1">字段1</param>
        /// <param name="field2">字段2</param>
        /// <returns>是否是源头上的同一字段</returns>
        private bool RootEqual(FieldDefine field1, FieldDefine field2)
        {
            // Null input gives false and equal ids give true. Otherwise each field follows
            // ReferField until it reaches 0, and the two root ids are compared. Example: field 12
            // refers to 7, field 30 refers to 7, and field 7 refers to 0, so both roots are 7 and
            // the result is true.
            IDataDefinitionsDesignController dataDesignController = DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController();
            if (null == field1 || null == field2)
            {
                return false;
            }
            if (field1.ID == field2.ID)
            {
                return true;
            }
            FieldDefine dfField1 = field1;
            if (0 != field1.ReferField)
            {
                dfField1 = dataDesignController.QueryFieldDefine(field1.ReferField);
                while (0 != dfField1.ReferField)
                {
                    dfField1 = dataDesignController.QueryFieldDefine(dfField1.ReferField);
                }

            }
            FieldDefine dfField2 = field2;
            if (0 != field2.ReferField)
            {
                dfField2 = dataDesignController.QueryFieldDefine(field2.ReferField);
                while (0 != dfField2.ReferField)
                {
                    dfField2 = dataDesignController.QueryFieldDefine(dfField2.ReferField);
                }
            }
            // A field whose ReferField is 0 is its own root, so a field is compared directly with
            // the root of the other.
            if ((dfField1 != null) && (dfField2 != null) && dfField1.ID == dfField2.ID)
            {
                return true;
            }
            return false;
        }
    }
}
