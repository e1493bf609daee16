/*
 * Holds mapping settings that pair source tables and fields with third-party ones, each pair
 * stored as a MappingInfo row, along with a manufacturer name and a direction flag. Load returns a
 * new empty list whatever its arguments are, SaveAs does nothing, and FormatMapping returns a new
 * empty Project while only reading its input.
 */
using System.Collections.Generic;
using CaltaFen.ROL.DataTransfer.DataImportExport.Until;
namespace CaltaFen.ROL.DataTransfer.DataImportExport.Until
{
    /// <summary>
    /// 映射文件
    /// </summary>
    public class MappingFile
    {
        /// <summary>
        /// 所有厂商模板
        /// </summary>
        public List<MappingInfo> Schemas
        {
            get;
            set;
        }
        /// <summary>
        /// 厂商
        /// </summary>
        public string Manufacturers
        {
            get;
            set;
        }
        /// <summary>
        /// 导出方向（0：源表->目标表，1：目标表->源表）
        /// </summary>
        public uint Director
        {
            // Per its own comment, 0 means source to target and 1 means target to source.
            get;
            set;
        }
        /// <summary>
        /// 导入映射文件
        /// </summary>
        /// <param name="manufacturer">厂商</param>
        /// <param name="director">导出方向</param>
        public List<MappingInfo> Load(string manufacturer, string director)
        {
            // Neither argument is read; each call returns a new, empty list.
            List<MappingInfo> result = new List<MappingInfo>();

            return result;
        }
        /// <summary>
        /// 导出映射文件
        /// </summary>
        /// <param name="mapping">映射关系</param>
        public void SaveAs(MappingFile mapping)
        {

        }

        public Project FormatMapping(Project project)
        {
            // The returned Project is always a new, empty instance; the input's unitcat and report
            // count are read but not copied into it.
            Project result = new Project();
            if (project != null)
            {
                unitcat unitcat = project.unitcat;
                if (project.report != null)
                {
                    int count = project.report.Count;
                }

            }
            return result;
        }
    }
    /// <summary>
    /// One row of the mapping: a source table and field paired with a third-party table and field
    /// under a schema name.
    /// </summary>
    public class MappingInfo
    {
        /// <summary>
        /// 源表
        /// </summary>
        public string RoTable
        {
            get;
            set;
        }
        /// <summary>
        /// 源字段
        /// </summary>
        public string RoField
        {
            get;
            set;
        }
        /// <summary>
        /// 第三方表
        /// </summary>
        public string ThirdTable
        {
            get;
            set;
        }
        /// <summary>
        /// 第三方字段
        /// </summary>
        public string ThirdField
        {
            get;
            set;
        }
        /// <summary>
        /// 模式
        /// </summary>
        public string Schema
        {
            get;
            set;
        }
    }
}
