/*
 * Interfaces that mirror Unity's lifecycle messages (Awake, Start, OnDestroy, Update, FixedUpdate,
 * OnEnable and OnDisable) so that code can call them through a type, plus ITextMeshPro for text
 * components.
 */
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// Unity相关的抽象
    /// </summary>
    public interface IAwake
    {
        void Awake();
    }
    public interface IStart
        {
           void Start();
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public interface IOnDestroy
        {
            void OnDestroy();
        }

    /// <summary>
    /// 模块每帧处理事件
    /// </summary>
    public interface IUpdate
    {
        void Update();
    }

    /// <summary>
    /// 每帧固定处理事件
    /// </summary>
    public interface IFixedUpdate
    {
        void FixedUpdate();
    }

    
    public interface IOnEnable
    {
        void OnEnable();
    }

    public interface IOnDisable
    {
        void OnDisable();
    }





    /// <summary>
    /// Exposes only text, fontSize and autoSizeTextContainer, so callers can set text without
    /// referencing a concrete text class.
    /// </summary>
    public interface ITextMeshPro
    {
        string text
        {
            get;
            set;
        }
        int fontSize
        {
            get;
            set;
        }

        bool autoSizeTextContainer
        {
            get;
            set;
        }
    }

}
