/*
 * Holds three string properties for one ETL call parameter: a selection flag and two parameter
 * values, each null until set.
 */
namespace CaltaFen.ROL.Portal.Modules.PastDataQuery.Etl.CS {
    /// <summary>
    /// 调用ETL的参数
    /// </summary>
    public class ParamModel { 
        public ParamModel() {
        }
        /// <summary>
        /// 是否选中
        /// </summary>
        public string IsSelected {
            get;
            set;
        }
        public string EtlParam {
            get;
            set;
        }
        public string RoParam {
            get;
            set;
        }
    }
}
