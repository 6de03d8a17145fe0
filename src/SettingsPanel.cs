/*
 * Drives the settings screen. On enable it shows the saved sound state and the Facebook login
 * state on its labels and button sprite, and it subscribes to the FBLogin event for as long as it
 * stays enabled. Button handlers toggle and save the sound setting, open external links, show or
 * hide the help panel, and send the Facebook button to login or invite depending on the current
 * session. ChangeFBStatus redraws that button after a login event and adds a diamond reward.
 */
using UniRateSpace;
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanel : MonoBehaviour
{
	public GameObject helpPanel;

	public TMPro.TextMeshProUGUI soundStatus;

	public TMPro.TextMeshProUGUI fbStatus;

	public Image fbBtnImg;

	public SpriteRenderer fbLogin;

	public SpriteRenderer fbInvite;

	public GridLayoutGroup gridLayout;

	private void OnEnable()
	{
		// The subscription is removed in OnDisable, so only an enabled panel reacts to login
		// events.
		GameEventManager.FBLogin += ChangeFBStatus;
		// The help panel always starts hidden when the settings panel reopens.
		helpPanel.SetActive(false);
		if (GameData.isSound)
		{
			soundStatus.text = "ON";
			soundStatus.color = new Color(0.21176471f, 0.77254903f, 0.14901961f);
		}
		else
		{
			soundStatus.text = "OFF";
			soundStatus.color = new Color(0.89411765f, 0.27058825f, 0.050980393f);
		}
		// ChangeFBStatus repeats this sprite and label choice when the login state changes while
		// the panel is open.
		if (!Facebook.Unity.FB.IsLoggedIn)
		{
			fbBtnImg.sprite = fbLogin.sprite;
			fbStatus.text = "FACEBOOK \n\nLOGIN";
		}
		else
		{
			fbBtnImg.sprite = fbInvite.sprite;
			fbStatus.text = "INVITE \n\nFRIENDS";
		}
	}

	private void OnDisable()
	{
		GameEventManager.FBLogin -= ChangeFBStatus;
	}

	public void SoundOnOff()
	{
		// The label is set from the value before the flip, so it already shows the new state: if
		// isSound is true, the label becomes OFF, the flag becomes false and no click sound plays.
		if (GameData.isSound)
		{
			soundStatus.text = "OFF";
			soundStatus.color = new Color(0.89411765f, 0.27058825f, 0.050980393f);
		}
		else
		{
			soundStatus.text = "ON";
			soundStatus.color = new Color(0.21176471f, 0.77254903f, 0.14901961f);
		}
		GameData.isSound = !GameData.isSound;
		if (GameData.isSound)
		{
			MainDriver.Instance.gameSound.PlayButtonSound();
		}
		// The setting is written under "Sounds" and flushed at once.
		PreviewLabs.PlayerPrefs.SetBool("Sounds", GameData.isSound);
		PreviewLabs.PlayerPrefs.Flush();
	}

	public void NewGame()
	{
		MainDriver.Instance.gameSound.PlayButtonSound();
		Application.OpenURL("http://newgame.example/play");
	}

	public void TutorialShow()
	{
		MainDriver.Instance.gameSound.PlayButtonSound();
		helpPanel.SetActive(true);
	}

	public void FeedBack()
	{
		if (GameData.isSound)
		{
			MainDriver.Instance.gameSound.PlayButtonSound();
		}
		string email = "support@feedback.example";
		string subject = MyEscapeURL("Piano Ball");
		string body = MyEscapeURL("Hi,\r\nHere is my problem description:");
		Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}

	public void FBAction()
	{
		MainDriver.Instance.gameSound.PlayButtonSound();
		if (!Facebook.Unity.FB.IsLoggedIn)
		{
			MainDriver.Instance.FacebookLogin();
		}
		else
		{
			MainDriver.Instance.FacbookInviteFrnds();
		}
	}

	public void RateApp()
	{
		MainDriver.Instance.gameSound.PlayButtonSound();
		UniRate.Instance.RateIfNetworkAvailable();
	}

	public void CloseHelp()
	{
		MainDriver.Instance.gameSound.PlayButtonSound();
		helpPanel.SetActive(false);
	}

	private string MyEscapeURL(string url)
	{
		return WWW.EscapeURL(url).Replace("+", "%20");
	}

	private void ChangeFBStatus()
	{
		if (Facebook.Unity.FB.IsLoggedIn)
		{
			fbBtnImg.sprite = fbInvite.sprite;
			fbStatus.text = "INVITE \n\nFRIENDS";
			// Whenever this handler sees a logged-in session, it adds 10 to the stored "DmndCnt",
			// so 5 becomes 15. It then saves and notifies diamond listeners.
			int totalDiamonds = PreviewLabs.PlayerPrefs.GetInt("DmndCnt", 0);
			totalDiamonds += 10;
			PreviewLabs.PlayerPrefs.SetInt("DmndCnt", totalDiamonds);
			PreviewLabs.PlayerPrefs.Flush();
			GameEventManager.TriggerDiamondChange();
		}
		else
		{
			fbBtnImg.sprite = fbLogin.sprite;
			fbStatus.text = "FACEBOOK \n\nLOGIN";
		}
	}
}
