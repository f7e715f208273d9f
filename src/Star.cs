/*
 * When collected, flies to GameManager's StarFlyPos with iTween over Time seconds using easeType,
 * and destroys itself when the move completes.
 */
using UnityEngine;

public class Star : MonoBehaviour {
	public float Time;
	public iTween.EaseType easeType;

	private Transform tr;
	private void Start(){
		tr = transform;
	}
	public void Collect(){
		Vector3 targetPos = GameManager.Instance.StarFlyPos.position;
		iTween.MoveTo(tr.gameObject, iTween.Hash("position", targetPos, "time", Time, "easetype", easeType, "oncomplete", "EndAction"));
	}

	private void EndAction(){
		Destroy(tr.gameObject);
	}
}
