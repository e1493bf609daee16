/*
 * Defines four single-bit parameter type flags that are OR-ed into one int and tested one flag at
 * a time.
 */
using System;

namespace CaltaFen.ROL.Workflow.Participant
{
    /// <summary>
    /// 参与者策略参数类型
    /// </summary>
    public class ParticipantStrategyParameterType
    {
        public const int USER_FOR_ENTITY = 1;//0x00000001 单位对应的用户 

        public const int USERS = 2;//0x00000002 用户

        public const int ROLES = 4;//0x00000004 职责

        public const int ENTITYS = 8;//0x00000008 单位

        /// <summary>
        /// The second argument must be exactly one defined flag, otherwise it throws. For example,
        /// IncludeParameterType(12, ROLES) gives 4 &amp; 12 = 4, so true.
        /// </summary>
        public static bool IncludeParameterType(int parameterTypes, int parameterType)
        {
            if (!TypeHasDefined(parameterType))
            {
                throw new Exception(string.Format("参数类别代码 {0} 无法识别", parameterType));
            }
            return (parameterType & parameterTypes) != 0;
        }

        /// <summary>
        /// Unknown values are skipped silently, so (2, 4, 16) gives 6, and null or no arguments
        /// give 0.
        /// </summary>
        public static int GetParameterTypes(params int[] parameterTypes)
        {
            int intTypes = 0;
            if (parameterTypes != null)
            {
                foreach (int parameterType in parameterTypes)
                {
                    if (TypeHasDefined(parameterType))
                    {
                        intTypes |= parameterType;
                    }
                }
            }
            return intTypes;
        }

        private static bool TypeHasDefined(int parameterType)
        {
            return (parameterType == USER_FOR_ENTITY || parameterType == USERS || parameterType == ROLES || parameterType == ENTITYS);
        }
    }
}
