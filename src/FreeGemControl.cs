/*
 * Grants gold for watching a rewarded video, with an optional second video that triples the
 * amount. OnClick either shows the ad or, in test mode, marks the reward and calls CallBack
 * directly. If the reward flag is set, CallBack shows the gold popup; Get then adds the gold to
 * the saved total. X3Video follows the same path through CallBackX3 and GetX3, swapping the first
 * popup for the triple one.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class FreeGemControl : MonoBehaviour
{
	public GameObject PopUp;
	public GameObject PopUpX3;
	public Text textgold;
	public Text textgoldX3;
	private AudioSource audio1;
	public GameObject effectStar;
	public static FreeGemControl Instance;
	/// <summary>
	/// Blocks repeat OnClick calls until the reward is collected or the ad yields no reward.
	/// </summary>
	private bool check = true;
	/// <summary>
	/// Gates X3Video the same way, so the triple video starts at most once per offer.
	/// </summary>
	private bool x3 = true;

	public int coin = 50;
	private void Awake()
	{
		Instance = this;
	}

	void Start ()
	{
		audio1 = GetComponent<AudioSource>();
	}

	public void OnClick()
	{
		if(!check) return;
		check = false;
		// Test mode skips the ad and sets the reward flag, so CallBack always grants.
		if (GameData.Instance.test)
		{
			GoogleMobileAdsDemoScript.Instance.reward = true;
			CallBack();
			return;
		}
		GoogleMobileAdsDemoScript.Instance.ShowRewardBasedVideo(CallBack);
	}

	private void CallBack()
	{
		if (GoogleMobileAdsDemoScript.Instance.reward)
		{
			GameData.Instance.backAndroid = GameData.BackAndroid.TitleGet;
			textgold.text = coin + string.Empty;
			PopUp.SetActive(true);
			effectStar.SetActive(true);
			if (PlayerPrefs.GetInt(GameData.Instance.sound) == 1)
			{
				audio1.Play();
			}
		}
		else
		{
			// Reopens OnClick after a failed or skipped ad.
			check = true;
		}
	}

	public void Get()
	{
		GameData.Instance.backAndroid = GameData.BackAndroid.Nothing;
		PopUp.SetActive(false);
		effectStar.SetActive(false);
		GoogleMobileAdsDemoScript.Instance.checkReward = false;
		// GetInt returns 0 when the gold key is not saved yet, so the first reward starts from zero.
		PlayerPrefs.SetInt(GameData.Instance.gold, PlayerPrefs.GetInt(GameData.Instance.gold) + coin);
		check = true;
		x3 = true;
	}

	public void X3Video()
	{
		if(!x3) return;
		x3 = false;
		if (GameData.Instance.test)
		{
			GoogleMobileAdsDemoScript.Instance.reward = true;
			CallBackX3();
			return;
		}
		GoogleMobileAdsDemoScript.Instance.ShowRewardBasedVideo(CallBackX3);
	}
	
	private void CallBackX3()
	{
		if (GoogleMobileAdsDemoScript.Instance.reward)
		{
			GameData.Instance.backAndroid = GameData.BackAndroid.TitleGetx3;
			// With coin at 50 this shows 150.
			textgoldX3.text = (coin * 3) + string.Empty;
			PopUp.SetActive(false);
			PopUpX3.SetActive(true);
			effectStar.SetActive(true);
			if (PlayerPrefs.GetInt(GameData.Instance.sound) == 1)
			{
				audio1.Play();
			}
		}
		else
		{
			x3 = true;
		}
	}

	public void GetX3()
	{
		GameData.Instance.backAndroid = GameData.BackAndroid.Nothing;
		PopUpX3.SetActive(false);
		effectStar.SetActive(false);
		GoogleMobileAdsDemoScript.Instance.checkReward = false;
		// Adds three times coin, matching the amount shown in textgoldX3.
		PlayerPrefs.SetInt(GameData.Instance.gold, PlayerPrefs.GetInt(GameData.Instance.gold) + (coin * 3));
		check = true;
		x3 = true;
	}

	public void AudioClick()
	{
		AudioControl.Instance.SetAudioClick(1f,false);
	}
}
