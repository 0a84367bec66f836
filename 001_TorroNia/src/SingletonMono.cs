using UnityEngine;
using UnityEngine.UI;
using System.Reflection;
using System;

namespace TorroNia {
    public abstract class SingletonMono<T> : BaseMono where T : class
    {

        private static T instance;

        public static T I
        {
            get
            {
                if (instance == null)
                {
                    var t = typeof(T);

                    // This check runs only while instance is null; an abstract or interface T
                    // throws here.
                    if (t.IsAbstract || t.IsInterface)
                    {
                        throw new Exception("Class type must could be instantiated. Don't use abstract or interface");
                    }
                }

                return instance;
            }

            set { instance = value; }
        }

        protected void Awake()
        {
            if (instance != null)
                PLDebug.LogError(typeof(T).Name + " 出现多个单例");
            instance = this as T;
        }



        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Clears the field even when the destroyed object was not the current instance.
            instance = null;
        }
    }

}
