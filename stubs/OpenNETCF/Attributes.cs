// Stand-in for the OpenNETCF.ORM attributes and enums, with the members DrateVex's entities use.
using System;

namespace OpenNETCF.ORM
{
    public enum KeyScheme { None, Identity }

    public enum FieldSearchOrder { NotSearchable, Ascending, First }

    public enum ReferenceType { OneToMany, Parent, MasterDetail, Children }

    public enum ConnectionBehavior { Default, Persistent }

    [AttributeUsage(AttributeTargets.Class)]
    public class EntityAttribute : Attribute
    {
        public EntityAttribute()
        {
        }

        public EntityAttribute(KeyScheme keyScheme)
        {
            KeyScheme = keyScheme;
        }

        public KeyScheme KeyScheme { get; set; }
    }

    /// <summary>Marks a stored property. Only IsPrimaryKey shapes the table; the rest are kept as declared.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class FieldAttribute : Attribute
    {
        public int Length { get; set; }
        public bool AllowsNulls { get; set; }
        public bool IsPrimaryKey { get; set; }
        public bool RequireUniqueValue { get; set; }
        public FieldSearchOrder SearchOrder { get; set; }
    }

    /// <summary>An array property filled with the rows of ReferenceEntityType whose ReferenceField equals the owner's field of that name.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ReferenceAttribute : Attribute
    {
        public ReferenceAttribute(Type referenceEntityType, string referenceField)
        {
            ReferenceEntityType = referenceEntityType;
            ReferenceField = referenceField;
        }

        public ReferenceAttribute(Type referenceEntityType, string referenceField, ReferenceType referenceType)
            : this(referenceEntityType, referenceField)
        {
            ReferenceType = referenceType;
        }

        public Type ReferenceEntityType { get; }
        public string ReferenceField { get; }
        public ReferenceType ReferenceType { get; set; }
    }

    public class FilterCondition
    {
        public enum FilterOperator { Equals }

        public FilterCondition(string fieldName, object value)
            : this(fieldName, value, FilterOperator.Equals)
        {
        }

        /// <summary>Equals is the only operator, so op is not kept.</summary>
        public FilterCondition(string fieldName, object value, FilterOperator op)
        {
            FieldName = fieldName;
            Value = value;
        }

        public string FieldName { get; }
        public object Value { get; }
    }
}
