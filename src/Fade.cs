/*
 * Extension helpers that run iTween colour and scale tweens on a GameObject, plus a coroutine that
 * lowers a sprite material's _Length shader value over a given time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Класс заменяет анимации для объектов:
/// PuchScale - растягивает объект на заданное значение 
/// FadeTo - делает переход из текущего цвета в цвет to 
/// </summary>
public static class Fade
{
    public static void FadeTo(this GameObject go, Color from, Color to)
    {
        // The tween starts from the object's current colour because from is not passed on.
        iTween.ColorTo(go, iTween.Hash("color", to, "time", 1f));
    }

    public static void FadeTo(this GameObject go, Color from, Color to, float time)
    {
        iTween.ColorTo(go, iTween.Hash("color", to, "time", time));
    }

    public static void PuchScale(this GameObject go)
    {
        Vector3 t = new Vector3(1.1f, 1.1f, 1.1f);
        iTween.PunchScale(go, t, 1.0f);
    }

    public static IEnumerator ClipThisRenderer(this SpriteRenderer sr, float time)
    {
        const string lengthName = "_Length";
        float currentValue = 0.620f;
        // The step is fixed from the first frame's deltaTime. At a steady 0.02 s frame and time 1
        // s, each step is 0.0051, for about 0.255 in total from 0.620.
        float delta = (0.255f * Time.deltaTime) / time;
        while (time > 0)
        {
            currentValue -= delta;
            sr.material.SetFloat(lengthName, currentValue);
            time -= Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }
}
