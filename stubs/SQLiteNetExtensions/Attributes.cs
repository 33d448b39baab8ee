// Stands in for SQLiteNetExtensions' relation attributes: ForeignKey, OneToMany and CascadeOperation.
using System;
using SQLite;

namespace SQLiteNetExtensions.Attributes
{
    [Flags]
    public enum CascadeOperation
    {
        All = 1
    }

    /// <summary>
    /// Marks the property that holds the primary key of a row of the foreign type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ForeignKeyAttribute : Attribute
    {
        public ForeignKeyAttribute(Type foreignType)
        {
            ForeignType = foreignType;
        }

        public Type ForeignType { get; }
    }

    /// <summary>
    /// Marks a List&lt;TChild&gt; property filled with the rows of TChild whose foreign key names this
    /// row; sqlite-net keeps no column for it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class OneToManyAttribute : IgnoreAttribute
    {
        public CascadeOperation CascadeOperations { get; set; }
    }
}
