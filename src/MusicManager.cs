/*
 * Plays audio clips by name. Each Play adds a new AudioSource to the manager object and tracks it
 * in a per-clip list until a coroutine destroys it once it stops. Clips are loaded from "Music/"
 * through ResourceManager and kept in an object pool whose removal check refuses clips that are
 * still playing. Names listed as scene music follow the background switch, while all other clips
 * follow the sound switch. Fades, BGM changes and prominent playback run as coroutines on the
 * single MusicManager component, started by method name with Hashtable arguments, so Init must run
 * before any of them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class MusicManager : Manager 
{
    static private ObjectPool<string, AudioClip> m_music_pool = null;
    /// <summary>
    /// The key is the mapped name passed to Play, while DestroyAudio looks entries up by the clip's
    /// asset name, so cleanup depends on the two matching.
    /// </summary>
    static Dictionary<string, List<AudioSource>> m_playing_hash = null;        // key ： music ， value : source
    /// <summary>
    /// The component created in Init; every coroutine here is started on it.
    /// </summary>
    static MusicManager music_manager = null;

    public MusicManager()
    {
    }

    // 音乐资源目录
    private static string music_source_path = "Music/";
    private static List<string> m_scene_music_array = new List<string>();       // 场景音乐数组
    private static bool m_music_switch = true;     // 背景音乐开关
    private static bool m_sound_switch = true;     // 音效开关
    /// <summary>
    /// The number of prominent sounds started and not yet finished; the BGM is restored only when
    /// it falls to zero.
    /// </summary>
    private static int m_cur_prominent_music_num = 0; // 当前突出音乐播放个数

    public static void Init()
    {
        // The pool is given UnloadMusic as its removal handler and CheckCanRemove as its removal
        // check.
        m_music_pool = new ObjectPool<string, AudioClip>(10);
        m_music_pool.HandleRemove = UnloadMusic;
        m_music_pool.CanRemove = CheckCanRemove;
        
        m_playing_hash = new Dictionary<string, List<AudioSource>>();

        // Coroutines need a MonoBehaviour instance, so the manager component is attached to the
        // shared manager object here.
        music_manager = GetManagerObj().AddComponent<MusicManager>();   
        GetManagerObj().AddComponent<AudioListener>(); 
    }

    public static void UnInit()
    {
        m_playing_hash.Clear();
    }

    public static void InitBackgoundMusic(List<string> music_list)
    {
        for (int i = 0; i < music_list.Count; i++)
        {
            m_scene_music_array.Add(music_list[i]);
        }
    }

    public static void InitMusicSwitch(bool backgound_switch = true, bool sound_switch = true)
    {
        m_music_switch = backgound_switch;
        m_sound_switch = sound_switch;
    }

    public static bool Play(string music, bool restart = false, float volume = 1.0f, bool is_loop = false)
    {
        // Returns false until Init has created the dictionary.
        if (m_playing_hash == null)
        {
            return false;
        }
        // The name is mapped first, and every later lookup in the pool and the playing table uses
        // the mapped name.
        music = AudioModel.MapAudioClip(music);
        if (string.IsNullOrEmpty(music))
        {
            return false;
        }
        // If the clip is already playing and restart is false, this returns true without a new
        // source; with restart, a second source is added and the first one keeps playing.
        if (m_playing_hash.ContainsKey(music))
        {
            if (!restart)
            {
                return true;
            }
        }

        AudioClip audio = null;
        // On a pool miss LoadMusic loads the clip, and adds it to the pool if the load succeeds.
        if (!m_music_pool.GetObject(music, ref audio))
        {
            audio = LoadMusic(music);
        }
        if (audio == null)
        {
            return false;
        }

        AudioSource source = GetManagerObj().AddComponent<AudioSource>();
        source.clip = audio;
        // With its switch off a clip still plays at volume 0, so turning the switch on later can
        // raise its volume.
        if (m_scene_music_array.Contains(music))
        {
            volume = m_music_switch ? volume : 0;
        }
        else
        {
            volume = m_sound_switch ? volume : 0;
        }
        source.loop = is_loop;
        source.volume = volume;
        source.Play();

        if (m_playing_hash.ContainsKey(music))
        {
            m_playing_hash[music].Add(source);
        }
        else
        {
            List<AudioSource> list = new List<AudioSource>();
            list.Add(source);
            m_playing_hash.Add(music, list);
        }

        // Once the source stops, the coroutine removes it from the list and destroys it.
        music_manager.StartCoroutine(DestroyAudio(source));
        return true;
    }

    // ================ 全局接口 ================
    public static void SetBackgoundSwitch(bool turn_on)
    {
        m_music_switch = turn_on;

        foreach (var element in m_scene_music_array)
        {
            if (m_playing_hash.ContainsKey(element))
            {
                foreach (AudioSource cur_source in m_playing_hash[element])
                {
                    // Sets full volume 1 or 0, replacing any volume given to Play or reached by a
                    // fade.
                    cur_source.volume = turn_on ? 1 : 0;
                }
            }
        }
    }

    public static void SetSoundSwitch(bool turn_on)
    {
        m_sound_switch = turn_on;

        foreach (var element in m_playing_hash)
        {
            if (m_scene_music_array.Contains(element.Key))
            {
                continue;
            }
            foreach (AudioSource cur_source in m_playing_hash[element.Key])
            {
                cur_source.volume = m_sound_switch ? 1 : 0;
            }
        }
    }

    public static void Stop(string music)
    {
        if (string.IsNullOrEmpty(music))
        {
            return;
        }
        if (!m_playing_hash.ContainsKey(music))
        {
            return;
        }

        List<AudioSource> source_list = m_playing_hash[music];
        // The entry is removed before destroying, so DestroyAudio finds no key for these sources
        // and skips them.
        m_playing_hash.Remove(music);

        for (int i = 0; i < source_list.Count; i++)
        {
            AudioSource source = source_list[i];
            UnityEngine.Object.Destroy(source);
        }
    }

    public static bool IsPlaying(string music)
    {
        if (string.IsNullOrEmpty(music))
        {
            return false;
        }
        // Playing means that an entry exists, which includes sources muted to volume 0.
        return m_playing_hash.ContainsKey(music);
    }

    public static bool IsLoop(string music)
    {
        if (string.IsNullOrEmpty(music) || !m_playing_hash.ContainsKey(music))
        {
            return false;
        }
        List<AudioSource> source_list = m_playing_hash[music];
        // Returns true if any source for the clip loops.
        for (int i = 0; i < source_list.Count; i++)
        {
            AudioSource source = source_list[i];
            if (source.loop)
            {
                return true;
            }
        }
        return false;
    }

    public static void SetLoop(string music, bool flag)
    {
        if (string.IsNullOrEmpty(music) || !m_playing_hash.ContainsKey(music))
        {
            return;
        }
        List<AudioSource> source_list = m_playing_hash[music];
        for (int i = 0; i < source_list.Count; i++)
        {
            AudioSource source = source_list[i];
            source.loop = flag;
        }
    }
    // ================ 全局接口 ================

    static private bool CheckCanRemove(string music, AudioClip audio)
    {
        // A clip with live sources must stay loaded.
        if (m_playing_hash.ContainsKey(music))
        {
            return false;
        }
        return true;
    }

    public static void SetMusicVolume(string music, float volume)
    {
        if (string.IsNullOrEmpty(music))
        {
            return;
        }
        if (!m_playing_hash.ContainsKey(music))
        {
            return;
        }
        List<AudioSource> source_list = m_playing_hash[music];
        for (int i = 0; i < source_list.Count; i++)
        {
            AudioSource source = source_list[i];
            source.volume = volume;
        }
    }

    public static float GetMusicVolume(string music)
    {
        if (string.IsNullOrEmpty(music))
        {
            return 0;
        }
        if (!m_playing_hash.ContainsKey(music))
        {
            return 0;
        }
        List<AudioSource> source_list = m_playing_hash[music];
        // Reports the first source's volume, or 0 when there is none.
        for (int i = 0; i < source_list.Count; i++)
        {
            AudioSource source = source_list[i];
            return source.volume;
        }
        return 0;
    }

    public static string GetCurPlayingBGM()
    {
        // Returns the first playing scene track in list order, or an empty string.
        for (int i = 0; i < m_scene_music_array.Count; i++)
        {
            if (IsPlaying(m_scene_music_array[i]))
            {
                return m_scene_music_array[i];
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// 延迟切换 BGM 播放
    /// </summary>
    /// <param name="music"> 新的 BGM </param>
    /// <param name="reduce_duration"> 原来的 BGM 音量减小持续时间</param>
    /// <param name="add_duration"> 新的BGM 音量增加持续时间</param>
    public static void DelayChangeBGM(string music, float reduce_duration = 2f, float add_duration = 1f)
    {
        Hashtable hash_param = new Hashtable();
        hash_param.Add("music", music);
        hash_param.Add("reduce_duration", reduce_duration);
        hash_param.Add("add_duration", add_duration);

        // Started by method name so it runs on the component; that overload takes one argument,
        // hence the Hashtable.
        music_manager.StartCoroutine("RealDelayChangeBGM", hash_param);
    }

    /// <summary>
    /// 切换 BGM 播放
    /// </summary>
    /// <param name="hash_param"> 参数 hash </param>
    /// <returns> 返回协程 </returns>
    public IEnumerator RealDelayChangeBGM(Hashtable hash_param)
    {
        string old_bgm = string.Empty;
        // Unboxing needs exact float values, which DelayChangeBGM always supplies.
        float reduce_duration = (float)hash_param["reduce_duration"];
        float add_duration = (float)hash_param["add_duration"];
        string music = (string)hash_param["music"];

        if (string.IsNullOrEmpty(music))
        {
            yield break;
        }

        for (int i = 0; i < m_scene_music_array.Count; i ++)
        {
            if (IsPlaying(m_scene_music_array[i]))
            {
                old_bgm = m_scene_music_array[i];
                break;
            }
        }

        if (string.IsNullOrEmpty(old_bgm))
        {
            // With no BGM playing, the new track starts looping at 0.05 and fades up.
            Play(music, false, 0.05f, true);
            DynamicAddMusicVolume(music, 0.05f, add_duration, 0);
        }
        else
        {
            // With the background switch off the fade is skipped, but the wait and the stop still
            // happen.
            DynamicReduceMusicVolume(old_bgm, 0, reduce_duration, 0);
            // Waits the full fade time, then stops the faded old track.
            yield return new WaitForSeconds(reduce_duration);
            Stop(old_bgm);

            Play(music, false, 0.05f, true);
            DynamicAddMusicVolume(music, 0.05f, add_duration, 0);
        }
    }
    
    /// <summary>
    /// 平滑减小音量
    /// </summary>
    /// <param name="music"> 音乐 </param>
    /// <param name="target"> 目标音量 </param>
    /// <param name="duration"> 目标时间 </param>
    /// <param name="type"> tween 类型 </param>
    public static void DynamicReduceMusicVolume(string music, float target, float duration, int type, string callback="")
    {
        // With the background switch off no fade starts, because scene music is already at 0.
        if (!m_music_switch)
        {
            return;
        }

        Hashtable hash_param = new Hashtable();
        hash_param.Add("target", target);
        hash_param.Add("music", music);
        hash_param.Add("duration", duration);
        hash_param.Add("type", type);
        hash_param.Add("callback", callback);

        music_manager.StartCoroutine("RealDynamicReduceMusicVolume", hash_param);
    }

    /// <summary>
    /// 平滑增加音量
    /// </summary>
    /// <param name="music"> 音乐 </param>
    /// <param name="start"> 初始值 </param>
    /// <param name="duration"> 目标时间 </param>
    /// <param name="type"> tween 类型 </param>
    public static void DynamicAddMusicVolume(string music, float start, float duration, int type)
    {
        if (!m_music_switch)
        {
            return;
        }

        Hashtable hash_param = new Hashtable();
        hash_param.Add("start", start);
        hash_param.Add("music", music);
        hash_param.Add("duration", duration);
        hash_param.Add("type", type);

        music_manager.StartCoroutine("RealDynamicAddMusicVolume", hash_param);

    }

    /// <summary>
    /// 动态增加音量协程函数
    /// </summary>
    /// <param name="hash_table"> 参数 hash </param>
    /// <returns> 返回协程 </returns>
    public IEnumerator RealDynamicAddMusicVolume(Hashtable hash_param)
    {
        string music = (string)hash_param["music"];
        float start = (float)hash_param["start"];
        float duration = (float)hash_param["duration"];
        int type = (int)hash_param["type"];

        // Only clips held in the pool are faded.
        if (string.IsNullOrEmpty(music) || !m_music_pool.ContainsKey(music))
        {
            yield break;
        }
        SetMusicVolume(music, start);
        yield return new WaitForSeconds(0.1f);

        float change = 1 - start;
        if (type == 0)
        {
            // Steps every 0.02 s. For example, start 0.05 and duration 1 give a change of 0.95
            // over 50 ticks, so the rate is 0.019. A type other than 0 only sets the start volume.
            float rate = change / (duration / 0.02f);
            // Runs until the volume passes 1, so the last value set can be slightly above 1.
            while (start <= 1)
            {
                start = start + rate;
                SetMusicVolume(music, start);
                yield return new WaitForSeconds(0.02f);
            }
        }
    }
    /// <summary>
    /// 动态改变音量协程函数
    /// </summary>
    /// <param name="hash_table"> 参数 hash </param>
    /// <returns> 返回协程 </returns>
    public IEnumerator RealDynamicReduceMusicVolume(Hashtable hash_param)
    {
        string music = (string)hash_param["music"];
        float target = (float)hash_param["target"];
        float duration = (float)hash_param["duration"];
        int type = (int)hash_param["type"];

        if (string.IsNullOrEmpty(music) || !m_music_pool.ContainsKey(music))
        {
            yield break;
        }

        yield return new WaitForSeconds(0.1f);

        float cur_volume = GetMusicVolume(music);
        float change = cur_volume - target;
        if (type == 0)
        {
            // For example, volume 1, target 0 and duration 2 give a rate of 0.01 over 100 ticks;
            // if the volume is already at or below the target, nothing changes.
            float rate = change / (duration / 0.02f);
            while (cur_volume > target)
            {
                cur_volume = cur_volume - rate;
                SetMusicVolume(music, cur_volume);
                yield return new WaitForSeconds(0.02f);
            }
        }
    }

    /// <summary>
    /// 播放突出音乐
    /// </summary>
    /// <param name="music"> 音乐 </param>
    /// <param name="reduce_duration"> 音量减小时间 </param>
    /// <param name="add_duration"> 音量增加时间 </param>
    public static void StartPlayProminentMusic(string music, float reduce_duration = 0.5f, float add_duration = 0.5f)
    {
        if (!m_music_switch)
        {
            return;
        }
        // Counted after the switch check, so each count is balanced by the decrement in the
        // PlayProminentMusic coroutine started below.
        m_cur_prominent_music_num++;
        // The BGM is captured now, so the later restore targets this name even if the BGM changes
        // meanwhile; it is empty when nothing is playing, and the fades then exit early.
        string bgm = GetCurPlayingBGM();

        Hashtable hash_param = new Hashtable();
        hash_param.Add("bgm", bgm);
        hash_param.Add("music", music);
        hash_param.Add("reduce_duration", reduce_duration);
        hash_param.Add("add_duration", add_duration);

        music_manager.StartCoroutine("PlayProminentMusic", hash_param);
 
    }

    /// <summary>
    /// 突出音效播放，然后回复音乐
    /// </summary>
    /// <param name="hash_param"> 参数 </param>
    /// <returns> 返回协程 </returns>
    public IEnumerator PlayProminentMusic(Hashtable hash_param)
    {
        string music = (string)hash_param["music"];
        string bgm = (string)hash_param["bgm"];
        float reduce_duration = (float)hash_param["reduce_duration"];
        float add_duration = (float)hash_param["add_duration"];
        
        if (string.IsNullOrEmpty(music))
        {
            yield break;
        }

        DynamicReduceMusicVolume(bgm, 0, reduce_duration, 0);
        // With restart false, an already-playing clip gets no new source, and the wait below
        // follows its existing first source.
        Play(music, false, 1, false);

        // 监听音乐播放

        // A clip that failed to load is not tracked: nothing to wait for.
        List<AudioSource> source_list;
        if (m_playing_hash.TryGetValue(AudioModel.MapAudioClip(music), out source_list) && source_list.Count != 0)
        {
            AudioSource cur_music = source_list[0];
            while (cur_music != null && cur_music.isPlaying)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }
        
        // 减少 突出音效数量
        m_cur_prominent_music_num --;
        // Each overlapping prominent sound waits until the count reaches zero; for example, with
        // two, both coroutines then start a fade-up of the BGM from 0.
        while(m_cur_prominent_music_num > 0)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // 所有突出音效播完后恢复播放
        DynamicAddMusicVolume(bgm, 0, add_duration, 0);
    }

    public static MusicManager GetMusicManager()
    {
        return music_manager;
    }

    // =========================== private ===========================
    static private void UnloadMusic(string cur_music, AudioClip cur_audio)
    {
        // Uses the same path prefix as LoadMusic so the loaded resource is released.
        ResourceManager.UnLoad(music_source_path + cur_music);
    }

    static private AudioClip LoadMusic(string cur_music)
    {
        AudioClip audio_clip = (AudioClip)ResourceManager.Load(music_source_path + cur_music);
        if (audio_clip != null)
        {
            // Only successful loads are pooled.
            m_music_pool.AddObject(cur_music, audio_clip);
        }
        return audio_clip;
    }

    static IEnumerator DestroyAudio(AudioSource source)
    {
        // Polls every 0.1 s; Unity's null comparison treats a destroyed source as null, which ends
        // the loop when Stop has destroyed it.
        while (source != null && source.isPlaying)
        {
            yield return new WaitForSeconds(0.1f);
        }
        if (source != null && source.clip != null && source.clip.name != null && m_playing_hash.ContainsKey(source.clip.name))
        {
            List<AudioSource> source_list = m_playing_hash[source.clip.name];
            source_list.Remove(source);
            // An empty list is removed so IsPlaying becomes false for the clip.
            if (source_list.Count == 0)
            {
                m_playing_hash.Remove(source.clip.name);
            }

            UnityEngine.Object.Destroy(source);
        }
    }

    /// <summary>
    /// Returns the live dictionary itself, so caller changes affect tracking.
    /// </summary>
    public static Dictionary<string, List<AudioSource>> GetPlayingDic()
    {
        return m_playing_hash;
    }
}
