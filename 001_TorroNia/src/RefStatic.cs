using System.Reflection;
using System;

namespace TorroNia
{
    public static class RefStatic
    {

        #region ref field

        /// <summary>
        /// 获取成员信息，private 、inherit 字段只能获取 FieldInfo
        /// </summary>
        static FieldInfo RefField(this object t, string name, bool searchUp = false)
        {
            return SearchField(t, name, searchUp);
        }
        /// <summary>
        /// 获取成员值，private 、inherit 字段只能获取 FieldInfo
        /// </summary>
        public static object RefGetFieldVal(this object t, string name, bool searchUp = false)
        {
            // Throws NullReferenceException when the field is missing, since GetValue is called on
            // null.
            return SearchField(t, name, searchUp).GetValue(t);
        }
        /// <summary>
        /// 设置成员值，private 、inherit 字段只能获取 FieldInfo
        /// </summary>
        public static FieldInfo RefSetFieldVal(this object t, string name, object val, bool searchUp = false)
        {
            // Returns null and changes nothing when the field is not found.
            FieldInfo field = SearchField(t, name, searchUp);
            if (field != null)
            {
                field.SetValue(t, val);
            }
            return field;
        }
        #endregion


        #region ref statc field

        /// <summary>
        /// 获取静态成员信息，private 、inherit 字段只能获取 FieldInfo
        /// </summary>
        public static FieldInfo RefStaticField(this object t, string name, bool searchUp = false)
        {
            // Non-public static fields of the runtime type, or with searchUp of its base types too.
            return SearchField(t, name, searchUp, BindingFlags.NonPublic | BindingFlags.Static);
        }
        /// <summary>
        /// 设置成员值，private 、inherit 字段只能获取 FieldInfo
        /// </summary>
        public static FieldInfo RefSetStaticFieldVal(this object t, string name, object val, bool searchUp = false)
        {
            // A non-public static field of the runtime type, or with searchUp of its base types too.
            FieldInfo field = SearchField(t, name, searchUp, BindingFlags.NonPublic | BindingFlags.Static);
            if (field != null)
            {
                field.SetValue(t, val);
            }
            return field;
        }
        #endregion

        #region ref Property

        /// <summary>
        /// 设置属性值
        /// </summary>
        public static PropertyInfo RefSetPropertyVal(this object t, string name, object val)
        {
            // Only public properties are found; a property missing a setter throws on SetValue.
            PropertyInfo field = t.GetType().GetProperty(name);
            if (field != null)
            {
                field.SetValue(t, val, null);
            }
            return field;
        }

        #endregion


        #region method

        public static object RefExecuteMethod(this object t, string name, object[] parameters = null)
        {
            // Throws AmbiguousMatchException if the name has overloads; returns null when not
            // found.
            MethodInfo methodInfo = t.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (methodInfo != null)
            {
                // parameters must match the method's parameter count and types, or Invoke throws.
                return methodInfo.Invoke(t, parameters);
            }
            return null;
        }
        #endregion
        /// <summary>
        /// 查找字段信息
        /// </summary>
        /// <param name="t"></param>
        /// <param name="name"></param>
        /// <param name="parentSearch"></param>
        /// <returns></returns>
        private static FieldInfo SearchField(object t, string name, bool parentSearch, BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
        {
            FieldInfo field = null;
            //查询基类
            if (parentSearch)
            {
                // Walks up the base types, since GetField never returns private fields of base
                // classes.
                for (Type type = t.GetType(); field == null && type != null; type = type.BaseType)
                {
                    field = type.GetField(name, flags);
                }
            }
            //不查找基类
            else
            {
                field = t.GetType().GetField(name, flags);
            }

            //返回信息
            return field;
        }

    }
}
