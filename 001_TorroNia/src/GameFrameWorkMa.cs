/*
 * Builds the persistent root of the framework and drives initialisation of its managers (IMa
 * components). Awake builds child transforms and lets the subclass add managers; outside queue
 * mode it also calls Init on every IMa MonoBehaviour found in the scene. Start then polls those
 * managers in a coroutine until they report IsInit or time out. After that it runs the subclass's
 * OnTorroNiaInit and raises TorroNiaInitArgs.EventId. A separate group of system managers is
 * gathered with PrepareSystem and AddMB and checked the same way through CheckSystemInit.
 */
using JetBrains.Annotations;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// UFrame主集合
    /// 包括UFrame的Ma集合，
    /// 在场景创建初期，创建ufram主体（TorroNiaMain）并挂载相关Ma
    /// 要求：效率高，实时性定义ma是否初始化，管理未初始化ma
    /// </summary>
    /// <remarks>
    /// 创建必有对象
    /// </remarks>
    public abstract class GameFrameWorkMa : MaMono<GameFrameWorkMa>
    {

        public Transform entity;
        public Transform effect;
        public Transform ui;
        public Transform main;

        /// <summary>
        /// 初始化总计时器
        /// </summary>
        private float initTimer = 6;

        /// <summary>
        /// Ma是队列初始化
        /// </summary>
        public bool isQueueInitMa = false;
        /// <summary>
        /// 系统玛是队列初始化
        /// </summary>
        private bool isQueueInitSystem = false;

        /// <summary>
        /// In queue mode AddComponentOne fills maList; otherwise the scene scan in Awake fills it.
        /// </summary>
        [SerializeField]
        public List<IMa> maList = new List<IMa>();
        [SerializeField]
        public List<IMa> systemMaList = new List<IMa>();

        /// <summary>
        /// Maps each AddMB name to the persistent GameObject holding those components.
        /// </summary>
        private Dictionary<string, GameObject> systemDic = new Dictionary<string, GameObject>();

        protected abstract void OnTorroNiaInit();
        protected override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(this.gameObject);
            // main is read before it is reassigned. If it is unset, effect and entity are parented
            // to this object and the new main goes there too; if main was assigned, all three go
            // under it.
            effect = CreateChild(main, "effect");
            entity = CreateChild(main, "entity");
            main = CreateChild(main, "main");

            // Runs after the children exist, so overrides can use effect, entity and main, e.g.
            // through AddPLMa.
            OnAwakeAddMa();

            if (!isQueueInitMa) //非队列初始化
            {
                // FindObjectsOfType returns components on active objects; each IMa among them has
                // Init called at once, in the order returned.
                MonoBehaviour[] mbAry = FindObjectsOfType<MonoBehaviour>();
                for (int i = 0; i < mbAry.Length; i++)
                {
                    if (mbAry[i] is IMa)
                    {
                        IMa ima = mbAry[i] as IMa;
                        maList.Add(ima);
                        ima.Init();
                    }
                }
            }
        }

        private Transform CreateChild(Transform go, string goName)
        {
            Transform g = new GameObject().transform;
            g.name = goName;
            if (null == go)
            {
                g.SetParent(this.transform);
            }
            else
            {
                g.SetParent(go);
            }
            return g;
        }

        /// <summary>
        /// 会导致相应MA变化
        /// Update 里面写这不好
        /// Add 这3个ma时务必同时添加
        /// </summary>
        /// <param name="go"></param>
        public void AddMB<T>(string name) where T : MonoBehaviour
        {
            T t = default(T);
            // A reused name adds the component to the same GameObject, and each call with the same
            // T adds another component.
            if (systemDic.ContainsKey(name))
            {
                t = systemDic[name].AddComponent<T>();
            }
            else
            {
                GameObject go = new GameObject();
                DontDestroyOnLoad(go);
                t = go.AddComponent<T>();
                systemDic.Add(name, go);

            }
            // Only IMa components are tracked for CheckSystemInit.
            if (t is IMa)
            {
                this.systemMaList.Add(t as IMa);
            }
        }

        public void RemoveMB<T>(string name) where T : MonoBehaviour
        {
            if (!systemDic.ContainsKey(name))
            {
                return;
            }
            GameObject g = systemDic[name];
            // Only the component is destroyed. The GameObject and its name entry stay, so a later
            // AddMB with that name reuses the object.
            GameObject.Destroy(g.GetComponent<T>());
        }

        /// <summary>
        /// Call before AddMB, since clearing the list afterwards would drop the managers just
        /// added.
        /// </summary>
        public void PrepareSystem(bool isQueueInit)
        {
            isQueueInitSystem = isQueueInit;
            systemMaList.Clear();
        }

        public void CheckSystemInit(System.Action onComplete)
        {
            // Uses the mode and list that PrepareSystem and AddMB left, and the callback runs even
            // if some managers time out.
            StartCoroutine(CheckInit(systemMaList, isQueueInitSystem, onComplete));
        }

        /// <summary>
        /// 可自动实现添加ma
        /// </summary>
        protected virtual void OnAwakeAddMa()
        {
        }

        /// <summary>
        /// 添加机场mb
        /// </summary>
        public virtual void AddPLMa()
        {
            // Depends on the effect and main transforms created in Awake.
            AddComponentOne<EffectMa>(effect.gameObject);
            AddComponentOne<GameSpeedMB>(main.gameObject);
        }

        /// <summary>
        /// 非队列初始化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="go"></param>
        public void AddComponentOne<T>(GameObject go = null) where T : MonoBehaviour
        {
            if (null == go)
            {
                go = this.gameObject;
            }
            T t = default(T);
            // When T already exists, t stays null, so an existing component is never queued here.
            if (go.GetComponent<T>() == null)
            {
                t = go.AddComponent<T>();
            }
            if (t is IMa)
            {
                // Outside queue mode the component is neither recorded nor given Init here.
                if (isQueueInitMa)//队列初始化
                {
                    maList.Add(t as IMa);
                }
            }
        }

        /// <summary>
        /// ufram 初始化完毕
        /// </summary>
        private void OnTorroNiaInitComplete()
        {
            // Subclass setup runs before the notification, so listeners to TorroNiaInitArgs.EventId
            // see it finished.
            OnTorroNiaInit();
            EventMa.Notify(TorroNiaInitArgs.EventId);
        }

        protected void Start()
        {
            // Starts the check once this object's Awake has filled maList through the scene scan
            // or through queued additions.
            StartCoroutine(CheckInit(maList, isQueueInitMa, OnTorroNiaInitComplete));
        }

        /// <summary>
        /// 检查ma是否初始化完毕，逐个检查
        /// 
        /// </summary>
        /// <param name="list"></param>
        /// <param name="onComplete"></param>
        /// <returns></returns>
        IEnumerator CheckInit(List<IMa> list, bool isQueue, System.Action onComplete = null)
        {
            // Each poll waits 0.5 s and adds 0.5 to initTime, so against initTimer 6 a timeout
            // comes after 12 failed polls, about 6 s.
            float initTime = 0;//初始化计时器, 每次检查各自计时
            while (true)
            {
                yield return new WaitForSeconds(0.5f);
                // Queue mode initialises one manager at a time. Init is called only if not already
                // done, then the loop waits up to about 6 s for IsInit before logging and moving
                // on, so n slow managers can take about 6n s.
                if (isQueue)//队列初始化
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        IMa ma = list[i];
                        // Reset for each manager, so each gets its own timeout.
                        initTime = 0;
                        if (!ma.IsInit)//不支持非必须玛重复调用初始化，为了效率
                        {
                            ma.Init();
                        }
                        while (true)//闲时轮训
                        {
                            yield return new WaitForSeconds(0.5f);
                            if (ma.IsInit)
                            {
                                break;
                            }
                            initTime += 0.5f;
                            if (initTime >= initTimer)
                            {
                                PLDebug.LogError("not init Ma :" + ma.IsInit);
                                break;
                            }
                        }
                    }
                    break;
                }
                else
                {
                    // Non-queue mode does not call Init. It waits until all managers report IsInit
                    // at the same poll, or logs each unfinished one at the timeout; an empty list
                    // passes after the first 0.5 s wait.
                    bool isAllInit = true;
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (!list[i].IsInit)
                        {
                            isAllInit = false;
                            break;
                        }
                    }
                    if (isAllInit)
                    {
                        break;
                    }
                    else
                    {
                        initTime += 0.5f;
                        if (initTime >= initTimer)
                        {
                            for (int i = 0; i < list.Count; i++)
                            {
                                if (!list[i].IsInit)
                                {
                                    PLDebug.LogError("not init Ma :" + list[i].IsInit);
                                }
                            }
                            break;
                        }
                    }
                }
            }
            // Completion runs after success and after a timeout alike.
            if (null != onComplete)
            {
                onComplete();
            }
        }
    }
}
