/*
 * Keeps reusable objects in stacks and, for components, parks them inactive under a root
 * GameObject kept across scene loads. Pool<T> is the plain last-in first-out store.
 * GameObjectPool<T> adds the root, cloning of a template when empty, and the IPoolObjectBase init
 * and uninit calls. PoolMa maps each name to one pool, created on the first PrepareObj or
 * RecycleObj for that name. SpawnObj gives null for a name with no pool, and a pool created by
 * RecycleObj has no template to clone.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
    public class Pool<T> : IPool where T : class
    {
        protected Stack<T> data = new Stack<T>();
        public virtual T Spawn()
        {
            // An empty pool gives null; the object recycled last comes out first.
            T t = default(T);
            if (this.data.Count > 0)
            {
                t = this.data.Pop();
            }
            return t;
        }
        public virtual void Recycle(T t)
        {
            // Null and objects already pooled are ignored. The Contains check scans the whole
            // stack.
            if (t != null && !data.Contains(t))
            {
                this.data.Push(t);
            }
        }

        public virtual void Clear()
        {
            this.data.Clear();
        }
        public virtual int HasCount()
        {
            return data.Count;
        }
    }
    /// <summary>
    /// Pooled game objects wait inactive under one root that is kept across scene loads. Spawn
    /// clones duplicate when the pool is empty, or gives null when no duplicate is set.
    /// </summary>
    public class GameObjectPool<T> : Pool<T> where T : Component
    {
        public GameObject root = null;
        public T duplicate = null;

        public void SetRoot(string name)
        {
            root.name = name;
        }

        public GameObjectPool()
        {
            this.root = new GameObject();
            root.name = typeof(T).ToString();
            GameObject.DontDestroyOnLoad(root);
        }
        public override T Spawn()
        {
            T t = default(T);
            if (this.data.Count > 0)
            {
                // A popped object stays inactive under the root. Apart from PoolInitObject, Spawn
                // does not reactivate or reparent it.
                t = this.data.Pop();
                if (t is IPoolObjectBase)
                {
                    ((IPoolObjectBase)t).PoolInitObject();
                }
            }
            else if (this.duplicate != null)
            {
                // A fresh clone does not get PoolInitObject and is not placed under the root.
                t = GameObject.Instantiate(this.duplicate);
            }
            return t;
        }
        public override void Recycle(T t)
        {
            if (t != null && !data.Contains(t))
            {
                if (t is IPoolObjectBase)
                {
                    ((IPoolObjectBase)t).PoolUnInitObject();
                }
                // With no root, the object is destroyed instead of pooled.
                if (root != null)
                {
                    t.gameObject.SetActive(false);
                    if (t.transform.parent != this.root.transform)
                        t.transform.SetParent(this.root.transform);
                    this.data.Push(t);
                }
                else
                {
                    GameObject.Destroy(t.gameObject);
                }
            }
        }
        public override void Clear()
        {
            foreach (T item in this.data)
            {
                if (item is IPoolObjectBase)
                {
                    ((IPoolObjectBase)item).PoolUnInitObject();
                }
            }
            // Destroying the root also destroys the pooled objects parented under it. root still
            // refers to that destroyed object afterwards.
            this.duplicate = default(T);
            GameObject.Destroy(this.root);
            this.data.Clear();
        }
    }
    public static class PoolMa
    {
        static Dictionary<string, IPool> dic = new Dictionary<string, IPool>();

        public static void Clear()
        {
            foreach (var item in dic)
            {
                item.Value.Clear();
            }
            dic.Clear();
        }
        public static int HasCount(string name)
        {
            IPool pool = null;
            if (dic.TryGetValue(name, out pool))
            {
                return pool.HasCount();
            }
            return 0;
        }
        public static void RecycleObj(string name, GameObject t)
        {

            // The GameObject overloads create GameObjectPool<Transform>, so the generic overloads
            // must use Transform for the same name.
            RecycleObj<Transform>(name, t.GetComponent<Transform>());

        }
        public static void RecycleObj<T>(string name, T t) where T : Component
        {
            GameObjectPool<T> pool = null;
            IPool pp = null;
            if (dic.TryGetValue(name, out pp))
            {
                pool = pp as GameObjectPool<T>;
            }
            else
            {
                pool = new GameObjectPool<T>();
                dic.Add(name, pool);
            }
            pool.Recycle(t);
        }
        public static void PrepareObj(string name, GameObject oc)
        {
            PrepareObj<Transform>(name, oc.GetComponent<Transform>());
        }
        public static void PrepareObj<T>(string name, T oc) where T : Component
        {
            GameObjectPool<T> pool = null;
            if (dic.ContainsKey(name))
            {
                pool = dic[name] as GameObjectPool<T>;
            }
            else
            {
                pool = new GameObjectPool<T>();
                dic.Add(name, pool);
            }
            // Example: the name Bullet renames the root to BulletPool. A second call with the same
            // name only replaces the template.
            pool.SetRoot(name + "Pool");
            pool.duplicate = oc;
        }
        public static GameObject SpawnObj(string name)
        {
            // Null for an unknown name, as SpawnObj<T> gives.
            return SpawnObj<Transform>(name)?.gameObject;
        }
        public static T SpawnObj<T>(string name) where T : Component
        {
            if (dic.ContainsKey(name))
            {
                // T must be the component type the pool was created with, because as gives null
                // for any other type.
                return (dic[name] as GameObjectPool<T>).Spawn();
            }
            return null;
        }
    }
}
