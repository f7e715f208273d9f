/*
 * Runs the opening tutorial hints and exposes the running manager through the static Instance.
 * Update waits until either character's HUD icon is active, then starts Init once. Init dissolves
 * the player-select hint and may set the detective text. After TimeToArrowSpawn it starts a red
 * blink and shows the first arrow, and SetActiveSwipe then shows the swipe hint and dissolves it
 * after its TimeToDie. PlayerAbility events bring up further hints. Unless isSecondTutor is set,
 * the up-swipe hint dissolves whenever the detective's row index is below 3.
 */
using UnityEngine;
using System.Collections;

public class TutorialManager : MonoBehaviour {

    #region SwipeTooltips

	public GameObject RedBlink;
	public Color BlinkColor;
	public float TimeToArrowSpawn;
	public float TimeToSwipeSpawn;
	public float RedBlinkOneTime;

	public TutorialTooltips FirstArrow;
	public TutorialTooltips LeftSwipe;
	public TutorialTooltips UpSwipe;
	public TutorialTooltips InversedSwipe;
	public TutorialTooltips WebPart;
	public TutorialTooltips PlayerSelect;
	public TutorialTooltips BlockTrapArrow;
	public TutorialTooltips MoveTry;
	public bool isSecondTutor;
	private Color backColor;
	private int iColor;
	private string nameTween = "ColorBlink";

	public TextMesh DetectiveText;

    #endregion

	#region public properties

	public static TutorialManager Instance
	{
		get{
			return _instance;
		}
	}

    #endregion

	private static TutorialManager _instance;

	private PlayerBehaviour detective
	{
		get { return GameManager.Instance.Detective; }
	}

	#region Methods

	#region first init tutor

	IEnumerator Init()
	{
		// Set before the first yield, so the Update that started this coroutine cannot start it
		// again on the next frame.
		isInted = true;

		if (PlayerSelect != null)
		{
			PlayerSelect.StartDissolve();
		}

		// The tooltip text is set only if the McLeft icon is active at this moment.
		if(DetectiveText != null && HUDScren.Instance != null && HUDScren.Instance.McLeft.gameObject.activeSelf){
			DetectiveText.text = _detectiveTooltip;
		}

		yield return new WaitForSeconds(TimeToArrowSpawn);

		if(RedBlink != null){
			// The sprite's starting colour is kept so the blink can return to it.
			backColor = RedBlink.GetComponent<SpriteRenderer>().color;
			RedBlinkTween(BlinkColor);
		}

		if (FirstArrow != null)
		{
			FirstArrow.On();
		}
		
		StartCoroutine(SetActiveSwipe());
	}


	#endregion 

	#region Monobehaviour
    void Start()
    {
		// Instance stays null until Start runs, and each later TutorialManager that starts
		// overwrites it.
		_instance = this;
		if (PlayerSelect != null)
		{
			PlayerSelect.On();
		}
		PlayerAbility.OnLeRightAbilityUse += OnLeRightAbility;
		PlayerAbility.OnMcLeftAbilityClick += OnMcLeftAbilityClick;
    }

	void OnDestroy()
	{
		PlayerAbility.OnLeRightAbilityUse -= OnLeRightAbility;
		PlayerAbility.OnMcLeftAbilityClick -= OnMcLeftAbilityClick;
	}

	bool isInted;

	void Update()
	{
		if(!isInted && HUDScren.Instance != null)
		{
			if (HUDScren.Instance.LeRight.gameObject.activeSelf || HUDScren.Instance.McLeft.gameObject.activeSelf)
			{
				StartCoroutine(Init());
			}
		}

		if (isSecondTutor) return;

		// This check runs every frame, so StartDissolve is called again on each frame while the
		// condition holds.
		if(detective.y < 3)
		{
			UpSwipe.StartDissolve();
		}
	}

	#endregion

	#region BlinkController

	IEnumerator SetActiveSwipe()
	{
		yield return new WaitForSeconds(TimeToSwipeSpawn);

		if (WebPart != null)
		{
			// When WebPart is set it replaces LeftSwipe, because the field itself is overwritten.
			LeftSwipe = WebPart;
		}

		if (LeftSwipe != null) {
			LeftSwipe.On();
		} else {
			yield break;
		}


		// The tooltip's On also starts its own WaitToDie with the same TimeToDie, so StartDissolve
		// is reached from both paths at about the same time.
		yield return new WaitForSeconds(LeftSwipe.TimeToDie);
		LeftSwipe.StartDissolve();
	}

	void OnLeRightAbility()
	{
		if(UpSwipe != null)
		{
			if (InversedSwipe != null && InversedSwipe.gameObject.activeSelf)
			{
				InversedSwipe.StartDissolve();
			}
			UpSwipe.On();
		}
	}

	void OnMcLeftAbilityClick()
	{
		if (BlockTrapArrow != null && HUDScren.Instance != null && HUDScren.Instance.McLeft.gameObject.activeSelf)
		{
			BlockTrapArrow.On();
		}
		else
		{
			if (MoveTry != null)
			{
				MoveTry.On();
			}
		}
	}

	void RedBlinkTween(Color col)
    {
		// When each colour tween ends, it calls BlinkOut on this manager rather than on RedBlink,
		// which chains the next step of the blink.
		iTween.ColorTo(RedBlink, iTween.Hash("name", nameTween, "color", col, "time", RedBlinkOneTime, "oncompletetarget", gameObject, "oncomplete", "BlinkOut"));
    }
    void BlinkOut()
    {
        iColor++;
        // iColor counts finished tweens. After the first tween, to BlinkColor, it is 1, and an odd
        // count fades back to backColor. The sixth finish stops the chain on backColor. iColor is
        // never reset, so the blink runs only once.
        if (iColor > 5) return;
        if(iColor % 2 == 0)
        {
            RedBlinkTween(BlinkColor);
        }else{
            RedBlinkTween(backColor);
        }

    }
    #endregion

        #endregion
	
	#region Text

	readonly string _detectiveTooltip = "Ok! Great. MacLeft has 'ability' in his own style - you can deactivate any\ntrap or enemy. Press on the yellow character icon\nand then on the enemy you want to 'kill'.";

	#endregion
}
