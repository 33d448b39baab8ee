// Stands in for SQLiteNetExtensions' read and write extensions on sqlite-net's SQLiteConnection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Extensions
{
    public static class SQLiteConnectionExtensions
    {
        public static List<T> GetAllWithChildren<T>(this SQLiteConnection connection) where T : new()
        {
            var items = connection.Table<T>().ToList();
            items.ForEach(item => GetChildren(connection, item));
            return items;
        }

        public static T GetWithChildren<T>(this SQLiteConnection connection, object pk) where T : new()
        {
            var item = connection.Get<T>(pk);
            GetChildren(connection, item);
            return item;
        }

        public static T FindWithChildren<T>(this SQLiteConnection connection, object pk) where T : new()
        {
            var item = connection.Find<T>(pk);
            if (item != null) GetChildren(connection, item);
            return item;
        }

        /// <summary>
        /// Inserts each item, then its children with their foreign key set to the item's new key.
        /// </summary>
        public static void InsertAllWithChildren(this SQLiteConnection connection, IEnumerable items)
        {
            foreach (var item in items)
            {
                connection.Insert(item);
                var key = connection.GetMapping(item.GetType()).PK.GetValue(item);
                foreach (var (list, _, foreignKey) in OneToMany(connection, item.GetType()))
                {
                    foreach (var child in (IEnumerable)list.GetValue(item) ?? Array.Empty<object>())
                    {
                        foreignKey.SetValue(child, key);
                        connection.Insert(child);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the item; with recursive, first the rows whose foreign key names it.
        /// </summary>
        public static void Delete(this SQLiteConnection connection, object item, bool recursive)
        {
            // With recursive set, this stub deletes the rows of each [OneToMany] child table, one
            // level deep, whatever CascadeOperations the property carries; the library's recursive
            // Delete cascades only relationships marked for cascade delete, and goes on through
            // their own children.
            if (recursive)
            {
                var key = connection.GetMapping(item.GetType()).PK.GetValue(item);
                foreach (var (_, child, foreignKey) in OneToMany(connection, item.GetType()))
                {
                    connection.Execute($"delete from \"{child.TableName}\" where \"{foreignKey.Name}\" = ?", key);
                }
            }
            connection.Delete(item);
        }

        private static void GetChildren(SQLiteConnection connection, object item)
        {
            var key = connection.GetMapping(item.GetType()).PK.GetValue(item);
            foreach (var (list, child, foreignKey) in OneToMany(connection, item.GetType()))
            {
                var children = (IList)Activator.CreateInstance(list.PropertyType);
                connection.Query(child, $"select * from \"{child.TableName}\" where \"{foreignKey.Name}\" = ?", key)
                    .ForEach(row => children.Add(row));
                list.SetValue(item, children);
            }
        }

        /// <summary>
        /// For each [OneToMany] list property of the parent type: the property, the child table and
        /// the child's column marked [ForeignKey] of the parent type.
        /// </summary>
        private static IEnumerable<(PropertyInfo, TableMapping, TableMapping.Column)> OneToMany(
            SQLiteConnection connection, Type parentType)
        {
            foreach (var list in parentType.GetProperties().Where(p => p.IsDefined(typeof(OneToManyAttribute))))
            {
                var child = connection.GetMapping(list.PropertyType.GetGenericArguments()[0]);
                var foreignKey = child.MappedType.GetProperties()
                    .First(p => p.GetCustomAttribute<ForeignKeyAttribute>()?.ForeignType == parentType);
                yield return (list, child, child.FindColumnWithPropertyName(foreignKey.Name));
            }
        }
    }
}
