/*
 * Attribute that describes one task implementation instance type: a Key, a description, a period
 * flag, a private flag held as a string, and the Type of its options. Values are fixed at
 * construction through one of four overloads, each shorter one filling the remaining properties
 * with defaults. TaskImpInstanceTypeManager stores these attributes by Key.
 */
using CaltaFen.Framework.Asm;
using System;

namespace CaltaFen.ROL.TaskSetting
{
    public class TaskImpInstanceTypeRegister : ExtensionAttribute
    {
        /// <summary>
        /// InstanceID
        /// </summary>
        public String Key { get; private set; }

        /// <summary>
        /// InstanceDescripton
        /// </summary>
        public String Description { get; private set; }

        /// <summary>
        /// IsSetPeriod
        /// </summary>
        public Boolean IsSetPeriod { get; private set; }

        /// <summary>
        /// IsPrivate
        /// </summary>
        public String IsPrivate { get; private set; }       


        /// <summary>
        /// OptionType
        /// </summary>
        public Type OptionType { get; private set; }

        /// <summary>
        /// Sets only OptionType, so Key, Description and IsPrivate stay null and IsSetPeriod stays
        /// false. A null Key cannot be stored in the manager's dictionary.
        /// </summary>
        public TaskImpInstanceTypeRegister(Type optionType)
        {
            OptionType = optionType;
        }

        public TaskImpInstanceTypeRegister(String key, String description, Type optionType)
        {
            Key = key;
            Description = description;
            IsSetPeriod = false;
            IsPrivate = null;
            OptionType = optionType;
        }

        /// <summary>
        /// Same as the three-argument overload, but the caller chooses IsSetPeriod.
        /// </summary>
        public TaskImpInstanceTypeRegister(String key, String description, Boolean isSetPeriod, Type optionType)
        {
            Key = key;
            Description = description;
            IsSetPeriod = isSetPeriod;
            IsPrivate = null;
            OptionType = optionType;
        }

        /// <summary>
        /// The only overload that sets IsPrivate, and it takes text rather than a Boolean.
        /// </summary>
        public TaskImpInstanceTypeRegister(String key, String description, Boolean isSetPeriod, String isPrivate, Type optionType)
        {
            Key = key;
            Description = description;
            IsSetPeriod = isSetPeriod;
            IsPrivate = isPrivate;
            OptionType = optionType;
        }       
    }
}
