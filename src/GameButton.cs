/*
 * A floor button that switches a list of linked objects implementing ISwitch, each toward the
 * state given for it in SwitchState. On plays the pressed animation and drives every link toward
 * its SwitchState entry, playing the matching SoundManager sound. Off waits until neither player
 * character stands on the button's cell, then plays the released animation and drives the links
 * the other way. When IsAutomatic, pressing starts WorkProcess, which shows a CooldownTimer above
 * the button and releases it after TimeDelay, waiting again while a character is still on it. A
 * level win stops every pending coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameButton : MonoBehaviour,ISwitch{
	//Эти поляи есть в ловушках
	public List<Transform> OnSwitch; // Что выключать/включать (ловушки должны быть привязаны к кнопке)
	/// <summary>
	/// Parallel to OnSwitch: entry j is the state OnSwitch[j] should take while the button is
	/// pressed, so it needs at least as many entries as OnSwitch.
	/// </summary>
	public List<bool> SwitchState;
	public bool IsOn = true;
	public bool IsAutomatic;
	public float TimeDelay;

	//Здесь animation clip - это просто запись на таймлайне тех заранее заготовленых анимаций, которые надо проигрывать.
	//анимация "зажатой" клавиши
	public string OnAnimation;
	//анимация отжатой кнопки.
	public string OffAnimation;
	//если задано true, то при срабатывании данной кнопки лучи не включаются
	public bool DontOnWhenOff;
	private Animator anim;

	private void Start(){
		anim = GetComponent<Animator>();
		GameManager.WinAction += OnLevelStop;

		if (IsOn){
			int hashOn = Animator.StringToHash(OnAnimation);
			// Normalized time 1 starts the pressed animation at its end, so a button that begins
			// on appears pressed without animating.
			anim.Play(hashOn, -1, 1);
		}
	}
#region Timer
	private void OnDestroy(){
		GameManager.WinAction -= OnLevelStop;
	}

	#endregion


	/// <summary>
	/// При вызове функции включает нужные ловушки и проигрывает нужную анимацию
	/// </summary>
    public void On()
    {
        // если лучи не привязаны или деактивированы
        if (OnSwitch == null ||
            OnSwitch.Count == 0 ||
            OnSwitch[0] == null)
        {
            // Only the first entry is checked, so a list whose first link is unset counts as
            // having no links and the press is ignored.
            return;
        }

        IsOn = true;
        int hashOn = Animator.StringToHash(OnAnimation);
        anim.Play(hashOn); // Включаем нужную анимацию

        
        if (OnSwitch != null)
        {
            for (int j = 0; j < OnSwitch.Count; j++)
            {

                // Each linked object needs a component implementing ISwitch, and GetComponent
                // returns the first such component.
                var switcher = OnSwitch[j].gameObject.GetComponent(typeof(ISwitch)) as ISwitch;
                // Three cases per link. A link meant to be on that reports off is switched on. An
                // automatic beam meant to be off is stopped even when it reports off, because
                // BeamTrap.IsOnNow returns IsActive, which its cycle does not change. Any other
                // link meant to be off that reports on is switched off.
                if (SwitchState[j] && !switcher.IsOnNow())
                {
                    switcher.On();
                    if (switcher is BlockTrap)
                    {
                        SoundManager.Instance.BlockOnSound();
                    }
                    else if (switcher is BeamTrap)
                    {
                        SoundManager.Instance.BeamOnSound();
                    }
                }
                else if (!SwitchState[j] && switcher is BeamTrap && (switcher as BeamTrap).IsAutomatic)
                {
                    SoundManager.Instance.BeamOffSound();
                    switcher.Off();
                }
                else if (!SwitchState[j] && switcher.IsOnNow())
                {
                    if (switcher is BlockTrap)
                    {
                        SoundManager.Instance.BlockOffSound();
                    }
                    else if (switcher is BeamTrap)
                    {
                        SoundManager.Instance.BeamOffSound();
                    }
                    switcher.Off();
                }
            }
        }


        if (IsAutomatic)
        {
            StartCoroutine(WorkProcess());
        }
    }
		
	private void OnLevelStop(){
		StopAllCoroutines();
	}

	IEnumerator WorkProcess()
	{
		// The cast gives null if CooldownObject is not a CooldownTimer; then no timer is placed,
		// but the wait still runs.
		var cooldown = Instantiate(GameManager.Instance.CooldownObject) as CooldownTimer;
		if (cooldown != null){
			// Setting this right after Instantiate works because the timer's Start, which reads
			// TimeToComplete, runs later, before its first frame update.
			cooldown.TimeToComplete = TimeDelay;
			Vector3 pos = transform.position;
			pos.y++;
			cooldown.transform.position = pos;
		}
		yield return new WaitForSeconds(TimeDelay);

		// A false result means a character is standing on this button, so the press holds and the
		// wait restarts with a new timer. Otherwise the button releases.
		if (!NeedToOn()) {
			StartCoroutine (WorkProcess ());
		} else {
			Off ();
		}
	}

	/// <summary>
	/// При вызове функции выключает нужные ловушки и проигрывает нужную анимацию
	/// </summary>
	public void Off(){
		// Release is deferred while a character is on the button. OffIfNoPlayer rechecks once a
		// second and calls Off again once the cell is free.
		if (!NeedToOn ()) {
			StartCoroutine(OffIfNoPlayer());
            return;
		}
		SoundManager.Instance.ButtonOffSound();
		int hashOff = Animator.StringToHash(OffAnimation);
		anim.Play(hashOff); // Включаем нужную анимацию
		
		for (int j = 0; j < OnSwitch.Count; j++){
			var switcher = OnSwitch[j].GetComponent(typeof(ISwitch)) as ISwitch;
			// Release reverses the press. Links pressed on that report on are switched off. Links
			// pressed off that report off are switched back on unless DontOnWhenOff is set.
			// Automatic beams meant to be on that report off are also stopped.
			if (SwitchState[j] && switcher.IsOnNow()){
				switcher.Off();
				if(switcher is BeamTrap){
					SoundManager.Instance.BeamOffSound();
				}
			}
			else{		
				if (!SwitchState[j] && !switcher.IsOnNow()){
					if (DontOnWhenOff) continue;
					switcher.On();
					if(switcher is BeamTrap){
						SoundManager.Instance.BeamOnSound();
					}
				}
				if(switcher is BeamTrap && (switcher as BeamTrap).IsAutomatic && SwitchState[j]){
					switcher.Off();
					if(switcher is BeamTrap){
						SoundManager.Instance.BeamOffSound();
					}
				}
			}
		}
	}

    public void PermoDeath()
    {

    }

    void SetActive()
    {
        IsOn = true;
    }

    void SetInactive()
    {
        IsOn = false;

    }

	/// <summary>
	/// Returns false exactly when the detective or the girl stands on a cell whose Trap object
	/// carries this GameButton. Callers treat true as permission to release.
	/// </summary>
	private bool NeedToOn()
    {
        var detective = GameManager.Instance.Detective;
        var girl = GameManager.Instance.Girl;

        // Each character's room grid is indexed by row y and then column x.
        var detectiveTrap = detective.MyRoom.RoomCells[detective.y].FloorCell[detective.x].Trap;
        if (detectiveTrap != null)
        {
            var trap = detectiveTrap.GetComponent<GameButton>();
            if (trap != null)
            {
                if (trap == this)
                {
                    return false;
                }
            }
        }
        var girlTrap = girl.MyRoom.RoomCells[girl.y].FloorCell[girl.x].Trap;
        if (girlTrap != null)
        {
            var trap = girlTrap.GetComponent<GameButton>();
            if (trap != null)
            {
                if (trap == this)
                {
                    return false;
                }
            }
        }
        
        return true;
    }

	IEnumerator OffIfNoPlayer(){
		yield return new WaitForSeconds(1);
		if (NeedToOn()) {
			Off ();
		} else {
			StartCoroutine (OffIfNoPlayer ());
		}
	}

	public bool IsOnNow(){
		return IsOn;
	}
}
