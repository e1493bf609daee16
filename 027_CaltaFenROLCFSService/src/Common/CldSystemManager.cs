/*
 * Reads consolidation systems from the system info table and turns each row into a CldSystem,
 * whose options column holds XML. All queries share the select-all prefix and the Read mapper.
 * Lists come back ordered by the order column, then by id. GetCldSystemByTaskAndPeriod builds on
 * the per-task query and keeps the first system whose period range covers the given period.
 * SerializeOptions writes the XML that Read later parses back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 合并体系（ICldSystem 的服务端，客户端所调的成员）：表 CFS_CldSysInfo，体系的选项
    /// （Options）以 XML 存于 Ccsi_Options。
    /// </summary>
    public class CldSystemManager
    {
        /// <summary>
        /// One serializer for Options serves both reading and writing, so the stored XML and the
        /// parsed XML always share one shape.
        /// </summary>
        private static readonly XmlSerializer OptionsSerializer = new XmlSerializer(typeof(Options));

        /// <summary>
        /// Ends with a space so that a where or order by clause can be appended directly.
        /// </summary>
        private const string Select = "select * from " + CfsTableFieldConst.CldSysInfoTableName + " ";

        private static CldSystem Read(IDataRecord r)
        {
            // An empty or null options column yields a default Options instead of an attempt to
            // parse empty text.
            string options = DaoQuery.Str(r, CfsTableFieldConst.CSIF_CCSI_OPTIONS);
            return new CldSystem
            {
                CldSysId = DaoQuery.Int(r, CfsTableFieldConst.CSIF_CCSI_ID),
                CldSysName = DaoQuery.Str(r, CfsTableFieldConst.CSIF_CCSI_TITLE),
                CldSysDesc = DaoQuery.Str(r, CfsTableFieldConst.CSIF_CCSI_DESC),
                Order = DaoQuery.Str(r, CfsTableFieldConst.CSIF_CCSI_ORDER),
                TdId = DaoQuery.Int(r, CfsTableFieldConst.CSIF_TD_ID),
                TaskId = DaoQuery.Int(r, CfsTableFieldConst.CSIF_TSK_ID),
                FromPeriod = DaoQuery.Str(r, CfsTableFieldConst.CSIF_CCSI_FROMPERIOD),
                ToPeriod = DaoQuery.Str(r, CfsTableFieldConst.CSIF_CCSI_ENDPERIOD),
                Option = string.IsNullOrEmpty(options) ? new Options() : (Options)OptionsSerializer.Deserialize(new StringReader(options))
            };
        }

        /// <summary>
        /// 体系选项的存储形式
        /// </summary>
        public static string SerializeOptions(Options options)
        {
            StringWriter writer = new StringWriter();
            // Null options are stored as the XML of a default Options, so Read always gets an
            // object back and never null.
            OptionsSerializer.Serialize(writer, options ?? new Options());
            return writer.ToString();
        }

        /// <summary>
        /// 体系，没有时为 null
        /// </summary>
        public CldSystem GetCldSystemById(int id)
        {
            // The id is bound as the parameter :id rather than written into the text.
            return DaoQuery.QueryOne(Select + "where " + CfsTableFieldConst.CSIF_CCSI_ID + " = :id", Read, DaoQuery.Param("id", id));
        }

        public List<CldSystem> GetCldSystemList()
        {
            // Ordering by order and then id gives systems with equal order values a stable
            // sequence.
            return DaoQuery.Query(Select + "order by " + CfsTableFieldConst.CSIF_CCSI_ORDER + ", " + CfsTableFieldConst.CSIF_CCSI_ID, Read);
        }

        public IList<CldSystem> GetCldSystemByTaskId(int taskId)
        {
            return DaoQuery.Query(Select + "where " + CfsTableFieldConst.CSIF_TSK_ID + " = :tid order by " + CfsTableFieldConst.CSIF_CCSI_ORDER + ", " + CfsTableFieldConst.CSIF_CCSI_ID,
                Read, DaoQuery.Param("tid", taskId));
        }

        /// <summary>
        /// 任务的体系中期间范围含该时期的第一个（CldSystem.IsInPeriodRange），没有时为 null
        /// </summary>
        public CldSystem GetCldSystemByTaskAndPeriod(int taskid, string period)
        {
            // Because the task list is sorted by order then id, when several systems cover the
            // period, the one with the lowest order wins, and then the lowest id.
            return GetCldSystemByTaskId(taskid).FirstOrDefault(s => s.IsInPeriodRange(period));
        }
    }
}
