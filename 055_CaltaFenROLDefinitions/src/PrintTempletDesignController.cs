/*
 * Handles design-time management of print templates and template groups. It passes each call on to
 * three data-access objects, which the constructor binds to the Design parameter set. The Create
 * methods only build in-memory objects with a fresh sequence ID and order string, and nothing is
 * stored until an Insert method is called. The batch methods loop over the single-item methods,
 * one DAO call per element. The task-level delete first lists the task's forms through the form
 * DAO, then removes their templates form by form.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using com.miletra.nr.definition.common;

using com.miletra.nr.main.dao;
using com.miletra.util;
using com.miletra.nr.service;
using com.miletra.nr.update.main;

namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// 打印模板创建、管理接口实现
	/// </summary>
	public class PrintTempletDesignController : IPrintTempletDesignController
	{
		#region IPrintTempletDesignController 成员
        /// <summary>
        /// The three DAOs are set once in the constructor and never reassigned, so every method
        /// works against the same Design-side storage.
        /// </summary>
        private IPrintTempletDAO m_PrintTempletDao;
        private IPrintTempletGroupDAO m_PrintTempletGroupDao;
        private IFormDAO m_FormDao;

        /// <summary>
        /// 构造函数
        /// </summary>
        public PrintTempletDesignController()
        {
            // All three receive ParamType.Design; in the group DAO that value picks the table name
            // through ParamTableProvider.GetTableName.
            m_PrintTempletDao = new PrintTempletLocalDAO(ParamType.Design);
            m_PrintTempletGroupDao = new PrintTempletGroupLocalDAO(ParamType.Design);
            m_FormDao = new FormDAO(ParamType.Design);
        }

        #region 打印模板

        /// <summary>
        /// 创建并返回打印模板对象
        /// </summary>
        public PrintTemplet CreatePrintTemplet()
        {
            // Nothing is persisted here; the caller fills in the remaining properties and hands
            // the object to InsertPrintTemplet to store it.
            PrintTemplet pt = new PrintTemplet();
            //ID
            pt.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.PrintTemplet);
            pt.Order = OrderGenerator.NewStringOrder();
            return pt;
        }
        /// <summary>
        /// 插入打印模板
        /// </summary>
        public int InsertPrintTemplet(PrintTemplet printTemplet)
        {
            // Returns whatever ID the templet DAO reports for the stored row; InsertPrintTemplets
            // collects these values.
            return m_PrintTempletDao.InsertPrintTemplet(printTemplet);
        }
        /// <summary>
        /// 更新打印模板
        /// </summary>
        public void UpdatePrintTemplet(PrintTemplet printTemplet)
        {
            m_PrintTempletDao.UpdatePrintTemplet(printTemplet);
        }
        /// <summary>
        /// 根据ID删除打印模板
        /// </summary>
        public void DelPrintTempletById(int printTempletId)
        {
            m_PrintTempletDao.DeletePrintTempletById(printTempletId);
        }
        /// <summary>
        /// 根据表单ID删除打印模板
        /// </summary>
        public void DelPrintTempletByFormId(int groupId, int formId)
        {
            // Unlike DelAllPrintTempletByFormId, which takes only the form ID, this narrows the
            // delete to the templet of that form within one group.
            m_PrintTempletDao.DeletePrintTempletByFormId(groupId, formId);
        }
        /// <summary>
        /// 根据ID查询打印模板
        /// </summary>
        public PrintTemplet QueryPrintTempletById(int printTempletId)
        {
            return m_PrintTempletDao.QueryPrintTempletById(printTempletId);
        }
        /// <summary>
        /// 根据表单ID查询打印模板
        /// </summary>
        public PrintTemplet QueryPrintTempletByFormId(int groupId, int formId)
        {
            // GetPrintTempletInGroupByFormId calls this once per form and checks the result for
            // null before touching it.
            return m_PrintTempletDao.QueryPrintTempletByFromId(groupId, formId);
        }
        /// <summary>
        /// 获取指定打印模板组内所有打印模板
        /// </summary>
        public List<PrintTemplet> GetPrintTempletByGroup(int printTempletGroupId)
        {
            return m_PrintTempletDao.GetPrintTempletByGroup(printTempletGroupId);
        }
        /// <summary>
        /// 获取指定打印模板组内所有打印模板（不含打印数据）
        /// </summary>
        public List<PrintTemplet> GetPrintTempletByGroupWithoutPrintData(int printTempletGroupId)
        {
            // Variant for listing a group when the print data itself is not needed by the caller.
            return m_PrintTempletDao.GetPrintTempletByGroupWithoutPrintData(printTempletGroupId);
        }

        /// <summary>
        /// 插入多个打印方案
        /// </summary>
        /// <param name="printTemplets">打印模板数组</param>
        public List<int> InsertPrintTemplets(PrintTemplet[] printTemplets)
        {
            // IDs are appended in input order, so ids[i] belongs to printTemplets[i]; an empty
            // array yields an empty list and a null array throws on Length.
            List<int> ids = new List<int>();
            for (int i = 0; i < printTemplets.Length; i++)
            {
                ids.Add(this.InsertPrintTemplet(printTemplets[i]));
            }
            return ids;
        }

        /// <summary>
        /// 更新多个打印方案
        /// </summary>
        /// <param name="printTemplets">打印模板数组</param>
        public void UpdatePrintTemplets(PrintTemplet[] printTemplets)
        {
            // Each templet is updated in its own DAO call; if one call throws, the updates earlier
            // in the loop have already been issued.
            for (int i = 0; i < printTemplets.Length; i++)
            {
                this.UpdatePrintTemplet(printTemplets[i]);
            }
        }
        /// <summary>
        /// 删除多个打印方案
        /// </summary>
        /// <param name="printTempletIds">打印模板ID数组</param>
        public void DeletePrintTemplets(int[] printTempletIds)
        {
            // Deletes one ID per DAO call in array order; an empty array does nothing.
            for (int i = 0; i < printTempletIds.Length; i++)
            {
                this.DelPrintTempletById(printTempletIds[i]);
            }
        }

        /// <summary>
        /// 创建多个打印方案的对象
        /// </summary>
        /// <param name="count">对象数量</param>
        public List<PrintTemplet> CreatePrintTemplets(int count)
        {
            // A count of zero or less returns an empty list; every object gets its own sequence ID
            // through CreatePrintTemplet.
            List<PrintTemplet> printTemplets = new List<PrintTemplet>();
            for (int i = 0; i < count; i++)
            {
                printTemplets.Add(this.CreatePrintTemplet());
            }
            return printTemplets;
        }
        #endregion
        #region 打印模板组
        /// <summary>
        /// 创建并返回打印模板组对象
        /// </summary>
        public PrintTempletGroup CreatePrintTempletGroup()
        {
            // Same pattern as CreatePrintTemplet but drawing from the group sequence; the group
            // DAO's insert also assigns a sequence ID when ID is below 1.
            PrintTempletGroup ptg = new PrintTempletGroup();
            //ID
            ptg.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.PrintTempletGroup);
            ptg.Order = OrderGenerator.NewStringOrder();
            return ptg;
        }
        /// <summary>
        /// 插入打印模板组
        /// </summary>
        /// <param name="printTempletGroup">打印模板组对象</param>
        /// <returns>返回ID</returns>
        public int InsertPrintTempletGroup(PrintTempletGroup printTempletGroup)
        {
            // The group DAO fills a missing ID and an empty Order on the passed object before
            // writing, then returns that object's ID.
            return m_PrintTempletGroupDao.InsertPrtTmpGroup(printTempletGroup);
        }
        /// <summary>
        /// 更新打印模板组
        /// </summary>
        /// <param name="printTempletGroup">打印模板组对象</param>
        public void UpdatePrintTempletGroup(PrintTempletGroup printTempletGroup)
        {
            m_PrintTempletGroupDao.UpdatePrtTmpGroup(printTempletGroup);
        }
        /// <summary>
        /// 删除打印模板组
        /// </summary>
        /// <param name="printTempletGroupId">打印模板组ID</param>
        public void DelPrintTempletGroup(int printTempletGroupId)
        {
            // Only the group row whose PG_ID matches is removed; templets belonging to the group
            // are not touched here, DelPrintTempletByGroupId removes those.
            m_PrintTempletGroupDao.DeletePrtTmpGroupById(printTempletGroupId);
        }
        /// <summary>
        /// 根据打印模板组ID查询打印模板组
        /// </summary>
        /// <param name="printTempletGroupId">打印模板组ID</param>
        public PrintTempletGroup QueryPrintTempletGroupById(int printTempletGroupId)
        {
            // Returns null when no row has the given ID.
            return m_PrintTempletGroupDao.QueryPrtTmpGroupById(printTempletGroupId);
        }
        /// <summary>
        /// 获取所有打印模板组
        /// </summary>
        public List<PrintTempletGroup> GetAllPrintTempletGroup()
        {
            // Rows come back sorted by PG_ORDER.
            return m_PrintTempletGroupDao.GetAllPrtTmpGroup();
        }
        #endregion

        #region 删除一套方案
        /// <summary>
        /// 根据表单ID删除所有打印模板
        /// </summary>
        public void DelAllPrintTempletByFormId(int formId)
        {
            m_PrintTempletDao.DelAllPrintTempletByFormId(formId);
        }
        /// <summary>
        /// 根据组ID删除打印模板
        /// </summary>
        public void DelPrintTempletByGroupId(int groupId)
        {
            m_PrintTempletDao.DeletePrintTempletByGroup(groupId);
        }

        /// <summary>
        /// 根据任务ID删除打印模板
        /// </summary>
        public void DelAllPrintTempletByTaskId(int taskId)
        {
            // A task with no forms deletes nothing; otherwise every templet of each form is
            // removed, across all groups, one form at a time.
            List<FormDefine> formDefs = m_FormDao.GetAllFormDefineInTask(taskId);
            foreach (FormDefine formDef in formDefs)
            {
                this.DelAllPrintTempletByFormId(formDef.ID);
            }
        }

        /// <summary>
        /// 根据表单ID删除所有打印模板
        /// </summary>
        /// <param name="formIds">表单ID集合</param>
        public void DelAllPrintTempletByFormIds(int[] formIds)
        {
            // Loops over the single-form delete; an empty array does nothing.
            foreach (int formId in formIds)
            {
                this.DelAllPrintTempletByFormId(formId);
            }
        }

        #endregion

        #region IPrintTempletDesignController 成员


        public List<PrintTemplet> GetPrintTempletInGroupByFormId(int printTempletGroupId, int[] formIds, bool hasData)
        {
            // The result has exactly one entry per form ID in the same order, with null where the
            // group has no templet for that form, so callers can pair list[i] with formIds[i].
            List<PrintTemplet> list = new List<PrintTemplet>();
            for (int i = 0; i < formIds.Length; i++)
            {
                PrintTemplet pt = this.QueryPrintTempletByFormId(printTempletGroupId, formIds[i]);

                // When hasData is false, PrintData and PrintLabels are cleared on the object
                // before it is returned; the null check keeps missing templets from throwing here.
                if (pt != null && !hasData)
                {
                    pt.PrintData = null;
                    pt.PrintLabels = null;
                }
                list.Add(pt);
            }

            return list;
        }


        public void DelRuntimePrintTempletByFormId(int groupId, int formId)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IPrintTempletController 成员

        public int SynchonousPrintTemplet(PrintTemplet printTemplet)
        {
            throw new NotImplementedException();
        }

        public int SynchonousPrintTemplets(int printTempletGroupId, int[] nullForms, PrintTemplet[] printTemplets)
        {
            throw new NotImplementedException();
        }

        public int SynchonousPrintTempletGroup(PrintTempletGroup printTempletGroup)
        {
            throw new NotImplementedException();
        }


        public int SynchonousAllSchemes()
        {
            throw new NotImplementedException();
        }

        #endregion
        #endregion
    }
}
