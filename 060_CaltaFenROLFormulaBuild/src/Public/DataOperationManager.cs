/*
 * Picks between run-time and design-time data operations, and works out which one applies from an
 * IsRunTime entry in the model domain's user-state dictionary.
 */
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.Nep;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.FormulaBuild.Public
{
    public static class DataOperationManager
    {
        const string IsRunTime = "IsRunTime";


        /// <summary>
        /// 获取数据接口方法
        /// </summary>
        /// <param name="isRunTime">是否运行时</param>
        /// <param name="context">IContext</param>
        /// <returns>运行时,设计时数据操作接口</returns>
        public static IDataOperation GetDataOperation(bool isRunTime, IContext context)
        {
            if (isRunTime)
            {
                return new DataRunOperation(context);
            }
            return new DataDesignOperation(context);
        }


        /// <summary>
        /// 检查是否是运行时还是设计时
        /// </summary>
        /// <param name="modelDomain">modelDomain</param>
        /// <returns>运行时or设计时</returns>
        public static bool CheckIsRunTimeOrNot(ModelDomain modelDomain)
        {
            // Defaults to run time. An absent IsRunTime entry gives true, and so does text that
            // bool.TryParse rejects (TryParse sets the out value to false, which the reset below
            // overrides); "False" gives false.
            bool isRunTime = true;

            if (((Dictionary<string, object>)modelDomain.UserState).ContainsKey(IsRunTime) && !bool.TryParse(((Dictionary<string, object>)modelDomain.UserState)[IsRunTime].ToString(), out isRunTime))
            {
                isRunTime = true;
            }

            return isRunTime;
        }
    }
}
