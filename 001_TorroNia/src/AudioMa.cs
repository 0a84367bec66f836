/*
 * Plays audio clips through a pool of AudioSource objects kept under one persistent parent
 * GameObject. Init must run first: it clears the clip cache and pool, destroys any previous
 * parent, preloads clips by path and creates mCacheCount sources. Each play request takes an idle
 * source from the pool, growing the pool when all are busy, and labels the source with a type from
 * its file-name prefix. It then applies any AudioConfig registered under that file name through
 * the AudioAdvanced checks, and plays at once or after a delay coroutine. The sound and music
 * switches are kept in PlayerPrefs, so they persist between sessions.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace TorroNia
{
    public class AudioMa
    {

        private AudioMa()
        {

        }

        /// <summary>
        /// 获取或设置音频
        /// </summary>
        public static bool IsAudio
        {
            set
            {
                // Stored as 1 or 0 under "TorroNiaAudio"; a missing key reads as 1, so sound is on
                // by default.
                PlayerPrefs.SetInt("TorroNiaAudio", (value == true) ? 1 : 0);
            }
            get
            {
                return PlayerPrefs.GetInt("TorroNiaAudio", 1) > 0;
            }
        }

        /// <summary>
        /// 获取或设置音乐
        /// </summary>
        public static bool IsMusic
        {
            set
            {
                // Same scheme as IsAudio under its own key, also defaulting to on.
                PlayerPrefs.SetInt("TorroNiaMusic", (value == true) ? 1 : 0);
            }
            get
            {
                return PlayerPrefs.GetInt("TorroNiaMusic", 1) > 0;
            }
        }

        /// <summary>
        /// Clips keyed by file name without extension, e.g. "Music/SFX_click" is stored as
        /// "SFX_click". Dictionary.Add throws on a repeated name, so two paths ending in the same
        /// file name cannot both be cached.
        /// </summary>
        private static Dictionary<string, AudioClip> mClipDic = new Dictionary<string, AudioClip>();

        /// <summary>
        /// The source pool; it only grows between calls to Init, which empties it.
        /// </summary>
        private static List<AudioData> mAudioDataList = new List<AudioData>();

        private static Dictionary<EAudioType, AudioTypeConfig> configDic = new Dictionary<EAudioType, AudioTypeConfig>();

        /// <summary>
        /// Per-file play rules keyed by AudioConfig.fileName. Play looks them up by the same
        /// extension-less name, so a config applies however the clip was requested.
        /// </summary>
        public static Dictionary<string, AudioConfig> audioConfigDic = new Dictionary<string, AudioConfig>();

        /// <summary>
        /// Number of sources Init creates up front; more are created on demand when every source is
        /// busy.
        /// </summary>
        public static int mCacheCount = 15;

        //忽略指定时间后才可播放
        private static Dictionary<string, float> ignoreTime = new Dictionary<string, float>();

        /// <summary>
        /// Registering a second config with the same fileName replaces the first.
        /// </summary>
        public static void AddAudioConfig(AudioConfig a)
        {
            if (audioConfigDic.ContainsKey(a.fileName))
            {
                audioConfigDic[a.fileName] = a;
            }
            else
            {
                audioConfigDic.Add(a.fileName, a);
            }

        }

        /// <summary>
        /// Returns null when no config is registered under the name.
        /// </summary>
        public static AudioConfig GetAudioConfig(string fileName)
        {
            if (audioConfigDic.ContainsKey(fileName))
            {
                return audioConfigDic[fileName];
            }
            return null;
        }

        /// <summary>
        /// 播放音乐特效,框架不带音乐资源
        /// </summary>
        /// <param name="pathList"></param>
        public static void Init(List<string> pathList = null)
        {
            // Clearing only drops references; the old sources themselves go when their parent is
            // destroyed just below.
            mClipDic.Clear();
            mAudioDataList.Clear();

            if (null != mAudioParent)
            {
                // DestroyImmediate removes the old parent and its sources at once, before the new
                // pool is built.
                GameObject.DestroyImmediate(mAudioParent);
            }

            if (null != pathList)
            {
                for (int i = 0; i < pathList.Count; i++)
                {
                    AudioClip clip = ResourcesMa.Load<AudioClip>(pathList[i]);
                    string clipName=Path.GetFileNameWithoutExtension(pathList[i]);
                    // Throws if two paths share a file name, leaving the pool uncreated.
                    mClipDic.Add(clipName, clip);
                }
            }

            mAudioParent = new GameObject();
            mAudioParent.gameObject.name = "AudioParent";
            // Kept across scene loads, so the pooled sources under it survive scene changes.
            GameObject.DontDestroyOnLoad(mAudioParent);

            // The type table is rebuilt on every Init.
            InitConfig();

            //预先生成audio
            for (int i = 0; i < mCacheCount; i++)
            {
                // Must come after mAudioParent is created, since each source is parented under it.
                CreateAudioSource();
            }
        }

        private static void InitConfig()
        {
            configDic.Clear();
            // Each type records the prefix string that SetAudioType tests for it, and a volume of
            // 1.
            configDic.Add(EAudioType.SFX, new AudioTypeConfig()
            {
                typeStartChar = mSFX,
                audioType = EAudioType.SFX,
                volume = 1

            });

            configDic.Add(EAudioType.Theme, new AudioTypeConfig()
            {
                typeStartChar = mTheme,
                audioType = EAudioType.Theme,
                volume = 1

            });

            configDic.Add(EAudioType.TK, new AudioTypeConfig()
            {
                typeStartChar = mTK,
                audioType = EAudioType.TK,
                volume = 1

            });

            configDic.Add(EAudioType.BGM, new AudioTypeConfig()
            {
                typeStartChar = mBGM,
                audioType = EAudioType.BGM,
                volume = 1

            });
        }

        /// <summary>
        /// These prefixes drive SetAudioType; changing one changes which file names count as that
        /// type.
        /// </summary>
        public static string mSFX = "SFX";
        public static string mBGM = "BGM";
        public static string mTK = "TK";

        public static string mTheme = "Theme";

        /// <summary>
        /// 会读Resouces下的资源，所以路径格式为 Music/auio
        /// </summary>
        /// <param name="path"></param>
        public static void AddAudio(string path)
        {
            // Caches by file name without extension; throws if the name is already cached,
            // including a clip Init preloaded.
            AudioClip clip = ResourcesMa.Load<AudioClip>(path);
            string clipName=Path.GetFileNameWithoutExtension(path);
            mClipDic.Add(clipName, clip);
        }
        [System.Obsolete("暂不支持这个")]
        public void PlayAudioQueue(string[] pathAry)
        {

        }

        public static void UpdateAudioState()
        {
            foreach (var item in mAudioDataList)
            {

            }
        }

        /// <summary>
        /// 纯粹的播放一段音频，无播放队列
        /// </summary>
        /// <param name="path"></param>
        /// <param name="isLoop"></param>
        /// <param name="delay"></param>
        public static void PlayAudio(string path, bool isLoop = false, float delay = 0.0f)
        {
            // With sound off, the request is dropped before a source is taken.
            if (!IsAudio)
            {
                return;
            }
            AudioData audio = GetAudioComponent();
            AudioClip ac = null;
            string fileName = Path.GetFileNameWithoutExtension(path);
            // Cached clips are found by name alone. Otherwise the clip is loaded from the full
            // path on every call and is not added to the cache.
            if (mClipDic.ContainsKey(fileName))
            {
                ac = mClipDic[fileName];
            }
            else
            {
                ac = ResourcesMa.Load<AudioClip>(path);
            }
            // The source taken above has no new clip yet and stays idle, so returning here leaves
            // the pool usable.
            if (null == ac)
            {
                PLDebug.LogError("没找到该音效: " + path);
                return;
            }
            Play(fileName, audio, ac, isLoop, delay);
        }

        private static void Play(string fileName, AudioData source, AudioClip ac, bool isLoop = false, float delay = 0.0f)
        {
            // The type is set before the config checks, so even a request that is then skipped
            // relabels the idle source.
            SetAudioType(fileName, source);

            if (audioConfigDic.ContainsKey(fileName))
            {

                AudioConfig config = audioConfigDic[fileName];
                // A registered config overrides the caller's loop and delay. For example,
                // PlayAudio(path, true, 0) with a config holding isLoop false and delay 1 plays
                // once, after one second.
                delay = config.delay;
                isLoop = config.isLoop;

                if (AudioAdvanced.IsIgnoreAudio(config, ignoreTime))
                {
                    return;
                }

                // Stopping runs before the blocking check, so a clip named in both lists is
                // stopped first and then no longer blocks.
                AudioAdvanced.IsMuteAudio(config, mAudioDataList);

                //未播放对象
                if (AudioAdvanced.IsNoMuteAudio(config, mAudioDataList))
                {
                    return;
                }
            }
            source.AS.loop = isLoop;

            source.AS.clip = ac;
            if (delay <= 0)
            {
                source.AS.Play();
            }
            else
            {
                // Marked as waiting, so no other request takes the source before it plays.
                source.isDelay = true;
                // The wait runs on CoroutineTool.I, since this class is not a MonoBehaviour and
                // cannot start coroutines itself.
                CoroutineTool.I.StartCoroutine(OnDelayPlay(delay, source));
            }
        }

        /// <summary>
        /// 设置音频类型
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="source"></param>
        private static void SetAudioType(string fileName, AudioData source)
        {
            // Prefixes are tested in order SFX, BGM, TK, Theme. For example, "SFX_click" is SFX,
            // "BGM_main" is BGM, and anything else is Common.
            if (fileName.StartsWith(mSFX))
            {
                source.audioType = EAudioType.SFX;
            }
            else if (fileName.StartsWith(mBGM))
            {
                source.audioType = EAudioType.BGM;
            }
            else if (fileName.StartsWith(mTK))
            {
                source.audioType = EAudioType.TK;
            }
            else if (fileName.StartsWith(mTheme))
            {
                source.audioType = EAudioType.Theme;
            }
            else
            {
                source.audioType = EAudioType.Common;
            }
        }

        public static void Play(AudioClip ac, bool isLoop = false, float delay = 0.0f)
        {
            // With sound switched off, returns before a source is taken, as PlayAudio does.
            if (!IsAudio)
            {
                return;
            }
            AudioData audio = GetAudioComponent();
            // The clip's own name is used as the file name, so configs and type prefixes are
            // matched against clip.name.
            Play(ac.name, audio, ac, isLoop, delay);
        }

        private static IEnumerator OnDelayPlay(float time, AudioData data)
        {
            // If Init destroys the pool during the wait, the destroyed AudioSource compares equal
            // to null and the play is skipped.
            yield return new WaitForSeconds(time);
            data.isDelay = false;
            if (null != data.AS)
            {
                data.AS.Play();
            }
        }

        /// <summary>
        /// 停止某种类型音频
        /// </summary>
        /// <param name="type"></param>
        public static void StopAudio(EAudioType type)
        {
            for (int i = 0; i < mAudioDataList.Count; i++)
            {
                AudioData data = mAudioDataList[i];
                // All stops every source. A specific type stops every playing source of that type.
                if (type == EAudioType.All)
                {
                    data.AS.Stop();
                }
                else
                {
                    if (data.AS.isPlaying)
                    {
                        if (data.audioType == type)
                        {
                            data.AS.Stop();
                        }
                    }
                }
            }
        }

        public static void StopAudio(string clipName)
        {
            for (int i = 0; i < mAudioDataList.Count; i++)
            {
                AudioData data = mAudioDataList[i];
                if (data.AS.isPlaying)
                {
                    // Compared with clip.name exactly; every playing match is stopped.
                    if (data.AS.clip.name == clipName)
                    {
                        data.AS.Stop();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first idle source (neither playing nor waiting out a delay), or grows the
        /// pool when every source is busy.
        /// </summary>
        private static AudioData GetAudioComponent()
        {
            for (int i = 0; i < mAudioDataList.Count; i++)
            {
                if (!mAudioDataList[i].AS.isPlaying && !mAudioDataList[i].isDelay)
                {
                    return mAudioDataList[i];
                }
            }
            // The new source is idle and can be returned directly; it stays in the pool until the
            // next Init. With the default 15 sources, a sixteenth concurrent sound creates
            // "audio15".
            return CreateAudioSource();
        }

        public static AudioData CreateAudioSource()
        {
            GameObject audioPoint = new GameObject();
            AudioSource AudioPlaySource = audioPoint.AddComponent<AudioSource>();
            audioPoint.name = "audio" + mAudioDataList.Count;
            // mAudioParent exists only after Init, so sources can be created only after Init has
            // run.
            audioPoint.transform.SetParent(mAudioParent.transform);
            AudioData data = new AudioData() { AS = AudioPlaySource };
            mAudioDataList.Add(data);
            return data;
        }

        static GameObject mAudioParent;

    }

    /// <summary>
    /// Per-type settings that InitConfig builds.
    /// </summary>
    public class AudioTypeConfig
    {
        public EAudioType audioType;
        public string typeStartChar;
        /// <summary>
        /// 0~1
        /// </summary>
        public float volume = 1;
    }

    /// <summary>
    /// 播放特性
    /// </summary>
    public class AudioConfig
    {
        /// <summary>
        /// 不带路径，不带扩展名
        /// </summary>
        public string fileName;
        /// <summary>
        /// 不带扩展名
        /// </summary>
        public string fileNameAry;
        public string type;
        /// <summary>
        /// 0~1
        /// </summary>
        public float volume;
        /// <summary>
        /// When set by a registered config, replaces the isLoop argument of any play of this file.
        /// </summary>
        public bool isLoop;

        /// <summary>
        /// 忽略多长时间之内的播放
        /// </summary>
        public float ignoreTime;

        /// <summary>
        /// 排斥播放
        /// </summary>
        public string mutexAudioNoPlay;

        /// <summary>
        /// 播放此段音频时，被播放的
        /// </summary>
        public string mutexAudioPlay;//排斥音频

        public float delay;//延时播放
    }

    public class AudioData
    {
        public AudioSource AS { get; set; }
        public EAudioType audioType;
        /// <summary>True while the source waits out a delay before it plays.</summary>
        public bool isDelay;

    }

}
