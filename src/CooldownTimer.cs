/*
 * Spins the Arrow transform through one full turn over TimeToComplete seconds and then destroys
 * its own GameObject. A level win stops the spin where it is.
 */
using UnityEngine;
using System.Collections;

public class CooldownTimer : MonoBehaviour {

	public Transform Arrow;
	public float TimeToComplete = 3; // Время выполнения
	private Vector3 rotation;

	private void Start(){
		StartCoroutine(RadialProgress(TimeToComplete));
		GameManager.WinAction += OnLevelStop;
	}

	private void OnDestroy(){
		GameManager.WinAction -= OnLevelStop;
	}

	private void OnLevelStop(){
		StopAllCoroutines();
	}

	IEnumerator RadialProgress(float time){
		rotation = Vector3.zero;
		float rate = 1 / time;
		float i = 0;
		while (i < 360){
			// i gains 360 degrees per TimeToComplete seconds. With TimeToComplete 3 and a 1/60 s
			// frame, each frame adds 2 degrees, so the loop ends after about 180 frames.
			i += Time.deltaTime * rate * 360;
			rotation.z = 360-i;
			yield return new WaitForEndOfFrame();
			Arrow.rotation = Quaternion.Euler(rotation);
		}
		Destroy(gameObject);
	}
}
