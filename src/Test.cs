using UnityEngine;
using DG.Tweening;


public class Test : MonoBehaviour
{
    public GameObject upgradePopUp, upgradeTrans;
    // Use this for initialization
    void Start()
    {
        Invoke("PopUpSelf", 2);
    }

    // Update is called once per frame
    void Update()
    {


    }




    public void drag()
    {
        Vector3 touch = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
        transform.position = new Vector3(touch.x, touch.y, transform.position.z);

    }


    public void bt()
    {

        upgradeTrans = GameObject.Find("upgradeTrans");
        Instantiate(upgradePopUp, upgradeTrans.transform);
    }


    // Invoke calls no method with a parameter: the delayed pop-up of Start comes through here.
    void PopUpSelf()
    {
        PopUp(transform);
    }

    public void PopUp(Transform t)
    {
        t.DOScale(new Vector3(0.2f, 0.2f, 0.2f), 0.15f).OnComplete(delegate ()
        {
            t.DOScale(Vector3.one, 0.35f).OnComplete(delegate ()
            {
            });
        });

        t.DOLocalMoveX(0, 0.5f, false).SetEase(Ease.OutElastic);
    }

}
