/*
 * Holds one named attribute with an integer type code and an untyped value; equality and hashing
 * use only the name, so two attributes with the same name match whatever their type codes or
 * values.
 */
using System;

namespace CaltaFen.ROL.BLL.BaseDataAccess
{
    public struct DataAttribute
    {
        public string AttributeName
        {
            get;
            private set;
        }
        public int ValueType
        {
            get;
            private set;
        }
        public object AttributeValue
        {
            get;
            private set;
        }

        public DataAttribute(string attributeName, int valueType, object attributeValue)
            : this()
        {
            // An empty name is rejected the same way as a null one, both with
            // ArgumentNullException.
            if (string.IsNullOrEmpty(attributeName))
            {
                throw new ArgumentNullException("attributeName");
            }

            this.AttributeName = attributeName;
            this.ValueType = valueType;
            this.AttributeValue = attributeValue;
        }

        public bool Equals(DataAttribute other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            // Only a boxed DataAttribute can compare equal; any other type gives false.
            if (obj.GetType() != typeof(DataAttribute)) return false;
            return Equals((DataAttribute)obj);
        }

        public override int GetHashCode()
        {
            return this.AttributeName.GetHashCode();
        }

        public static bool operator ==(DataAttribute one, DataAttribute another)
        {
            // Names compare by ordinal, case-sensitive string equality, so "a" and "A" differ.
            return one.AttributeName == another.AttributeName;
        }

        public static bool operator !=(DataAttribute one, DataAttribute another)
        {
            return !(one == another);
        }
    }
}
