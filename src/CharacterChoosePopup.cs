/*
 * Character-choice popup that blocks input on Start; either button sets which character moves in
 * the positive and which in the negative direction, lifts the blur, restores input, shows the
 * matching HUD element and destroys the popup.
 */
using UnityEngine;

public class CharacterChoosePopup : MonoBehaviour
{
    public GuiButton DetectiveButton; 
    public GuiButton GirldButton;

    private static CharacterChoosePopup instance;

    public static CharacterChoosePopup Instance
    {
        get { return instance; }
    }

    void Start()
    {
        instance = this;
        InputSystem.Instance.CanInput = false;
        DetectiveButton.OnClickAction += OnDetectiveClick;
        GirldButton.OnClickAction += OnGirlClick;  
    }

    private void DestroyThis()
    {
        // Clearing the static instance before destroying keeps Instance from returning a destroyed
        // popup.
        instance = null;
        Destroy(gameObject);
    }

    private void OnDetectiveClick()
    {
        // Directions are always set as an opposite pair: +1 for the chosen character and -1 for
        // the other.
        GameManager.Instance.Detective.PositiveDirection = 1;
        GameManager.Instance.Girl.PositiveDirection = -1;
        GameManager.Instance.SetBlurOff();
        InputSystem.Instance.CanInput = true;
        HUDScren.Instance.McLeft.gameObject.SetActive(true);
        HUDScren.Instance.LeRight.gameObject.SetActive(false);
        DestroyThis();
    }

    private void OnGirlClick()
    {
        GameManager.Instance.Detective.PositiveDirection = -1;
        GameManager.Instance.Girl.PositiveDirection = 1;
        GameManager.Instance.SetBlurOff();
        InputSystem.Instance.CanInput = true;
        HUDScren.Instance.McLeft.gameObject.SetActive(false);
        HUDScren.Instance.LeRight.gameObject.SetActive(true);
        DestroyThis();
    }
}
