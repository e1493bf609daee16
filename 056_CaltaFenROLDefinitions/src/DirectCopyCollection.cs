/*
 * Describes what is to be copied directly: tables, forms, formula forms and print templates. Each
 * kind has a flag for taking all items and a list of chosen items. Tables and forms are listed as
 * definition objects, while formula and print-template forms are listed as DetailItem task, scheme
 * and form ids. No list is created here, so each one stays null until assigned.
 */
using System.Collections.Generic;
using com.miletra.dataanalysis;
using com.miletra.data;
using CaltaFen.Framework.Collections;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Definitions
{
    public class DirectCopyCollection
    {

        /// <summary>
        /// 是否查询全部的表
        /// </summary>
        public bool IsCheckAllTables { get; set; }

        /// <summary>
        /// 需要直接拷贝的表的集合
        /// </summary>
        public List<TableDefine> CheckTables { get; set; }        

        

        /// <summary>
        /// 是否查询全部的表单
        /// </summary>
        public bool IsCheckAllForms { get; set; }

        /// <summary>
        /// 需要直接拷贝的表单结合
        /// </summary>
        public List<FormDefine> CheckForms { get; set; }        

        #region 公式

        /// <summary>
        /// 是否需要导出公式
        /// </summary>
        public bool IsCheckAllFormulaForms { get; set; }        

        /// <summary>
        /// 需要导出的公式的表单
        /// </summary>
        public List<DetailItem> CheckFormulaForms { get; set; }  

        #endregion

        #region 打印模板

        /// <summary>
        /// 是否导出全部的打印模板
        /// </summary>
        public bool IsCheckAllPrintTemplet { get; set; }

        /// <summary>
        /// 需要直接拷贝打印模板的报表
        /// </summary>
        public List<DetailItem> CheckPrintTempletForms { get; set; }

        #endregion        

    }
}
