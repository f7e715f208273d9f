/*
 * Base button with empty virtual press and cancel hooks; OnClick invokes any OnClickAction
 * subscribers.
 */
using UnityEngine;
using Leap;
using System;

public class GuiButton : MonoBehaviour, IButton
{

    public Action OnClickAction;
    public virtual void OnDown()
    {

    }

     public virtual void OnCancel()
    {
    }

         public virtual void OnClick()
    {
        var action = OnClickAction;
        if (action != null) { action(); }
    }
}
