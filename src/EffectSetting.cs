/*
 * Runs the settings panel. One toggle slides and fades the music and sound buttons in or out and
 * rotates the settings icon with DOTween. The buttons flip PlayerPrefs flags and show the sprite
 * whose index is the flag value, 0 or 1. isClick blocks a new toggle until the current slide
 * finishes, and the music button also pauses, resumes or starts AudioControl's background music.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class EffectSetting : MonoBehaviour
{
    public static EffectSetting Instance;

    /// <summary>
    /// Cleared when a toggle starts; the slide's completion callback sets it back.
    /// </summary>
    bool isClick = true;
    public bool isOn;
    public Transform InBtSetting;
    /// <summary>
    /// Both sprite arrays are indexed by the flag value, so each needs at least two entries.
    /// </summary>
    public Sprite[] soundSprite;
    public Sprite[] musicSprite;
    public Image soudBt;
    public Image musicBt;

    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        // PlayerPrefs.GetInt returns 0 for a key never set, so a fresh install shows sprite 0.
        musicBt.sprite = musicSprite[PlayerPrefs.GetInt(GameData.Instance.music)];
        soudBt.sprite = soundSprite[PlayerPrefs.GetInt(GameData.Instance.sound)];
    }
    #region Animation
    void AnimationBtOn(Image t)
    {

        // The button only accepts clicks again once it has slid back to x = 0.
        t.transform.DOLocalMoveX(0, 0.3f).SetEase(Ease.OutCubic).OnComplete(delegate ()
        {

            t.raycastTarget = true;
            isClick = true;
        });
        t.DOFade(1, .5f);
    }
    void AnimationBtOff(Image t, int i)
    {
        // Slides the button 200 units along local x in direction i: the music button goes right
        // (+1) and the sound button left (−1).
        t.transform.DOLocalMoveX(200f * i, 0.3f).SetEase(Ease.OutCubic).OnComplete(delegate ()
        {

            isClick = true;
        });
        t.DOFade(0, .5f);
    }


    void EffectOn()
    {

        AnimationBtOn(soudBt);
        AnimationBtOn(musicBt);

        // (0,0,-1,0) is a half turn about z, and the identity turns it back.
        InBtSetting.DOLocalRotateQuaternion(new Quaternion(0, 0, -1, 0), 0.3f);
    }
    public void EffectOff()
    {

        AnimationBtOff(musicBt, 1);
        AnimationBtOff(soudBt, -1);

        // Clicks are disabled at once rather than after the slide, so hidden buttons cannot be
        // pressed while they move away.
        musicBt.raycastTarget = false;
        soudBt.raycastTarget = false;
        InBtSetting.DOLocalRotateQuaternion(Quaternion.identity, 0.3f);

    }



    public void Effect()
    {
        // Presses during an animation are ignored, which keeps isOn in step with the panel's
        // visible state.
        if (isClick)
        {
            isOn = !isOn;
            isClick = false;
            if (isOn)
            {
                EffectOn();
            }
            else
            {
                EffectOff();

            }
        }
    }
    #endregion
    #region Button
    public void BtMusic()
    {
        if (PlayerPrefs.GetInt(GameData.Instance.music) == 0)
        {
            PlayerPrefs.SetInt(GameData.Instance.music, 1);
            // A clip already assigned means music was paused, so it resumes along with its track
            // timer; otherwise SetAudioBG starts the chain, and it now sees the flag as 1.
            if (AudioControl.Instance.audioBG.clip != null)
            {
                AudioControl.Instance.PlayAudioBG();
                print("unpause");
            }
            else
            {
                AudioControl.Instance.SetAudioBG();
                print("reset");
            }
        }
        else
        {
            PlayerPrefs.SetInt(GameData.Instance.music, 0);
            // Pausing keeps the clip position and timer so turning music back on resumes where it
            // stopped.
            AudioControl.Instance.PauseAudioBG();
        }
        musicBt.sprite = musicSprite[PlayerPrefs.GetInt(GameData.Instance.music)];
    }
    public void BtSound()
    {
        // Only the flag changes here; sounds already playing are not stopped, and AudioControl
        // reads the flag when the next effect plays.
        if (PlayerPrefs.GetInt(GameData.Instance.sound) == 0)
        {
            PlayerPrefs.SetInt(GameData.Instance.sound, 1);

        }
        else
        {
            PlayerPrefs.SetInt(GameData.Instance.sound, 0);
        }
        soudBt.sprite = soundSprite[PlayerPrefs.GetInt(GameData.Instance.sound)];
    }
    #endregion
}
