/*
 * Runs a gift box's reward. A tap opens the pop-up with the coin amount and plays the spin sound.
 * Get pays that amount. X3 pays three times as much after a rewarded video, and allows another try
 * if no reward came. Each payout adds gold, plays the collect sound, resets the Android back state
 * and the ad's reward flag, and ends with GameData's DestroyGift.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftControl : MonoBehaviour
{
	public GameObject PopUp;
	public Text textgold;
	private bool x3 = true;

	public int coin = 50;

	void Start()
	{
		GameData.Instance.checkGift = true;
	}

	public void OnClick()
	{
		GameData.Instance.backAndroid = GameData.BackAndroid.GiftGet;
		textgold.text = coin + string.Empty;
		PopUp.SetActive(true);
		AudioControl.Instance.SetaudioSpin();
	}

	public void Get()
	{
		Collect(coin);
	}

	public void X3()
	{
		if (!x3) return;
		x3 = false;
		GameData.Instance.backAndroid = GameData.BackAndroid.GiftGetx3;
		GoogleMobileAdsDemoScript.Instance.ShowRewardBasedVideo(CallBackX3);
	}

	private void CallBackX3()
	{
		if (GoogleMobileAdsDemoScript.Instance.reward)
		{
			Collect(coin * 3);
		}
		else
		{
			x3 = true;
		}
	}

	void Collect(int gold)
	{
		GameData.Instance.AddGold(gold);
		AudioControl.Instance.SetAuioCollect();
		GameData.Instance.backAndroid = GameData.BackAndroid.Nothing;
		GoogleMobileAdsDemoScript.Instance.checkReward = false;
		GameData.Instance.DestroyGift();
	}

	public void AudioClick()
	{
		AudioControl.Instance.SetAudioClick(1f, false);
	}
}
