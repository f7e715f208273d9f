/*
 * Maps gameplay events to effect names set in the Inspector and plays each once through
 * AudioManager at the world origin. Every method is the same guard plus call: an empty or null
 * name, or a missing AudioManager, makes it a silent no-op. Repeated calls share AudioManager's
 * per-name cap on simultaneous copies.
 */
using System;
using Managers.Audio;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it is null for any caller that runs before this component's Start.
    /// </summary>
    public static SoundManager Instance;

    /// <summary>
    /// _Звуковые_эффекты +
    /// </summary>
    public string ButtonOn;
    public string ButtonOff;
    public string BeamOn;
    public string BeamOff;
    public string Bonus;
    public string LiftUp;
    public string LiftDown;
    public string BlockOn;
    public string BlockOff;
    public string Fall;
    public string FootSpet;
    public string Loose;
       
	// Use this for initialization
	private void Start () {
        Instance = this;
	}

    public void ButtonOnSound()
    {
        // IsNullOrEmpty also rejects null, which AudioManager.PlaySound would otherwise pass on to
        // its lookup.
        if (!String.IsNullOrEmpty(ButtonOn) && AudioManager.Instance!=null)
        {
            // Vector3.zero is where the temporary sound object is placed; this overload plays the
            // clip once and then destroys the object.
            AudioManager.Instance.PlaySound(ButtonOn, Vector3.zero);
        }
    }

    public void ButtonOffSound()
    {
        if (!String.IsNullOrEmpty(ButtonOff) && AudioManager.Instance != null)
        {
            AudioManager.Instance.PlaySound(ButtonOff, Vector3.zero);
        }
    }

    public void BeamOnSound()
    {
        if (!String.IsNullOrEmpty(BeamOn) && AudioManager.Instance != null)
        {
            AudioManager.Instance.PlaySound(BeamOn, Vector3.zero);
        }
    }

    public void BeamOffSound()
    {
        if (!String.IsNullOrEmpty(BeamOff) && AudioManager.Instance != null)
        {
            AudioManager.Instance.PlaySound(BeamOff, Vector3.zero);
        }
    }

    public void BonusSound()
    {
        if (!String.IsNullOrEmpty(Bonus) && AudioManager.Instance != null)
        {
            AudioManager.Instance.PlaySound(Bonus, Vector3.zero);
        }
    }

    public void LiftUpSound()
    {
        if (!String.IsNullOrEmpty(LiftUp) && AudioManager.Instance != null)
        {
            AudioManager.Instance.PlaySound(LiftUp, Vector3.zero);
        }
    }

    public void LiftDownSound()
    {
        if (!String.IsNullOrEmpty(LiftDown) && AudioManager.Instance != null)
        {
            AudioManager.Instance.PlaySound(LiftDown, Vector3.zero);
        }
    }

    public void BlockOnSound()
    {
        if (!String.IsNullOrEmpty(BlockOn) && AudioManager.Instance != null)
        {
            AudioManager.Instance.PlaySound(BlockOn, Vector3.zero);
        }
    }

    public void BlockOffSound()
    {
        if (!String.IsNullOrEmpty(BlockOff) && AudioManager.Instance != null)
        {
            AudioManager.Instance.PlaySound(BlockOff, Vector3.zero);
        }
    }

    public void FallSound()
    {
        if (!String.IsNullOrEmpty(Fall) && AudioManager.Instance != null)
        {
            AudioManager.Instance.PlaySound(Fall, Vector3.zero);
        }
    }

    public void FootSpetSound()
    {
        if (!String.IsNullOrEmpty(FootSpet) && AudioManager.Instance != null)
        {
            // Rapid repeated calls beyond the clip's SimulPlayCount are dropped by AudioManager
            // until earlier copies finish.
            AudioManager.Instance.PlaySound(FootSpet, Vector3.zero);
        }
    }

    public void LooseSound()
    {
        if (!String.IsNullOrEmpty(Loose) && AudioManager.Instance != null)
        {
            // Plays nothing while sounds are switched off, because AudioManager checks
            // SoundsEnable before the lookup.
            AudioManager.Instance.PlaySound(Loose, Vector3.zero);
        }
    }

}
