/*
 * Copies data between DataTable rows and objects in both directions, matching each public
 * property's name to a column name and unwrapping Nullable property types to their underlying
 * type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace FaceServerManager
{
    /// <summary>
    /// DataTable 与实体列表互相转换（按属性名对应列名）
    /// </summary>
    public class ChangeTable
    {
        /// <summary>
        /// DataTable 转为实体列表
        /// </summary>
        public static List<T> ToDataList<T>(DataTable dt) where T : new()
        {
            List<T> list = new List<T>();
            PropertyInfo[] props = typeof(T).GetProperties();
            foreach (DataRow dr in dt.Rows)
            {
                T item = new T();
                foreach (PropertyInfo prop in props)
                {
                    // A property is left at its default when it can't be written, has no
                    // same-named column, or its cell holds DBNull.
                    if (!prop.CanWrite || !dt.Columns.Contains(prop.Name) || dr[prop.Name] == DBNull.Value)
                    {
                        continue;
                    }
                    Type type = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
                    // Convert.ChangeType turns the cell into the property type: for an int?
                    // property, a long cell holding 5 becomes the int 5. A value that can't be
                    // converted throws.
                    prop.SetValue(item, Convert.ChangeType(dr[prop.Name], type), null);
                }
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// 实体列表（可为匿名类型）转为 DataTable
        /// </summary>
        public static DataTable ToDataTable<T>(List<T> list)
        {
            DataTable dt = new DataTable();
            PropertyInfo[] props = typeof(T).GetProperties();
            foreach (PropertyInfo prop in props)
            {
                // Columns use the underlying type because a DataColumn can't be typed as Nullable.
                dt.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            }
            foreach (T item in list)
            {
                DataRow row = dt.NewRow();
                foreach (PropertyInfo prop in props)
                {
                    // Null property values are stored as DBNull.
                    row[prop.Name] = prop.GetValue(item, null) ?? DBNull.Value;
                }
                dt.Rows.Add(row);
            }
            return dt;
        }
    }
}
