/*
 * Slides this object to local x zero over half a second, then fades its Image out over one second
 * and destroys it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


public class TextNotGold : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        transform.DOLocalMoveX(0, 0.5f, false).OnComplete(delegate ()
        {
            transform.GetComponent<Image>().DOFade(0f, 1f).OnComplete(delegate ()
            {
                Destroy(this.gameObject);
            });
        });

    }
}
