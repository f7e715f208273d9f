/*
 * Animates ScaleObject like a pressed button. A press shrinks it toward scaleValue with an elastic
 * ease, and a release or cancel springs it back from scaleValue to 1. OnDown, OnClick and OnCancel
 * only pick animationState and reset t; FixedUpdate then advances t by the fixed timestep and
 * applies ElasticEaseOut over half of animationTime. OnEnable and OnDisable show or hide
 * activeBack, and disabling also restores full scale.
 */
using UnityEngine;

public class ButtonScaleAnimation : GuiButton {

    #region components
        public GameObject ScaleObject;
    #endregion
    #region settings
        public float animationTime = 1;
        public float scaleValue = 0.7f;
    #endregion
    #region settings

    public GameObject activeBack;
    #endregion
    #region properties
            
            /// <summary>
            /// 0 is idle, 1 is pressing down and 2 is springing back; only the input overrides and
            /// FixedUpdate change it.
            /// </summary>
            private int animationState = 0;
            /// <summary>
            /// Seconds spent in the current state; every input callback restarts it at 0 so each
            /// ease begins from its start value.
            /// </summary>
            private float t = 0;
            private float currentScale = 1;
    #endregion

    public override void OnClick()
    {
        base.OnClick();
        animationState = 2;
        t = 0;
        currentScale = scaleValue;
    }

    public override void OnDown()
    {
        base.OnDown();
        animationState = 1;
        t = 0;

    }
	
	private void FixedUpdate () {
        switch (animationState)
        {
            case 1:
                // Eases from 1 by a change of -(1 - scaleValue), so with scaleValue 0.7 the scale
                // heads toward 0.7; after half of animationTime it stops writing and holds the
                // pressed size until release or cancel.
                currentScale = ElasticEaseOut(t, 1f, -(1 - scaleValue), animationTime / 2); 
                if(t < animationTime / 2)
                {
                    Vector3 newScale = Vector3.one * currentScale;
                    if(ScaleObject)
                    {
                        ScaleObject.transform.localScale = newScale;
                    }
                    t += Time.fixedDeltaTime;
                }
                break;
            case 2:
                currentScale = ElasticEaseOut(t, scaleValue, 1f - scaleValue, animationTime / 2);
                if (t < animationTime / 2)
                {
                    Vector3 newScale = Vector3.one * currentScale;
                    if (ScaleObject)
                    {
                        ScaleObject.transform.localScale = newScale;
                    }
                    t += Time.fixedDeltaTime;
                }
                else
                {
                    // When the spring-back time is up, the state goes idle and the scale is set to
                    // exactly 1, dropping whatever the elastic curve last produced.
                    animationState = 0;
                    if (ScaleObject)
                    {
                        ScaleObject.transform.localScale = Vector3.one;
                    }
                }
                break;
            default:
                break;

        }
	}
    public float ElasticEaseOut(float currentTime, float startValue, float finalValue, float durationElastic)
    {
        // Turns currentTime into a 0..1 fraction of the duration and returns start plus change
        // exactly when that fraction is 1. Otherwise the result is change * 2^(-10u) * sin((u*d -
        // s) * 2π / p) + change + start, with p = 0.3d and s = p/4. At u = 0 the sine is sin(-π/2)
        // = -1, giving start (1 for start 1, change -0.3); as u grows the decaying term oscillates
        // toward start + change (0.7).
        if ((currentTime = currentTime / durationElastic) == 1) {
            return startValue + finalValue;
        }

        float p = durationElastic * 0.3f;
        float s = p /  4;

        return (float)(finalValue * System.Math.Pow(2,-10 * currentTime) * System.Math.Sin( ( currentTime * durationElastic - s) * (2 * System.Math.PI) / p) + finalValue + startValue);
    }
    public override void OnCancel()
    {
        base.OnCancel();
        animationState = 2;
        t = 0;
        currentScale = scaleValue;
    }
    /// <summary>
    /// Restores full scale so a button hidden in the middle of a press reappears unshrunk.
    /// </summary>
    private void OnDisable()
    {
        if(ScaleObject)
        {
            ScaleObject.transform.localScale = Vector3.one;
        }
        if (activeBack)
        {
            activeBack.SetActive(false);
        }
    }
    private void OnEnable()
    {
        if(activeBack)
        {
            activeBack.SetActive(true);
        }
    }
}
