using UnityEngine;
using System.Collections;

/// <summary>
/// Активный статус ловушки всегда true, это фикс анимки стен. Бывает так, что ловушка активизируется (выключается) на время, когда на нее встает игрок
/// С этим фиксом пока "ванной" не ляжет, ловушка будет деактивированной. Тогда анимка выключит стены, вместо включения
/// </summary>
public class BlockTrap : MonoBehaviour,ISwitch{
	public bool IsActive = true;
	public float TimeDelay;
	public string TurnOffAnim;
	public string TurnOnAnim;

	private Animator _anim;
	private bool _permoDead;


	private void Start(){
		_anim = gameObject.GetComponent<Animator>();

		if (!IsActive){
			int hash = Animator.StringToHash(TurnOffAnim);
			_anim.Play(hash, -1, 1); // Выключаем ловушку
		}
	}

	public bool IsOnNow(){
		return IsActive;
	}

	public void On(){
        if (IsActive || _permoDead)
            return;

		if(!CanOn()){
			return;
		}

		int hash = Animator.StringToHash(TurnOnAnim);
		_anim.Play(hash); // Включаем ловушку
	}

	public void Off(){
        if (_permoDead)
            return;

		int hash = Animator.StringToHash(TurnOffAnim);
		_anim.Play(hash); // Выключаем ловушку
	}

    public void PermoDeath()
    {
        SoundManager.Instance.BlockOffSound();
        Off();
        _permoDead = true;
        IsActive = false;
    }

	private void SetActive(){
		IsActive = true;
	}

	private void SetInactive(){
		IsActive = false;
	}

	private bool CanOn(){
        var detective = GameManager.Instance.Detective;
        var girl = GameManager.Instance.Girl;

        var detectiveTrap = detective.MyRoom.RoomCells[detective.y].FloorCell[detective.x].Trap;
        if(detectiveTrap != null){
            var trap = detectiveTrap.GetComponent<BlockTrap>();
            if(trap != null){
                if(trap == this){
                    StartCoroutine(WaitAndOn());
                    return false;
                }
            }
        }
        var girlTrap = girl.MyRoom.RoomCells[girl.y].FloorCell[girl.x].Trap;
        if(girlTrap != null){
            var trap = girlTrap.GetComponent<BlockTrap>();
            if(trap != null){
                if(trap == this){
                    StartCoroutine(WaitAndOn());
                    return false;
                }
            }
        }

		SoundManager.Instance.BlockOnSound();
		return true;
	}

	IEnumerator WaitAndOn(){
		if(IsActive)
			yield break;

		yield return new WaitForSeconds(1);
		On();
	}
     
}
