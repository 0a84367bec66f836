/*
 * An entity keeps its components, its USystem and USystemMono instances and a root GameObject in
 * public lists. Each Get method walks its list in insertion order and returns the first item
 * assignable to T. A base type therefore matches the first element of any subclass, and the result
 * is null when nothing matches. Each lookup is a linear scan of its list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia.ECS
{
    public class UEntity
    {
        public List<UComponent> components = new List<UComponent>();

        public List<USystemMono> monoList = new List<USystemMono>();
        public List<USystem> systemList = new List<USystem>();

        public GameObject root;
        public T GetComponent<T>() where T : UComponent
        {
            foreach (var item in components)
            {
                if (item is T)
                {
                    return item as T;
                }
            }
            return default(T);
        }

        public T GetUSystem<T>() where T : USystem
        {
            foreach (var item in systemList)
            {
                if (item is T)
                {
                    return item as T;
                }
            }
            return default(T);
        }

        public T GetUSystemMono<T>() where T : USystemMono
        {
            foreach (var item in monoList)
            {
                if (item is T)
                {
                    return item as T;
                }
            }
            return default(T);
        }
    }
}
