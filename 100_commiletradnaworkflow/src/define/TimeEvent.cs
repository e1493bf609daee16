/*
 * Holds one time event setting for an activity instance: a name, a TimeEventStrategy, a cycle
 * count with its TimeEventCycleUnit, a maximum count and a script string. The properties are plain
 * setters with no checks, and TimeEvents finds these objects by Name.
 */
namespace com.miletra.dna.workflow.define {
    using System;


    /// <summary> 活动实例的时间事件设置</summary>
    [Serializable]
    public class TimeEvent : System.ICloneable
    {
        public virtual string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }

        }
        /// <summary>
        /// Stratege and CycleUnit stay null until set, since no constructor assigns them.
        /// </summary>
        public virtual TimeEventStrategy Stratege
        {
            get
            {
                return stratege;
            }

            set
            {
                stratege = value;
            }

        }
        public virtual int Cycle
        {
            get
            {
                return cycle;
            }

            set
            {
                cycle = value;
            }

        }
        public virtual TimeEventCycleUnit CycleUnit
        {
            get
            {
                return cycleUnit;
            }

            set
            {
                cycleUnit = value;
            }
        }
        /// <summary>
        /// No range check is made, so zero or negative values are stored as given.
        /// </summary>
        public virtual int MaxCount
        {
            get
            {
                return maxCount;
            }

            set
            {
                maxCount = value;
            }
        }
        public virtual string Script
        {
            get
            {
                return script;
            }

            set
            {
                script = value;
            }
        }

        private string name;

        private TimeEventStrategy stratege;

        private int cycle;

        private TimeEventCycleUnit cycleUnit;

        private int maxCount;

        private string script;

        /// <summary> 克隆对象</summary>
        public virtual System.Object Clone()
        {
            try
            {
                // A shallow copy: the clone shares the same TimeEventStrategy and
                // TimeEventCycleUnit objects, while the ints are copied and the strings are
                // immutable.
                TimeEvent retValue = (TimeEvent)MemberwiseClone();
                return retValue;
            }
            catch (System.Exception)
            {
                return null;
            }
        }
    }
}
