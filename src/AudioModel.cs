/*
 * Picks and plays UI click sounds and sets up background music through MusicManager. Init
 * subscribes the two switch callbacks to music messages. InitMusicData registers the background
 * tracks and applies the saved music and sound switches from ConfigUtil. On a click,
 * HandleClickAudio asks GetAudioClipName for a sound chosen by window and button name, and
 * otherwise falls back to the sound it was given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Describes one sound to play. A fresh instance has no music, no restart and full volume 1, and
/// m_music of none means nothing is played.
/// </summary>
public class AudioData{
    public Enum_Music m_music;      // 需要切换的音乐.
    public bool m_restart;          // 是否重新开始播放
    public float m_volume;
    public AudioData()
    {
        m_music = Enum_Music.none;
        m_restart = false;
        m_volume = 1f;
    }
}
public class AudioModel {

   

    public static void Init()
    {
        MsgManager.AddListener(MsgHelper.Action("music", "action_background_switch_update"), action_background_switch_update);
        MsgManager.AddListener(MsgHelper.Action("music", "action_sound_switch_update"), action_sound_switch_update);
    }
    /// <summary>
    /// Track names are the ToString of Enum_Music members, so renaming a member changes the name
    /// handed to MusicManager.
    /// </summary>
    public static void InitMusicData()
    {
        // 初始化待播放的音乐资源列表
        List<string> lis = new List<string>();

        lis.Add(Enum_Music.main_scene1.ToString());
        lis.Add(Enum_Music.main_scene2.ToString());

        lis.Add( Enum_Music.o_comming_attack.ToString());
        lis.Add(Enum_Music.start_music.ToString());
        lis.Add(Enum_Music.world_scene.ToString());
        lis.Add(Enum_Music.dragon_scene.ToString());
        MusicManager.InitBackgoundMusic(lis);

        bool Music = ConfigUtil.GetBoolField(ConfigType.MusicOn);
        bool Sound = ConfigUtil.GetBoolField(ConfigType.SoundOn);
        MusicManager.InitMusicSwitch(Music,Sound);
        
    }
    #region call back method

    /// <summary>
    /// param must hold a boxed bool under turn_on. A missing key unboxes null and throws
    /// NullReferenceException, and another type throws InvalidCastException.
    /// </summary>
    public static void action_background_switch_update(Hashtable param)
    {
        bool on = (bool)param["turn_on"];
        MusicManager.SetBackgoundSwitch(on);
    }


    public static void action_sound_switch_update(Hashtable param)
    {
        bool on = (bool)param["turn_on"];
        MusicManager.SetSoundSwitch(on);
    }
    #endregion
    /// <summary>
    /// Only a_normal_click is renamed, to the Click_Common name; any other name comes back
    /// unchanged.
    /// </summary>
    public static string MapAudioClip(string old_clip_name)
    {
        string new_clip_name = old_clip_name;
        switch (old_clip_name)
        {
            case "a_normal_click":
                new_clip_name = Enum_Music.Click_Common.ToString();
                break;
            default:
                break;
        }
        return new_clip_name;
    }
    /// <summary>
    /// The caller's music is the default, and a button-specific sound from GetAudioClipName
    /// replaces it when that sound is not none. Both paths end with m_restart true and volume 1.
    /// Example: vip_btn in the Main window plays Click_VIP even if Click_Common was passed, an
    /// unmapped button plays the passed music, and none plays nothing.
    /// </summary>
    public static void HandleClickAudio(Transform btn_trans, Enum_Music music)
    {
        AudioData audio_data = new AudioData();
        audio_data.m_music = music;
        audio_data.m_restart = true;


        AudioData new_audio = GetAudioClipName(btn_trans);
        new_audio.m_restart = true;
        if (new_audio.m_music != Enum_Music.none)
        {
            audio_data = new_audio;
        }
        if (audio_data.m_music != Enum_Music.none)
        {
            MusicManager.Play(audio_data.m_music.ToString(), audio_data.m_restart, audio_data.m_volume, false);
        }
    }
    /// <summary>
    /// 根据资源文件，获取需要切换的音频.
    /// </summary>
    /// <param name="btn_trans">当前按钮trans</param>
    public static AudioData GetAudioClipName(Transform btn_trans)
    {
        string window_name = WindowManager.GetWindowName(btn_trans);
        string scene_name = SceneManager.GetSecneName(btn_trans);


        AudioData audio = new AudioData();
        switch (window_name)
        {
            case "Main":
                audio = HandleMainUiwindowClickName(btn_trans);
                break;
            default:
                break;
        }

        // Runs after the window lookup, so gem_btn gets Click_Gems in any window, overriding the
        // Main result.
        switch (btn_trans.name)
        {
            case "gem_btn":
                audio.m_music = Enum_Music.Click_Gems;
                break;
            default:
                break;
        }

        return audio;
    }
    /// <summary>
    /// Handles the Main ui window click name.
    /// </summary>
    /// <returns>The Main ui window click name.</returns>
    public static AudioData HandleMainUiwindowClickName(Transform btn_trans)
    {
        AudioData audio = new AudioData();
        switch (btn_trans.name)
        {
            case "main_items_btn":
            case "main_quests_btn":
            case "main_alliance_btn":
            case "main_mail_btn":
            case "main_more_btn":
                audio.m_music = Enum_Music.Click_Menu;
                break;
            // Map buttons also set m_restart, though HandleClickAudio forces restart on every
            // sound it plays.
            case "main_scene_btn":
            case "world_map_btn":
            case "server_map_btn":
            case "kindom_server_btn":
            case "server_btn":
                audio.m_music = Enum_Music.Click_Map;
                audio.m_restart = true;
                break;
            case "vip_btn":
                audio.m_music = Enum_Music.Click_VIP;
                break;
            case "gems_info_root":
            case "iap_promote_box":
                audio.m_music = Enum_Music.Click_Gems;
                break;
            // free_type, like any unlisted name, leaves m_music as none, so the caller's default
            // sound is used.
            case "free_type":
                break;
                
            default:
                break;
        }
        return audio;
    }
    /// <summary>
    /// Returns the text of the label that Util.GetOneWidget finds for the button, or an empty
    /// string when it finds none.
    /// </summary>
    static public string GetBtnLabelText(Transform btn_trans)
    {
        string btn_text = string.Empty;
        UILabel label = Util.GetOneWidget<UILabel>(btn_trans);
        if (label != null)
        {
            btn_text = label.text;
        }
        return btn_text;
    }
}
