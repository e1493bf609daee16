/*
 * Holds a list of intermediate-database settings and a Manufacturers value. Load returns the
 * ConfigInfo list that ConfigInfoDAO gives for the supplied value, and it does not fill Schemas or
 * Manufacturers.
 */
using CaltaFen.ROL.DataTransfer.DataImportExport.DAO;
using System.Collections.Generic;

namespace CaltaFen.ROL.DataTransfer.DataImportExport.Until
{
    /// <summary>
    /// Service Configure XML File
    /// </summary>
    public class ConfigFile
    {
        /// <summary>
        /// Schemas.
        /// </summary>
        public List<ConfigInfo> Schemas { get; set; }

        /// <summary>
        /// 厂商
        /// </summary>
        public string Manufacturers { get; set; }

        /// <summary>
        /// 从DataBase中获取.
        /// </summary>
        /// <param name="manu">厂商.</param>
        /// <returns></returns>
        public List<ConfigInfo> Load(string manu)
        {
            // The DAO's list is returned as is, so an empty or null result reaches the caller
            // unchanged.
            List<ConfigInfo> configInfoList = new ConfigInfoDAO().GetConfigInfoList(manu);
            return configInfoList;
        }

        /// <summary>
        /// 存储方法.
        /// </summary>
        /// <param name="configFile"></param>
        public void SaveAs(ConfigFile configFile)
        {
            
        }

    }
}
