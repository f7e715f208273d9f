/*
 * Drives the in-level HUD. Start wires the replay and menu buttons, registers the static instance
 * and shows up to three loss markers from the current scene's stored try count. ActivateSpell
 * routes the spell button to whichever ability is active. McLeftAbilityEffect places one shared
 * effect object next to a target and fades it out. OnDestroy removes the button subscriptions
 * added in Start.
 */
using UnityEngine;

public class HUDScren : MonoBehaviour {

    #region components
    public GuiButton             ReplayButton;
    public GuiButton             MenuButton;
    public GameObject            FirstLoose;
    public GameObject            SecondLoose;
    public GameObject            ThirdLoose;
    public PlayerAbility         LeRight;
    public PlayerAbility         McLeft;
    public GameObject            McLeftEffect;
    [HideInInspector]
    public GameObject            McLeftAbilityEffectGO;
    #endregion

    //------------

    #region properties
    private static HUDScren instance;
    public static HUDScren Instance
    {
        get { return instance;}
    }
    #endregion

    //------------
    #region button callersweee
    public void ActivateSpell()
    {
        // LeRight takes precedence whenever its GameObject is active; McLeft is used only
        // otherwise.
        if (LeRight.gameObject.activeSelf)
        {
            LeRight.ActiveSpellSlot();
            return;
        }
        McLeft.ActiveSpellSlot();
    }
    public void McLeftAbilityEffect(Vector3 pos, bool up)
    {
        // The effect is instantiated once and reused by later calls.
        if (McLeftAbilityEffectGO == null)
        {
            McLeftAbilityEffectGO = Instantiate(McLeftEffect) as GameObject;
        }
        // Forces z to -2 and offsets y by 0.825: below the target when up is true, above it
        // otherwise.
        pos.z = -2;
        if (up)
        {
            pos.y -= 0.825f;
        }
        else
        {
            pos.y += 0.825f;
        }
        if (McLeftAbilityEffectGO != null)
        {
            McLeftAbilityEffectGO.transform.position = pos;
        }
        // Fades from black at alpha 1 to black at alpha 0 over 1.5 seconds.
        Color aClear = Color.black;
        aClear.a = 0;
        Color aOpaque = aClear;
        aOpaque.a = 1;
        Fade.FadeTo(McLeftAbilityEffectGO, aOpaque, aClear, 1.5f);
    }
    #endregion
    private void Start()
    {
        ReplayButton.OnClickAction += OnReplayButton;
        MenuButton.OnClickAction += OnMenuButton;

        instance = this;
        // The key is "LevelTry" plus the scene index. A count of 1 shows the first marker, 2 shows
        // the first two, and 3 or more shows all three.
        int triesCount = PlayerPrefs.GetInt("LevelTry" + Application.loadedLevel);
        if (triesCount > 0)
        {
            FirstLoose.SetActive(true);
            if (triesCount > 2)
            {
                SecondLoose.SetActive(true);
                ThirdLoose.SetActive(true);
                return;
            }
            if (triesCount > 1)
            {
                SecondLoose.SetActive(true);
                return;
            }
        }
        else
        {
            // A zero or missing count is written back as 0, so the key exists from here on.
            PlayerPrefs.SetInt("LevelTry" + Application.loadedLevel, 0);
        }
    }

    private void OnDestroy()
    {
        ReplayButton.OnClickAction -= OnReplayButton;
        MenuButton.OnClickAction -= OnMenuButton;
    }

    private void OnReplayButton()
    {
        Application.LoadLevel(Application.loadedLevel);
    }

    private void OnMenuButton()
    {
        GameMenu.Create();
    }
}
