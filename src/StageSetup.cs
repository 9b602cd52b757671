/*
 * Holds a stage icon's star images, number label and star group.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageSetup : MonoBehaviour
{
    public Image[] star;
    public Text textStage;
    public GameObject stars;

    void Start()
    {

    }

    void Update()
    {

    }
}
