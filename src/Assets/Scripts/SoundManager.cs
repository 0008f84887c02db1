/*
 * Static front for sound playback that checks the user's music and sound settings before calling
 * SSoundManager, keeping the background loop's AudioSource so it can be paused and resumed.
 */
using BlackHole;
using SoulEngine;
using UnityEngine;

public class SoundManager 
{
    private static AudioSource bgSound;

    public static bool soundOpen = true;
    #region Sound

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    public static void PlayBgSound()
    {
        if (HoleDataMgr.UserData.setting.Music == 0)
        {
            return;
        }
        bgSound = SSoundManager.PlayLoopSound("Sounds/bg");
        SSoundManager.AllSoundActive(true);
    }

    /// <summary>
    /// Pause and resume do nothing until PlayBgSound has stored the loop's AudioSource.
    /// </summary>
    public static void StopBgSound()
    {
        if (bgSound != null)
            bgSound.Pause();
    }
    public static void StartBgSound()
    {
        if (bgSound != null)
            bgSound.Play();
    }

    /// <summary>
    /// 播放非循环音效
    /// </summary>
    public static AudioSource PlaySound(string path)
    {
        // Returns null when sound is off, so callers must check the result.
        if (HoleDataMgr.UserData.setting.Sound == 0)
        {
            return null;
        }

        AudioSource tempAudio = SSoundManager.PlaySound("Sounds/" + path);
        return tempAudio;
    }
    public static void SoundVolume(float value)
    {
        // Volume changes are dropped while soundOpen is false.
        if (!soundOpen) return;
        UnitySingleton<SSoundManager>.Instance.LoopAudioSourc.volume = value;
    }
    #endregion
}
