/*
 * Plays background music and sound effects for the whole game from one object that survives scene
 * loads. PlayerPrefs flags, keyed by names held in GameData.Instance, gate playback: music plays
 * when its flag is non-zero and effects when theirs is 1. Background tracks are chained by a
 * DOTween tween on this transform that lasts as long as the current clip; its completion starts
 * the next track, and pausing or resuming music pauses or resumes that tween too. Start must run
 * before the effect and reward methods, because it fetches the sources they use.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AudioControl : MonoBehaviour
{
    public AudioClip[] clipBG;
    public AudioClip boom;
    public AudioClip click;
    public AudioClip exhale;
    public AudioClip gift_appear;
    public AudioClip hint;
    public AudioClip item_collect;
    public AudioClip push;
    public AudioClip spin;
    public AudioClip tele;
    public AudioClip win;

    public static AudioControl Instance;
    AudioSource audioEffect;
    public AudioSource audioBG;
    public AudioSource audioClick;

    public AudioSource audioGift;
    AudioSource[] audioReward;
    int bgIndex = 0;

    public void Awake()
    {
        // A second copy destroys itself so the first instance and its audio keep running across
        // scenes.
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

    }
    void Start()
    {
        // The integer Random.Range excludes its upper bound, so this yields 0, 1 or 2, and clipBG
        // needs at least three clips.
        bgIndex = Random.Range(0, 3);
        print("audio");
        audioEffect = GetComponent<AudioSource>();
        // These are all AudioSources on audioGift's object; the reward methods use indices 0 and
        // 1, so that object needs at least two.
        audioReward = audioGift.GetComponents<AudioSource>();
    }    

    public void SetAudioBG()
    {       
        // With music off this returns before scheduling another track, which ends the chain.
        if(PlayerPrefs.GetInt(GameData.Instance.music) == 0)
        {
            return;
        }
        // Kills any pending track timer so repeated calls do not stack several timers.
        transform.DOKill();
        audioBG.clip = clipBG[bgIndex];
        audioBG.volume = 0.7f;
        audioBG.Play();
        audioBG.loop = false;
        float time = clipBG[bgIndex].length;
        // The tween serves as a timer of the clip's length; when it completes, the next track
        // starts.
        transform.DOLocalMoveX(0,time).OnComplete(delegate ()
        {
            SetAudioBG();
        });
        // Chooses the following track now; the next call plays it.
        bgIndex = Logic();
    }
    int Logic()
    {
        // Rerolls until the pick differs from the current index, so the same track never plays
        // twice in a row; with bgIndex 1 the result is 0 or 2.
        int c = Random.Range(0, 3);
        if (c == bgIndex)
        {
            return Logic();
        }
        return c;
    }
    public void PauseAudioBG()
    {
        // Pausing the timer with the clip keeps the remaining time matched to the clip's position.
        transform.DOPause();
        audioBG.Pause();
    }
    public void PlayAudioBG()
    {
        transform.DOPlay();
        audioBG.UnPause();
    }

    public void SetAudioEffect(AudioClip a, float volume = 1, bool loop = false)
    {
        if (PlayerPrefs.GetInt(GameData.Instance.sound) ==1)
        {
            audioEffect.clip = a;
            audioEffect.volume = volume;
            audioEffect.loop = loop;
            audioEffect.Play();
        }
    }
    public void SetAudioClick(float volume = 1, bool loop = false)
    {
        {
            if (PlayerPrefs.GetInt(GameData.Instance.sound) == 1)
            {
                audioClick.clip = click;
                audioClick.volume = volume;
                audioClick.loop = loop;
                audioClick.Play();
            }
        }
    }
    public void AudioClick()
    {
        // Plays the click at full volume without looping.
        SetAudioClick();
    }
    public void SetAudioGift(AudioClip a, float volume = 1, bool loop = false)
    {
        if (PlayerPrefs.GetInt(GameData.Instance.sound) == 1)
        {
            audioGift.clip = a;
            audioGift.volume = volume;
            audioGift.loop = loop;
            audioGift.Play();
        }
    }
    public void DisableAudioEffect()
    {
        audioEffect.Stop();
    }
    #region Reward sound
    public void SetaudioSpin()
    {
        // Unlike the other effect methods, the two reward sounds do not check the sound flag.
        audioReward[1].Play();
    }
    public void SetAuioCollect()
    {
        audioReward[0].Play();
    }
    #endregion
}
