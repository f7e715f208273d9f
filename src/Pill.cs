/*
 * When collected, calls Fade.FadeTo on its object with From and To and activates a HUD spell.
 */
using UnityEngine;

public class Pill : MonoBehaviour {
	public Color To;
	public Color From;

	private Transform tr;
	private void Start(){
		tr = transform;
	}
	public void Collect(){
		Fade.FadeTo(tr.gameObject, From, To);
		HUDScren.Instance.ActivateSpell();
	}
}
