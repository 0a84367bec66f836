/*
 * Copies field values from one object into a new instance of a given type by reflection, matching
 * fields by name. CloneClass creates the target with its parameterless constructor and hands both
 * objects to CloneWork. CloneWork walks the instance fields the source type reports. It assigns
 * value types, strings, nulls and arrays directly, and recurses into class-typed fields, creating
 * target sub-objects as it goes.
 */
using UnityEngine;
using System;
using System.Reflection;

namespace TorroNia
{
    /// <summary>
    /// 反射克隆工具
    /// </summary>
    public class RefCloneTool
    {
        /// <summary>
        /// 克隆一个类
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sourceObj"></param>
        /// <returns></returns>
        public static T CloneClass<T>(object sourceObj) where T : class, new ()
        {
            //拷贝源数据对象到新克隆对象中
            object CloneObj = Activator.CreateInstance(typeof(T));
            Type cloneType = CloneObj.GetType();

            // The source's runtime type, not T, decides which fields are read, so a derived source
            // object also copies its extra fields wherever T declares fields with the same names.
            CloneWork(sourceObj.GetType(), cloneType, sourceObj, CloneObj);

            return CloneObj as T;
        }

        public static void CloneWork(Type sourceType, Type targetType, object sourceObj, object targetObj)
        {
            FieldInfo[] fieldinfo = sourceType.GetFields(BindingFlags.Instance |
                                                         BindingFlags.Public |
                                                         BindingFlags.NonPublic);

            FieldInfo targetFieldInfo = null;

            object targetFieldInfoValue = null;

            for (int i = 0; i < fieldinfo.Length; i++)
            {
                //寻找目标对象里面有没有同源对象相同的字段
                targetFieldInfo = targetType.GetField(fieldinfo[i].Name, BindingFlags.Instance |
                                                                         BindingFlags.Public |
                                                                         BindingFlags.NonPublic);

                // A source field with no same-named field on the target is skipped, and the target
                // field keeps whatever value it was constructed with.
                if (targetFieldInfo == null)
                {
                    System.Console.WriteLine(fieldinfo[i].Name + " 没找到");
                    continue;
                }


                //这里存在复杂字段(类)的情况
                if (targetFieldInfo.FieldType.IsClass && !targetFieldInfo.FieldType.IsArray && targetFieldInfo.FieldType.Name != "String" && targetFieldInfo.FieldType.FullName != "System.String"
                    && fieldinfo[i].GetValue(sourceObj) != null)
                {
                    // An existing target sub-object is reused and filled in place. Only a null one
                    // is created, which needs a parameterless constructor on the field's declared
                    // type.
                    if (targetFieldInfo.GetValue(targetObj) == null)
                    {
                        targetFieldInfo.SetValue(targetObj, System.Activator.CreateInstance(targetFieldInfo.FieldType));
                    }
                    // The recursion reads fields of the source value's runtime type but looks them
                    // up on the target field's declared type, so only names present on both are
                    // copied.
                    CloneWork(fieldinfo[i].GetValue(sourceObj).GetType(),
                              targetFieldInfo.FieldType,
                              fieldinfo[i].GetValue(sourceObj),
                              targetFieldInfo.GetValue(targetObj));

                }
                else
                {
                    // Value-type, string and null fields are assigned as is; an array is assigned as a copy
                    // (Array.Clone), so a list's or dictionary's own inner arrays are copied the same way.
                    targetFieldInfoValue = fieldinfo[i].GetValue(sourceObj);//获取源对象里面对应的值
                    if (targetFieldInfoValue is Array array) targetFieldInfoValue = array.Clone();
                    targetFieldInfo.SetValue(targetObj, targetFieldInfoValue);//将源对象里面对应的值，设置到克隆体身上
                }
            }
        }



    }
}
