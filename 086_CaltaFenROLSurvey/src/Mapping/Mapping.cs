/*
 * ParamInfo carries a form's four start-up parameters and converts them to and from a JSON object
 * string with the keys TaskId, FormGroupId, FormId and StartOrNot. ToString writes all four keys,
 * and the JSON constructor reads the same keys back, so the two make a round trip. Mapping is a
 * plain data record with an all-fields constructor and an empty one for setting properties
 * afterwards.
 */
using System.Collections.Generic;
using System.Collections;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.Survey.Mapping
{
    /// <summary>
    /// 启动参数对象
    /// </summary>
    public class ParamInfo
    {
        #region
        /// <param name="taskId">form所在Task编码</param>
        /// <param name="formGroupId">form所有的组标签主键Uri</param>
        /// <param name="formId">form编码</param>
        /// <param name="startOrNot">是否为启动页</param>
        public ParamInfo(string taskId, string formGroupId, string formId, bool startOrNot)
        {
            this.TaskId = taskId;
            this.FormGroupId = formGroupId;
            this.FormId = formId;
            this.StartOrNot = startOrNot;
        }
        /// <summary>
        ///  构造
        /// </summary>
        /// <param name="jSon"></param>
        public ParamInfo(string jSon)
        {
            // This relies on the conversion between string and JsonObject in
            // CaltaFen.ROL.UI.Model.Types, and on JsonObject also converting to a dictionary.
            JsonObject json = (JsonObject)jSon;
            // Treating the JSON object as a dictionary lets each key be read with TryGetValue, so
            // a missing key just leaves its out value null.
            Dictionary<string, object> values = json;
            object taskId;
            values.TryGetValue("TaskId", out taskId);
            object formGroupId;
            values.TryGetValue("FormGroupId", out formGroupId);
            object formId;
            values.TryGetValue("FormId", out formId);
            object startOrNot;
            values.TryGetValue("StartOrNot", out startOrNot);
            // Properties whose keys are absent keep their defaults: null for the strings and false
            // for StartOrNot.
            if (taskId != null)
                this.TaskId = taskId.ToString();
            if (formGroupId != null)
                this.FormGroupId = formGroupId.ToString();
            if (formId != null)
                this.FormId = formId.ToString();
            // Going through ToString lets both a boolean value and its text parse, since
            // bool.Parse ignores case, as in "True" or "false"; any other text throws
            // FormatException.
            if (startOrNot != null)
                this.StartOrNot = bool.Parse(startOrNot.ToString());
        }
        /// <summary>
        /// form所在Task编码
        /// </summary>
        public string TaskId { get; set; }
        /// <summary>
        /// form所有的组标签主键Uri(Task.group.group)
        /// </summary>
        public string FormGroupId { get; set; }
        /// <summary>
        /// form编码
        /// </summary>
        public string FormId { get; set; }
        /// <summary>
        /// 是否为启动页
        /// </summary>
        public bool StartOrNot { get; set; }
        /// <summary>
        /// 转换为类型Json的参数
        /// </summary>	
        public override string ToString()
        {
            // StartOrNot goes in as a bool and the strings go in as they are, null included, so
            // whatever JsonObject writes for them is what the JSON constructor later reads.
            IDictionary<string, object> values = new Dictionary<string, object>
            {
                {"TaskId",this.TaskId },
                {"FormGroupId",this.FormGroupId },
                {"FormId",this.FormId },
                {"StartOrNot",this.StartOrNot },
            };
            return new JsonObject(values).ToString();
        }
        #endregion
    }


    public class Mapping
    {
        #region properity

        /// <summary>
        /// /Mapping 主键id
        /// </summary>
        public int MappingId { get; set; }

        /// <summary>
        /// Mapping对象的唯一资源标识
        /// </summary>
        public string MappingUri { get; set; }

        /// <summary>
        /// MappingUri标签
        /// </summary>
        public string MappingTag { get; set; }


        /// <summary>
        /// MappingUri对应类型
        /// </summary>
        public MappingType MappingType { get; set; }

        /// <summary>
        /// 启动页参数
        /// </summary>
        public MappingStart MappingStart { get; set; }
        #endregion

        #region Capsulation
        /// <summary>
        /// Assigns all five properties in parameter order; the parameterless constructor leaves
        /// them at their defaults.
        /// </summary>
        public Mapping(int mappingId, string mappingUri, string mappingTag, MappingType mappingType, MappingStart mappingStart)
        {
            this.MappingId = mappingId;
            this.MappingUri = mappingUri;
            this.MappingTag = mappingTag;
            this.MappingType = mappingType;
            this.MappingStart = mappingStart;
        }

        public Mapping()
        {
        }
        #endregion




    }
}
