/*
 * Holds the grid coordinates of a spawned stage object, written when it is spawned or reset. Its
 * click handler marks the object as the target of a skill: it stores the coordinates and the
 * object on GameControl, moves the skill image over it, and picks the bomb or teleport sprite. The
 * handler uses references cached in Start, so it must not run before Start.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class GameSetup : MonoBehaviour
{
    public int transX;
    public int transY;
    GameControl CcControl;
    GameManager CcManager;
    void Start()
    {
        CcControl = GameControl.Instance;
        CcManager = GameManager.Instance;

    }
    /// <summary>
    /// Any index other than 0 or 1 leaves the previous sprite, but the image is still shown over
    /// this object and Yes is still enabled.
    /// </summary>
    public void ClickButton(int i)
    {

        CcControl.posSkillX = transX;
        CcControl.posSkillY = transY;
        CcControl.gameObjectSkill = this;
        CcManager.skillImage.transform.position = transform.position;
        CcManager.skillImage.gameObject.SetActive(true);
        CcManager.buttonYes.interactable = true;
        switch (i)
        {
            case 0:
                CcManager.skillImage.sprite = CcManager.boom;
                CcManager.skillImage.SetNativeSize();
                // The native-size sprite is scaled by the open stage's scale to match the spawned
                // pieces.
                CcManager.skillImage.transform.localScale = new Vector3(GameData.Instance.stageOpen.scale,GameData.Instance.stageOpen.scale,1);
                
                break;
            case 1:
                CcManager.skillImage.sprite = CcManager.tele;
                CcManager.skillImage.SetNativeSize();
                CcManager.skillImage.transform.localScale = new Vector3(GameData.Instance.stageOpen.scale,GameData.Instance.stageOpen.scale,1);

                break;

            default:
                break;
        }
    }
}
