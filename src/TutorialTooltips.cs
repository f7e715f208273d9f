/*
 * Shows a tutorial hint and later hides it. On activates the object, sets each direct child's
 * material colour to To, fades it toward From over two seconds, and schedules StartDissolve after
 * TimeToDie. StartDissolve tweens the colour to To over 1.3 seconds and deactivates the object
 * when the tween completes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialTooltips : MonoBehaviour
{
	public float TimeToDie;
	public Color To, From;
	public bool NeedToFade;

	public GameObject obj;

	IEnumerator WaitToDie()
	{
		yield return new WaitForSeconds(TimeToDie);
		StartDissolve();
	}

	#region Method

	public void On()
	{
		gameObject.SetActive(true);

		foreach (Transform trans in transform)
		{
			trans.renderer.material.color = To;
			Fade.FadeTo(trans.gameObject, To, From, 2);
		}

		StartCoroutine(WaitToDie());
        
	}

	public void StartDissolve()
    {
        iTween.ColorTo(gameObject, iTween.Hash("color", To, "time", 1.3f, "oncomplete", "FadeOut"));
    }

    void FadeOut()
    {
        gameObject.SetActive(false);
    }
	#endregion
}
