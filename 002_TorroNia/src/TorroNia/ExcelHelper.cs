/*
 * Reads spreadsheet rows into objects and writes objects back, matching header cells to public
 * instance fields by name. GetFieldLocal maps each field name to its column using the header row
 * at fieldRow. ReadRows turns each data row into a new T, converting each mapped cell through
 * SetRowData and pairing the object with the integer in column 0. GetAllRow and GetRow are built
 * on ReadRows, while SetRow rereads the whole sheet, overwrites the cells of rows whose id matches
 * and saves the file over itself.
 */
using System.IO;
using System.Collections.Generic;
using System;
using System.Reflection;
using System.Data;
using System.Linq;
using MiniExcelLibs;
using UnityEngine;

namespace TorroNia
{
    /*
     * 1. 获取到Excel的表头的列名 然后记录下来
     * 2. 在表这个列名建立一个索引
     */
    public class ExcelHelper
    {
        /// <summary>
        /// Row index of the field-name header; with the default, the second sheet row holds the
        /// names.
        /// </summary>
        public static int fieldRow = 1;
        /// <summary>
        /// Which ':'-separated part of a header cell is the field name; with the default 0, a cell
        /// "hp:int" yields "hp".
        /// </summary>
        public static int fieldCol = 0;

        /// <summary>
        /// By default the first three rows, including the fieldRow header, are skipped as data by
        /// both reading and writing.
        /// </summary>
        public static int[] ignoreRow = new[] { 0, 1, 2 };

        static Dictionary<string, int> GetFieldLocal(string className, DataTable dc)
        {
            var result = new Dictionary<string, int>();

            // Only public instance fields can be matched; properties and non-public fields are
            // ignored even when a column names them.
            var type = AssemblyTool.SearchType(className);
            var fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);

            var filedNameRow = dc.Rows[ExcelHelper.fieldRow];
            for (int i = 0; i < filedNameRow.ItemArray.Length; i++)
            {
                var d = filedNameRow.ItemArray[i] as string;
                // Blank header cells come back as DBNull, which the as-cast turns into null, so
                // those columns stay unmapped.
                if (d == null) continue;
                string name = null;
                if (d.Contains(":"))
                {
                    name = d.Split(':')[ExcelHelper.fieldCol];
                }
                else
                {
                    name = d;
                }

                foreach (var f in fields)
                {
                    if (name == f.Name)
                    {
                        // Two header cells that name the same field make result.Add throw
                        // ArgumentException.
                        result.Add(f.Name, i);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Each filled row with its id (the first column), skipping the ignoreRow rows and empty rows.
        /// </summary>
        internal static IEnumerable<KeyValuePair<int, T>> ReadRows<T>(string fileName, string className) where T : class, new()
        {
            // Runs lazily: the file is read only when the caller starts enumerating, and each
            // yield builds one object.
            var dc = MiniExcel.QueryAsDataTable(fileName, useHeaderRow: false);
            var fieldDic = GetFieldLocal(className, dc);
            var fields = AssemblyTool.SearchType(className).GetFields(BindingFlags.Instance | BindingFlags.Public);
            for (int row = 0; row < dc.Rows.Count; row++)
            {
                // A row counts as empty when every mapped column is blank, so if no column matched
                // a field, every row is skipped.
                if (ignoreRow.Contains(row) || CheckNullRow(fields, fieldDic, dc, row)) continue;
                T t = new T();
                foreach (var item in fields)
                {
                    if (!fieldDic.ContainsKey(item.Name)) continue;
                    object val = dc.Rows[row][fieldDic[item.Name]];
                    // A DBNull cell goes to the DBNull branch of SetRowData instead of the branch
                    // for the field's type name.
                    SetRowData(val is DBNull ? "DBNull" : item.FieldType.Name, t, item, val);
                }
                // Column 0 is the id, whatever field it maps to. Convert.ToInt32 throws on a
                // DBNull id in a non-empty row, so each data row needs a number there.
                yield return new KeyValuePair<int, T>(Convert.ToInt32(dc.Rows[row][0]), t);
            }
        }

        public static List<T> GetAllRow<T>(string fileName, string className) where T : class, new()
        {
            // Ids are dropped, and objects come back in sheet order.
            return ReadRows<T>(fileName, className).Select(p => p.Value).ToList();
        }

        public static bool CheckNullRow(FieldInfo[] fields, Dictionary<string, int> fieldDic, DataTable dc, int row)
        {
            int col = 0;
            foreach (var item in fields)
            {
                if (fieldDic.ContainsKey(item.Name))
                {
                    col = fieldDic[item.Name];
                    // DBNull.ToString() is empty, so blank cells count as empty here.
                    if (!string.IsNullOrEmpty(dc.Rows[row][col].ToString()))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public static T GetRow<T>(string fileName, string className, int id) where T : class, new()
        {
            // Stops reading at the first row with this id. When none matches, FirstOrDefault
            // yields a default pair whose Value is null, so the result is null.
            return ReadRows<T>(fileName, className).FirstOrDefault(p => p.Key == id).Value;
        }

        /// <summary>
        /// 给指定的Excel设置数据
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="id"></param>
        /// <param name="pair"></param>
        public static void SetRow(string fileName, int id, Dictionary<string, object> pair)
        {
            var fileInfo = new FileInfo(fileName);
            var dc = MiniExcel.QueryAsDataTable(fileInfo.FullName, useHeaderRow: false);
            var filedNameRow = dc.Rows[ExcelHelper.fieldRow];
            for (int row = 0; row < dc.Rows.Count; row++)
            {
                // Every non-header row with this id is updated, not just the first; rows with a
                // blank column 0 are passed over before any conversion.
                if (ignoreRow.Contains(row) || dc.Rows[row][0] is DBNull || Convert.ToInt32(dc.Rows[row][0]) != id) continue;
                for (int i = 0; i < filedNameRow.ItemArray.Length; i++)
                {
                    var d = filedNameRow.ItemArray[i] as string;
                    if (d == null) continue;
                    // Field names as GetFieldLocal reads them: part fieldCol of a "name:..." cell.
                    string name = d.Contains(":") ? d.Split(':')[ExcelHelper.fieldCol] : d;
                    if (pair.ContainsKey(name))
                    {
                        // Keys in pair that match no header cell are ignored.
                        dc.Rows[row][i] = pair[name];
                    }
                }
            }
            // The sheet is read with useHeaderRow false and saved with printHeader false, so every
            // row, header rows included, is written back in place.
            MiniExcel.SaveAs(fileInfo.FullName, dc, printHeader: false, overwriteFile: true);
        }

        public static void SetRow<T>(string fileName, T t, int id) where T : class, new()
        {
            var pair = new Dictionary<string, object>();
            foreach (var f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                var val = f.GetValue(t);
                // A bool is written the way SetRowData reads it back: 1 or 0.
                pair[f.Name] = val is bool b ? (b ? 1 : 0) : val;
            }
            SetRow(fileName, id, pair);
        }

        /// <summary>
        /// 将val转换为fieldTypeName的类型，再设置给FieldInfo
        /// </summary>
        /// <example>例如:将object val转换为string val2 再设置为FieldInfo里面的值</example>
        /// <param name="fieldTypeName">FieldType类型 例如:string,int,float等</param>
        /// <param name="t">t需要设置的对象</param>
        /// <param name="item">需要设置的成员变量</param>
        /// <param name="objVal">设置值</param>
        public static void SetRowData(string fieldTypeName, object t, FieldInfo item, object objVal)
        {
            // Dispatches on the type name string; "Single" is the name Type.Name gives for float.
            if (fieldTypeName == "Int32")
            {
                item.SetValue(t, Convert.ToInt32(objVal));
                return;
            }
            if (fieldTypeName == "Float")
            {
                item.SetValue(t, Convert.ToSingle(objVal));
                return;
            }
            if (fieldTypeName == "Single")
            {
                item.SetValue(t, Convert.ToSingle(objVal));
                return;
            }
            if (fieldTypeName == "Double")
            {
                item.SetValue(t, Convert.ToDouble(objVal));
                return;
            }
            if (fieldTypeName == "Boolean")
            {
                // Only the text "1" becomes true: a cell holding 1 gives true, while "TRUE" or 2
                // gives false.
                var bVal = objVal != null && objVal.ToString() == "1";
                item.SetValue(t, bVal);
                return;
            }
            if (fieldTypeName == "DBNull")
            {
                item.SetValue(t, null);
                return;
            }
            if (fieldTypeName == "String")
            {
                item.SetValue(t, objVal.ToString());
                return;
            }
            // Any other field type takes the cell value as it is, so FieldInfo.SetValue throws
            // ArgumentException when the value's type does not fit the field.
            if (objVal != null)
            {
                item.SetValue(t, objVal);
                return;
            }
            Debug.Log("没有设置: " + item.Name);
        }
    }
}
