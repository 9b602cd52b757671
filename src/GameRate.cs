/*
 * Drives a five-star rating popup: ControlStar(k) lights stars 0 to k and darkens the rest.
 * RateLink opens the store page only when k is above 2, meaning four or five lit stars; otherwise
 * it closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameRate : MonoBehaviour
{
    public Image[] btStar;
    public Sprite starLight;
    public Sprite starDark;
    int numberStar;
    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// For example, k = 2 lights btStar[0..2] and darkens [3] and [4]; k must be 0 to 4 and btStar
    /// needs five images.
    /// </summary>
    public void ControlStar(int k)
    {
        numberStar = k;
        for (int i = 0; i < k + 1; i++)
        {
            btStar[i].sprite = starLight;
        }
        for (int i = k + 1; i < 5; i++)
        {
            btStar[i].sprite = starDark;
        }
    }

    public void RateLink()
    {
        if (numberStar > 2)
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");
        else
        {
            PlayGame.Instance.ClosePopUP(transform);
        }
    }
    /// <summary>
    /// Clears the back-button state before closing.
    /// </summary>
    public void Later()
    {
        GameData.Instance.backAndroid = GameData.BackAndroid.Nothing;
        PlayGame.Instance.ClosePopUP(transform);
    }
}
