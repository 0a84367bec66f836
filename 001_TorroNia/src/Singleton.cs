/*
 * Builds one shared instance of T lazily on the first read of I, through T's non-public
 * parameterless constructor found by reflection, and returns that same instance on every later
 * read; abstract types, interfaces and types without such a constructor throw instead.
 */
using System;
using System.Reflection;

namespace TorroNia
{
    /// <summary>
    /// Plain-class singleton: the one instance is made on first use through T's non-public
    /// parameterless constructor.
    /// </summary>
    public abstract class Singleton<T> where T : class
    {
        private static T instance;

        public static T I
        {
            get
            {
                if (instance == null)
                {
                    var t = typeof(T);

                    if (t.IsAbstract || t.IsInterface)
                    {
                        throw new Exception("Class type must could be instantiated. Don't use abstract or interface");
                    }
                    var constructor = t.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    if (constructor == null)
                    {
                        throw new Exception(t.Name + " needs a non-public parameterless constructor");
                    }
                    instance = constructor.Invoke(null) as T;
                }

                return instance;
            }
        }
    }
}
