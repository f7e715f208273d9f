/*
 * Runs the end of a level. A single instance, set in Awake, is reached through Instance.
 * CheckWinCell decides victory from the two players' grid positions, and OnWin then unlocks the
 * next level and shows the score or comic popup. LoseLevel ends play with the loss popup. Both
 * endings raise WinAction and blur the background with an iTween value tween.
 */
using Managers.Audio;
using UnityEngine;

/// <summary>
/// Script attached to game manager object in each level.
/// </summary>
public class GameManager : MonoBehaviour
{
	[HideInInspector]
	public PlayerBehaviour Detective = null;
	[HideInInspector]
	public PlayerBehaviour Girl = null;
	public Transform StarFlyPos = null;
	public int WinFloor = 0;
	public int WinCell = 0;
	public CooldownTimer CooldownObject = null;
	public LoosePopup LooseGUI = null;
	public ScorePopup WinGUI = null;
	public ComicsPopup Comix = null;
	public GameMenu GMenu = null;
	public Blur BlurCamera = null;
	public Animator EndDoor = null;
	[HideInInspector]
	public int StartPicked = 0;

	[HideInInspector]
	public bool IsSpellUse = false;

	private static GameManager instance;

	/// <summary>
	/// Singleton instance.
	/// </summary>
	public static GameManager Instance
	{
		get
		{
			return instance;
		}
	}

	/// <summary>
	/// Raised on both a win and a loss, so listeners should treat it as the end of play rather than
	/// only a victory.
	/// </summary>
	public static System.Action WinAction;

	void OnWinAction()
	{
		if (WinAction != null)
			WinAction();
	}

	void Awake()
	{
		instance = this;
		StartPicked = 0;
		if (AudioManager.Instance != null)
			AudioManager.Instance.InitSound();

	}

	//check endgame
	public void AskPlayersForEnd()
	{
		//Players check
		if (Detective != null && Girl != null)
		{
			Detective.CheckTrap();
			Girl.CheckTrap();
		}
	}

	public void LoseLevel()
	{
		Detective.GetComponent<Animator>().enabled = false;
		Girl.GetComponent<Animator>().enabled = false;
		OnWinAction();
		// Destroy on a component removes only the PlayerBehaviour scripts, not the character
		// objects, which stay on screen with their animators frozen.
		Destroy(Detective);
		Destroy(Girl);
		SetBlurOn();
		LoosePopup.Create();
	}

	/// <summary>
	/// Checks for live get victory.
	/// </summary>
	public void CheckWinCell()
	{
		//if winning conditions
		if (Detective.y == WinFloor && Girl.y == WinFloor && Detective.x == WinCell && Girl.x == 0)
		{
			//open door
			if (EndDoor != null)
			{
				int hash = Animator.StringToHash("OpenDoor");
				EndDoor.Play(hash);
			}
			// This branch runs only when both players are on WinFloor, the Detective at WinCell
			// and the Girl at cell 0; e.g. with WinFloor 3 and WinCell 4 it needs the Detective at
			// (4,3) and the Girl at (0,3).
			OnWinAction();
			Detective.Win();
			Girl.Win();
		}
	}
	public void OnWin()
	{
		SetBlurOn();
		// StartPicked is capped at 1, so repeated wins leave it at 1.
		if (StartPicked < 1)
			StartPicked++;


		if (Application.loadedLevel == 16 && Comix != null)
			ComicsPopup.Create();
		else
		{
			// The next level is unlocked only when no Win key is stored for this scene index; on
			// scene 5 that sets Level6 to 1.
			if (!PlayerPrefs.HasKey("Win" + Application.loadedLevel))
				PlayerPrefs.SetInt("Level" + (Application.loadedLevel + 1), 1);

			ScorePopup.Create();
		}
	}

	#region blur
	public void SetBlurOn()
	{
		if (BlurCamera == null) return;

		BlurCamera.enabled = true;
		BlurCamera.blurSize = 0;
		BlurCamera.blurIterations = 2;
		// Tweens blurSize from 0 to 2 over two seconds, with OnUpdateBlur applying each value.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 2f, "time", 2f, "onupdate", "OnUpdateBlur"));
	}

	void OnUpdateBlur(float f)
	{
		BlurCamera.blurSize = f;
	}

	public void SetBlurOff()
	{
		if (BlurCamera == null) return;

		BlurCamera.enabled = true;
		BlurCamera.blurSize = 0;
		BlurCamera.blurIterations = 2;
		// Fades from 2 back to 0 in one second, after which OnCompleteBlurOff disables the blur
		// camera.
		iTween.ValueTo(gameObject, iTween.Hash("from", 2, "to", 0f, "time", 1f, "onupdate", "OnUpdateBlur", "onComplete", "OnCompleteBlurOff"));
	}

	void OnCompleteBlurOff()
	{
		BlurCamera.enabled = false;
	}
	#endregion
}
