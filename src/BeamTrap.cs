/*
 * Drives a beam trap by playing named on and off states on its Animator. It either plays them
 * directly or, when IsAutomatic, runs them in an endless on, wait, off, wait cycle through the
 * TrapWork coroutine. It subscribes to GameManager.WinAction in Start and unsubscribes on destroy,
 * so a win disables the Animator and stops the cycle. PermoDeath switches the beam off for good:
 * once _permoDead is set, On and Off return at once. IsOnNow reports IsActive, which only
 * PermoDeath and the SetActive and SetInactive helpers change, not On, Off or TrapWork.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BeamTrap : MonoBehaviour,ISwitch {
	public bool IsActive = false; // Включен ли луч
	public bool IsAutomatic;
	public float TimeDelay; // Пауза между включением и выключением
	public string TurnOffAnim;
	public string TurnOnAnim;

	private Animator anim;
	private bool _permoDead;

	private void Start(){
		GameManager.WinAction += Win;
		anim = gameObject.GetComponent<Animator>();
		if (IsAutomatic){
			if (IsActive)
				StartCoroutine("TrapWork");
		}
		else
			if (IsActive)
				On();
	}

	private void OnDestroy(){
		GameManager.WinAction -= Win;
	}

	/// <summary>
	/// Возвращает статус ловушки (вкл/выкл)
	/// </summary>
	public bool IsOnNow(){
		return IsActive;
	}
	
	/// <summary>
	/// Включить луч
	/// </summary>
	public void On(){
        if (_permoDead)
            return;
		if (IsAutomatic){
			StartCoroutine("TrapWork");
		}else{
			int hash = Animator.StringToHash(TurnOnAnim);
			anim.Play(hash); // Включаем ловушку
		}
	}

	/// <summary>
	/// Выключить луч
	/// </summary>
    public void Off(){
        if (_permoDead)
            return;
		int hash = Animator.StringToHash(TurnOffAnim);
		anim.Play(hash); // Выключаем ловушку
		if (IsAutomatic){
			StopAllCoroutines();
		}
	}

    public void PermoDeath()
    {
        SoundManager.Instance.BeamOffSound();
        // Off must run before _permoDead is set, because afterwards it would return without
        // playing the off animation.
        Off();
        _permoDead = true;
        IsActive = false;
    }

	/// <summary>
	/// "Рабочий день" ловушки
	/// </summary>
	IEnumerator TrapWork(){
		OnFromCoroutine();
		yield return new WaitForSeconds(TimeDelay);
		OffFromCoroutine();
		yield return new WaitForSeconds(TimeDelay);
		// Each cycle ends by starting a fresh TrapWork by name, which is why the name-based
		// StopCoroutine in Win and StopAllCoroutines in Off can still halt the loop.
		StartCoroutine("TrapWork");
	}

	private void OnFromCoroutine(){
		int hash = Animator.StringToHash(TurnOnAnim);
		anim.Play(hash); // Включаем ловушку
	}

	private void OffFromCoroutine(){
		int hash = Animator.StringToHash(TurnOffAnim);
		anim.Play(hash); // Выключаем ловушку
	}
	private void SetActive(){
		IsActive = true;
		// Turning the beam on also asks GameManager to check whether the level should end.
		GameManager.Instance.AskPlayersForEnd();
	}

	private void SetInactive(){
		IsActive = false;
	}

	private void Win(){
		GetComponent<Animator>().enabled = false;
		StopCoroutine("TrapWork");
	}
}
