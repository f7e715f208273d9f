/*
 * Wires the credits and settings buttons to toggle their overlays, blurring the scene while one is
 * open, and exposes the last awoken instance statically.
 */
using UnityEngine;

public class SocialButtons : MonoBehaviour 
{
	public GuiButton SettingButton;
	public GuiButton CreditsButton;
	public GameObject Credits;
	public GameObject LockScreen;
	public string FGL;

	private static SocialButtons _instance;
	public static SocialButtons Instance{ get { return _instance; } }


	void Awake()
	{
		// Instance stays null until some Awake runs.
		_instance = this;
	}

	void Start()
	{
		// Scaled time runs 30% faster.
		Time.timeScale = 1.3f;
		CreditsButton.OnClickAction += OnCreditsButton;
		SettingButton.OnClickAction += OnSettingButton;
	}

	void OnCreditsButton()
	{
		if(Credits == null)
			return;

		Credits.SetActive( !Credits.activeSelf);
		Credits.animation.Play();

		// The lock screen and blur follow the state just toggled.
		if(Credits.activeSelf)
		{
			LockScreen.SetActive(true);
			GameManager.Instance.SetBlurOn();
		}
		else
		{
			LockScreen.SetActive(false);
			GameManager.Instance.SetBlurOff();
		}
	}

	void OnSettingButton()
	{
		if(GameManager.Instance == null || GameManager.Instance.GMenu == null) 
			return;

		// An existing menu is closed; otherwise one is created.
		if(GameMenu.Instance != null)
		{
			Destroy(GameMenu.Instance.gameObject);
			GameManager.Instance.SetBlurOff();
		}
		else
		{
			GameMenu.Create();
			GameManager.Instance.SetBlurOn();
		}
	}
}
