/*
 * Shows HightLights while pressed and hides it on cancel or click, after the base hooks run.
 */
using UnityEngine;

public class SelectButton : GuiButton {
    
    public GameObject HightLights;

    public override void OnDown()
    {
        base.OnDown();
        HightLights.SetActive(true);
    }

    public override void OnCancel()
    {
        base.OnCancel();
        HightLights.SetActive(false);
    }

    public override void OnClick()
    {
        base.OnClick();
        HightLights.SetActive(false);
    }

}
