/*
 * Reflection helpers for filling and comparing objects: attribute checks on types and fields,
 * collecting public fields up an inheritance chain, writing a raw value into a field after
 * converting it by the field type's name, and comparing two objects field by field.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace TorroNia
{
    public class RefTools
    {
        public static bool IsHasAttribute<T>(Type type) where T : class
        { 
            // Only attributes declared directly on the type count, since inherit is false.
            foreach (object attr in type.GetCustomAttributes(typeof(T), false))
            {
                T tattr = attr as T;
                if (tattr != null)
                    return true;
            }
            return false;
        }
        public static bool IsSubClass<T>(Type type)
        {
            // Also true when type is T itself or implements T as an interface.
            return typeof(T).IsAssignableFrom(type);
        }

        public static bool IsContainAttribute<T>(FieldInfo type)
        {
            foreach (object attr in type.GetCustomAttributes(false))
            {
                if (attr is T)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Walks base types from t upward and stops before adding the type named like T. For C : B
        /// : A with T = A, the result holds the fields of C and B. If t's direct base is T, T's
        /// fields are included and the walk goes on to object, because the check follows the add.
        /// </summary>
        public static List<FieldInfo> GetFieldParentAry<T>(Type t) where T : class
        {
            List<FieldInfo> ary = new List<FieldInfo>();
            BindingFlags binding = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
            FieldInfo[] fieldarys = t.GetFields(binding);
            ary.AddRange(fieldarys);

            Type baseType = t.BaseType;
            while (baseType != null)
            {
                fieldarys = baseType.GetFields(binding);
                ary.AddRange(fieldarys);
                baseType = baseType.BaseType;
                if (baseType != null && baseType.FullName == typeof(T).FullName)
                {
                    break;
                }
            }
            return ary;
        }

        public static void SetFieldValue(FieldInfo item, object t, object objVal)
        {
            string stype = item.FieldType.Name;
            // For a generic field type the first type argument decides, so an int? field takes the
            // Int32 branch and "5" becomes 5 through Convert.ToInt32.
            if (item.FieldType.GenericTypeArguments.Length > 0)
            {
                stype = item.FieldType.GenericTypeArguments[0].Name;
            }
            // A database null takes the DBNull branch whatever the field's type, as ExcelHelper does.
            if (objVal is DBNull) stype = "DBNull";
            if (stype == "Int32")
            {
                item.SetValue(t, Convert.ToInt32(objVal));
            }
            else if (stype == "Float")
            {
                item.SetValue(t, Convert.ToSingle(objVal));
            }
            else if (stype == "Single")
            {
                item.SetValue(t, Convert.ToSingle(objVal));
            }
            else if (stype == "Double")
            {
                item.SetValue(t, Convert.ToDouble(objVal));
            }
            else if (stype == "Boolean")
            {
                item.SetValue(t, Convert.ToBoolean(objVal));
            }
            else if (stype == "DBNull")
            {
                item.SetValue(t, null);
            }
            else if (stype == "String")
            {
                item.SetValue(t, objVal.ToString());
            }
            else if (stype == "Nullable`1")
            {
                item.SetValue(t, objVal.ToString());
            }
            else
            {
                throw new ArgumentException("不存在的常用类型" + item.FieldType.Name);
            }

        }

        /// <summary>
        /// Only public instance fields are compared, using object.Equals on their boxed values;
        /// properties are ignored, and the loop stops at the first difference.
        /// </summary>
        public static bool IsEquality<T>(T a, T b)where T:new()
        {
            FieldInfo[] fields = typeof(T).GetFields(BindingFlags.Instance|BindingFlags.Public);
            bool isEq = true;
            foreach (var field in fields)
            {
                if (!Equals(field.GetValue(a), field.GetValue(b)))
                {
                    isEq = false;
                    break;
                }
            } 
            return isEq;
        }

        
    }
}
