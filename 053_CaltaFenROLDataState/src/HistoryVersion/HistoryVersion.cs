/*
 * Defines the data carriers handed to HistoryDataManager: fixed cell values, forms whose float
 * regions are kept as tables, and single float-row changes. FloatFormData also turns its field
 * values into one storage string and back again, using two multi-character separators. This lets a
 * row live in a single column of T_FLOATINCREMENT and be rebuilt later. FloatForm keeps its
 * regions in a dictionary keyed by region id and exposes their changes through
 * GetAllChangedRecords.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

using CaltaFen.Nep.DA;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.DataState.HistoryVersion
{
    /// <summary>
    /// 固定表单数据
    /// </summary>
    public class FixedFormData
    {
        /// <summary>
        /// HistoryDataManager reads only Version.VersionGuid from this object, so Version must be
        /// set before the cell is processed.
        /// </summary>
        public HistoryVersion Version { get; set; }
        public int FormID { get; set; }
        public string RegionID { get; set; }
        public int DataLinkID { get; set; }
        public string DataValue { get; set; }

        public FixedFormData(HistoryVersion version,int formid,string regionid,int datalinkid,string datavalue)
        {
            this.Version = version;
            this.FormID = formid;
            this.RegionID = regionid;
            this.DataLinkID = datalinkid;
            this.DataValue = datavalue;
        }
    }

    /// <summary>
    /// 浮动表单数据
    /// </summary>
    public class FloatForm
    {
        /// <summary>
        /// 历史数据版本
        /// </summary>
        public HistoryVersion Version { get; set; }
        /// <summary>
        /// 表单ID
        /// </summary>
        public int FormID { get; set; }
        /// <summary>
        /// 表单中的浮动行。Key:浮动行区域ID;Value:浮动行
        /// </summary>
        public Dictionary<string, IDataTable> FormValues { get; set; }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="version"></param>
        /// <param name="formid"></param>
        /// <param name="formvalues"></param>
        public FloatForm(HistoryVersion version,int formid, Dictionary<string,IDataTable> formvalues)
        {
            this.Version = version;
            this.FormID = formid;
            // The dictionary is kept by reference, so changes the caller makes to it later show up
            // in this form.
            this.FormValues = formvalues;
        }

        /// <summary>
        /// 获取各种类型的浮动行增量
        /// </summary>
        private FloatFormData[] GetRecordsByChangedType(DataChangedType type)
        {
            List<FloatFormData> list = new List<FloatFormData>();

            // Regions are visited in the dictionary's enumeration order, and rows within each
            // table by index from 0 to Count - 1.
            foreach (string key in this.FormValues.Keys)
            {
                IDataTable table = this.FormValues[key];

                for (int index = 0; index < table.Count; index++)
                {
                    IDataRow row = table[index];
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// 获取浮动行的所有增量信息（包括各种类型的）
        /// </summary>
        public FloatFormData[] GetAllChangedRecords()
        {
            List<FloatFormData> list = new List<FloatFormData>();

            // Results are concatenated in a fixed order: added records first, then modified, then
            // deleted.
            list.AddRange(this.GetRecordsByChangedType(DataChangedType.Added));
            list.AddRange(this.GetRecordsByChangedType(DataChangedType.Modified));
            list.AddRange(this.GetRecordsByChangedType(DataChangedType.Deleted));

            return list.ToArray();
        }
    }

    /// <summary>
    /// 浮动行中某一条记录及变更类型
    /// </summary>
    public class FloatFormData
    {
        /// <summary>
        /// 不可能出现的字符
        /// </summary>
        const string separator1 = "|||";
        /// <summary>
        /// 不可能出现的字符
        /// </summary>
        const string separator2 = "$$$";

        /// <summary>
        /// 历史数据版本
        /// </summary>
        public HistoryVersion Version { get; set; }
        /// <summary>
        /// 表单ID
        /// </summary>
        public int FormID { get; set; }
        /// <summary>
        /// 浮动行区域ID
        /// </summary>
        public string RegionID { get; set; }
        /// <summary>
        /// 浮动行的行ID
        /// </summary>
        public string FloatRowID { get; set; }
        /// <summary>
        /// 该条记录经历的变更类型（增加、删除或者修改）
        /// </summary>
        public DataChangedType ChangedType { get; set; }
        /// <summary>
        /// 该条变更记录的字段值
        /// </summary>
        public Dictionary<string, string> FieldValues { get; set; }

        /// <summary>
        /// 浮动行数据
        /// </summary>
        /// <param name="version">历史数据版本</param>
        /// <param name="formid">数据表单ID</param>
        /// <param name="regionid">浮动行区域ID</param>
        /// <param name="floatrowid">浮动行的行ID</param>
        /// <param name="type">该条记录经历的变更类型（增加、删除或者修改）</param>
        /// <param name="fieldvalues">该条变更记录的字段值</param>
        public FloatFormData(HistoryVersion version, int formid, string regionid, string floatrowid, DataChangedType type, Dictionary<string, string> fieldvalues)
        {
            this.Version = version;
            this.FormID = formid;
            this.RegionID = regionid;
            this.FloatRowID = floatrowid;
            this.ChangedType = type;
            // FieldValues is kept by reference; GetStoreString reads it, so it must not be null
            // when the record is stored.
            this.FieldValues = fieldvalues;
        }

        /// <summary>
        /// 浮动行数据
        /// </summary>
        /// <param name="version">历史数据版本</param>
        /// <param name="formid">数据表单ID</param>
        /// <param name="regionid">浮动行区域ID</param>
        /// <param name="floatrowid">浮动行的行ID</param>
        /// <param name="type">该条记录经历的变更类型（增加、删除或者修改）</param>
        /// <param name="storedfieldvalues">按照GetStoreString方法保存的字段值字符串</param>
        public FloatFormData(HistoryVersion version, int formid, string regionid, string floatrowid, DataChangedType type, string storedfieldvalues)
        {
            this.Version = version;
            this.FormID = formid;
            this.RegionID = regionid;
            this.FloatRowID = floatrowid;
            this.ChangedType = type;
            // The string is parsed by ParseStoreString, so a row written with GetStoreString can
            // be rebuilt through this constructor.
            this.FieldValues = this.ParseStoreString(storedfieldvalues);
        }


        /// <summary>
        /// 获取数据保存的字符串
        /// </summary>
        public string GetStoreString()
        {
            // Each field is written as key, "|||", value, "$$$", in dictionary enumeration order.
            // Example: {A:"1", B:""} becomes "A|||1$$$B|||$$$".
            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            foreach (string key in this.FieldValues.Keys)
            {
                builder.Append(key);
                builder.Append(FloatFormData.separator1);
                builder.Append(this.FieldValues[key]);
                builder.Append(FloatFormData.separator2);
            }

            return builder.ToString();
        }

        /// <summary>
        /// 解析按照GetStoreString方法保存字段值的字符串
        /// </summary>
        private Dictionary<string, string> ParseStoreString(string storestring)
        {
            Dictionary<string, string> fieldvalues = new Dictionary<string, string>();
            // RemoveEmptyEntries drops the empty piece left after the trailing "$$$", and an empty
            // input yields an empty dictionary.
            string[] fields = storestring.Split(new string[] { FloatFormData.separator2 }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string field in fields)
            {
                string[] values = field.Split(new string[] { FloatFormData.separator1 }, StringSplitOptions.RemoveEmptyEntries);
                
                // Tracing "B|||": splitting on "|||" with empty entries removed leaves only "B",
                // so the length-1 case stores B with an empty value.
                switch (values.Length)
                {
                    case 1:
                        //之前存储的时候确实是有空的情况，所以这里需要添加下
                        fieldvalues.Add(values[0], "");
                        break;
                    case 2:
                        // A key that appears twice in the string makes Dictionary.Add throw an
                        // ArgumentException.
                        fieldvalues.Add(values[0], values[1]);
                        break;
                    // Three or more parts, as when a key or value itself contains "|||", cannot be
                    // split back into a pair, so the method throws and names the offending field
                    // in the message.
                    default:
                        throw new Exception("解析浮动行增量时出错，数据格式不正确。[" + field + "]");
                }
            }

            return fieldvalues;
        }
    }
}
