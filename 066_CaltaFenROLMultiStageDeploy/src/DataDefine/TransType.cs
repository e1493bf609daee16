/*
 * Maps stored integer codes to the SynchMode, SynchType and SynchSource enums with switch
 * statements. Each method returns a fallback value for codes it does not list instead of throwing.
 */
namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    /// <summary>
    /// 各种类型转换类
    /// </summary>
    public class TransType
    {
        /// <summary>
        /// 根据类型获取同步模式实体
        /// </summary>
        /// <param name="type">类型字符：1代表Pull,2代表Push</param>
        /// <returns>同步模式实体</returns>
        public static SynchMode GetSynMode(int type)
        {
            // The default is Push, so 2 and any unlisted code such as 0 or 3 give Push; only 1
            // gives Pull.
            SynchMode result = SynchMode.Push;
            switch (type)
            {
                //pull类型的同步
                case 1:
                    result = SynchMode.Pull;
                    break;
                case 2:
                    result = SynchMode.Push;
                    break;
            }
            return result;
        }

        /// <summary>
        /// 根据类型转换为同步类型实体
        /// </summary>
        /// <param name="type">类别标识</param>
        /// <returns>同步类型实体</returns>
        public static SynchType GetSynType(int type)
        {
            // Codes outside 1 to 10, for example 0 or 11, give UnKnow. SynchRecord.Check refuses
            // to save a record with that type.
            SynchType result = SynchType.UnKnow;
            switch (type)
            {
                case 1:
                    result = SynchType.Server;
                    break;
                case 2:
                    result = SynchType.Parameter;
                    break;
                case 3:
                    result = SynchType.Entity;
                    break;
                case 4:
                    result = SynchType.Data;
                    break;
                case 5:
                    result = SynchType.Actor;
                    break;
                case 6:
                    result = SynchType.Portal;
                    break;
                case 7:
                    result = SynchType.Program;
                    break;
                case 8:
                    result = SynchType.Enum;
                    break;
                case 9:
                    result = SynchType.Formula;
                    break;
                case 10:
                    result = SynchType.PrintTemplate;
                    break;
            }
            return result;
        }

        /// <summary>
        /// 根据类型获取同步方式实体
        /// </summary>
        /// <param name="type">类别标识</param>
        /// <returns>同步方式实体</returns>
        public static SynchSource GetSynSource(int type)
        {
            // The default is Normal, so 1 and any unlisted code, for example 9, give Normal.
            SynchSource result = SynchSource.Normal;
            switch (type)
            {
                case 1:
                    result = SynchSource.Normal;
                    break;
                case 2:
                    result = SynchSource.Auto;
                    break;
                case 3:
                    result = SynchSource.Bussness;
                    break;
                case 4:
                    result = SynchSource.BatchUpload;
                    break;
                case 5:
                    result = SynchSource.EnumSyn;
                    break;
            }
            return result;
        }
    }
}
