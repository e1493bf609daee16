/*
 * Serializable description of one data field: its code, title and description; its field, value
 * and gather types from CaltaFen.ROL.Definitions; its size; whether it allows null; whether it is
 * a money measure; and how many fraction digits it keeps.
 */
using System;

using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    [System.Serializable]
    public class FieldDefineInfo
    {
        public string Code
        {
            get;
            set;
        }        
        public string Title
        {
            get;
            set;
        }
        public string Description
        {
            get;
            set;
        }
        public FieldType FieldType
        {
            get;
            set;
        }
        public int Size
        {
            get;
            set;
        }
        public FieldValueType FieldValueType
        {
            get;
            set;
        }
        public FieldGatherType FieldGatherType
        {
            get;
            set;
        }
        public bool NullAble
        {
            get;
            set;
        }
        public bool IsMoneymeasure
        {
            get;
            set;
        }
        /// <summary>
        /// FractionDigits is a byte, so it can only hold values from 0 to 255.
        /// </summary>
        public byte FractionDigits
        {
            get;
            set;
        }

    }
}
