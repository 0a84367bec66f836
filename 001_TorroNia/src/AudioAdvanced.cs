/*
 * Holds three per-clip checks that AudioMa.Play runs, in this order, before a configured clip
 * starts: a minimum gap between repeats, stopping clips the config lists as displaced, and
 * refusing to play while a listed clip is still sounding. Each check reads one AudioConfig and one
 * shared structure that AudioMa owns and passes in. The first two checks take the pool of
 * AudioData sources, and the repeat check takes the last-play-time table.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
    public static class AudioAdvanced
    {
        /// <summary>
        /// 未静音检查
        /// </summary>
        /// <param name="audioConfig"></param>
        /// <param name="mAudioDataList"></param>
        public static bool IsNoMuteAudio(AudioConfig audioConfig, List<AudioData> mAudioDataList)
        {
            // With no names listed, nothing can block, so the clip is allowed to play.
            if (string.IsNullOrEmpty(audioConfig.mutexAudioNoPlay))
            {
                return false;
            }
            // Names are separated by ':' and compared exactly. For example, "BGM_a:BGM_b" blocks
            // while any pooled source is playing either clip.
            string[] mutexStrAry = audioConfig.mutexAudioNoPlay.Split(':');
            foreach (var item in mAudioDataList)
            {
                // Sources without a clip, or whose clip has stopped, do not count, so a finished
                // clip no longer blocks.
                if (item.AS.clip == null || !item.AS.isPlaying) continue;
                string clipName = item.AS.clip.name;
                foreach (var item2 in mutexStrAry)
                {
                    if (clipName == item2)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 静音检查
        /// </summary>
        /// <param name="audioConfig"></param>
        /// <param name="mAudioDataList"></param>
        public static bool IsMuteAudio(AudioConfig audioConfig, List<AudioData> mAudioDataList)
        {
            // An empty list means there is nothing to stop.
            if (string.IsNullOrEmpty(audioConfig.mutexAudioPlay))
            {
                return false;
            }
            // Stops each pooled source whose clip name matches a ':'-separated name, whether or
            // not it is playing, and moves to the next source after the first match. Returns true
            // whenever the list is non-empty; Play does not read the result.
            string[] mutexStrAry = audioConfig.mutexAudioPlay.Split(':');
            foreach (var item in mAudioDataList)
            {
                if (item.AS.clip == null) continue;
                string clipName = item.AS.clip.name;
                foreach (var item2 in mutexStrAry)
                {
                    if (clipName == item2)
                    {
                        item.AS.Stop();
                        break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 忽略检查
        /// </summary>
        /// <param name="audioConfig"></param>
        /// <param name="ignoreTime"></param>
        public static bool IsIgnoreAudio(AudioConfig audioConfig, Dictionary<string, float> ignoreTime)
        {
            // Acts as a per-file rate limit keyed by fileName; zero or negative ignoreTime turns
            // it off. For example, with ignoreTime 0.5 a play at 10.0 is recorded and allowed. One
            // at 10.3 is skipped, since 0.3 is not over 0.5, and the stamp does not move. One at
            // 10.6 is allowed and restamps.
            if (audioConfig.ignoreTime > 0)
            {
                string fileName = audioConfig.fileName;
                if (!ignoreTime.ContainsKey(fileName))
                {
                    ignoreTime[fileName] = Time.time;
                    return false;
                }
                else
                {
                    float lastTime = ignoreTime[fileName];
                    if (Time.time - lastTime > audioConfig.ignoreTime)
                    {
                        ignoreTime[fileName] = Time.time;
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
