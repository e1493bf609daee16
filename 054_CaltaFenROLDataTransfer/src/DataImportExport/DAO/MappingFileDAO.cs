/*
 * Declares insert, update and lookup operations for mapping files, with the data access object
 * taken from the current application context. InsertMappingFile and UpdateMappingFile return false
 * and GetMappingFile returns null without running any query.
 */
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataTransfer.DataImportExport.Until;
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.DataTransfer.DataImportExport.DAO
{
    public class MappingFileDAO
    {
        private const string TableName = "";
        private IDao _dao;
        protected IDao Dao
        {
            // Resolved on every access from AppUtils.CurrentContext rather than stored.
            get { return AppUtils.CurrentContext.Dao; }
        }

        /// <summary>
        /// 插入映射表文件
        /// </summary>
        /// <param name="mappingFile"></param>
        /// <returns></returns>
        public bool InsertMappingFile(MappingFile mappingFile)
        {
            try
            {                
                return false;
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 修改映射表文件
        /// </summary>
        /// <param name="mappingFile"></param>
        /// <returns></returns>
        public bool UpdateMappingFile(MappingFile mappingFile)
        {
            try
            {
                int result = 0;
                return result > 0;
            }
            catch (System.Exception )
            {
                throw;
            }
        }

        public List<object> GetMappingFile(string manufacturers)
        {
            try
            {
                return null;
            }
            catch (System.Exception)
            {
                
                throw;
            }
        }
    }
}
