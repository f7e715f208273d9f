/*
 * An ability button with charges, working in one of two modes chosen by isLeRightSpell. LeRight
 * mode spends a charge and sets both characters' PositiveDirection to 1 for AbilityTime seconds,
 * then restores the saved values. McLeft mode only arms GameManager.IsSpellUse, so InputSystem
 * resolves the next tap and calls IsUsed. ActiveSpellSlot swaps the icon for its aim and pulses it
 * every second while charges remain.
 */
using UnityEngine;
using System.Collections;

public class PlayerAbility : ButtonScaleAnimation {

    #region settings
    public bool isLeRightSpell = false;
    public float AbilityTime;
    public int Charges;
    #endregion
    #region components
        public GameObject SpellIcon;
        public GameObject SpellAim;
    #endregion

    public static System.Action OnLeRightAbilityUse;
    public static System.Action OnMcLeftAbilityClick;
    public override void OnClick()
    {
        base.OnClick();
        if (Charges < 1) { return; }
        // Raised in both modes whenever a charge exists, after base.OnClick has already animated
        // the button.
        var handler = OnMcLeftAbilityClick;
        if (handler != null)
        {
            handler();
        }
        if (isLeRightSpell)
        {
            StartCoroutine(LeRightAbility());
        }
        else
        {
            McLeftAbility();
        }
    }
    public void ActiveSpellSlot()
    {
        // Arming guarantees at least one charge.
        if (Charges < 1) { Charges = 1; }
        if(!SpellAim.gameObject.activeSelf)
        {
            SpellIcon.SetActive(false); 
            SpellAim.SetActive(true); 
        }
        StartCoroutine(PunchIcon());
    }
    public void IsUsed()
    {
        if (Charges > 0) { Charges--; }
        SpellAim.SetActive(false);
        SpellIcon.SetActive(true);
    }

    #region abilities
        private void McLeftAbility()
        {
            GameManager.Instance.IsSpellUse = true;
            // Ends the PunchIcon pulse loop and any other coroutine on this component.
            StopAllCoroutines();
        }

        private IEnumerator LeRightAbility()
        {
            Charges--; 

            SpriteRenderer renderer = SpellAim.GetComponent<SpriteRenderer>();
            StartCoroutine(Fade.ClipThisRenderer(renderer, AbilityTime));
            SpellIcon.SetActive(true);
            // Saves both directions so they can be restored when the ability expires.
            int Mc = GameManager.Instance.Detective.PositiveDirection;
            int Le = GameManager.Instance.Girl.PositiveDirection;
            GameManager.Instance.Detective.PositiveDirection = 1;
            GameManager.Instance.Girl.PositiveDirection = 1;
            yield return new WaitForSeconds(AbilityTime);
            GameManager.Instance.Detective.PositiveDirection = Mc;
            GameManager.Instance.Girl.PositiveDirection = Le;
            // The charge was taken at the start; IsUsed takes one more, so it is given back here.
            Charges++;
            IsUsed();
            // Sets the aim material's _Length property back to 1 after the timed effect.
            renderer.material.SetFloat("_Length", 1);
            Fade.PuchScale(SpellIcon);
            if (OnLeRightAbilityUse != null)
            {
                OnLeRightAbilityUse();
            }
        }
    #endregion
        /// <summary>
        /// Restarts itself each second while Charges is positive; it ends when charges run out or
        /// StopAllCoroutines is called.
        /// </summary>
        private IEnumerator PunchIcon()
        {
            yield return new WaitForSeconds(1);
            Fade.PuchScale(SpellAim);
            if (Charges > 0)
            {
                StartCoroutine(PunchIcon());
            }
        }
}
