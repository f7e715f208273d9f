/*
 * Comic popup that mutes music and fades its left panels in one by one, then its right panels,
 * from the From colour to the To colour. Pressing either button fades the background in and loads
 * scene 1 after 2.5 seconds. A static instance keeps Create from spawning a second copy.
 */
using Managers.Audio;
using UnityEngine;
using System.Collections;

public class ComicsPopup : MonoBehaviour
{

    public float Delay;
    public Color To;
    public Color From;
    public GameObject[] LeftPart;
    public GameObject[] RightPart;
    public GuiButton LeftButton;
    public GuiButton RightButton;
    public GameObject WhatBack;

	private static ComicsPopup _instance;

	public static ComicsPopup Instance {
		get { return _instance; }
	}

	public static void Create()
	{
		if (Instance != null) return;
		var newPopup = Instantiate(GameManager.Instance.Comix) as ComicsPopup;
		if (newPopup == null) return;
		_instance = newPopup;
		newPopup.Init();
	}


    public void Init()
    {
        AudioManager.Instance.MusicEnable = false;
        StartCoroutine(PartSpawn(LeftPart));
        LeftButton.OnClickAction += LeftClick;
        RightButton.OnClickAction += RightClick;
        // Every panel and the background start at From; RightPart is indexed over LeftPart's
        // range, so it needs at least as many entries.
        for (int i = 0; i < LeftPart.Length; i++)
        {
            LeftPart[i].renderer.material.color = From;
            RightPart[i].renderer.material.color = From;
        }
        WhatBack.renderer.material.color = From;
    }

    void OnDisable()
    {
        LeftButton.OnClickAction -= LeftClick;
        RightButton.OnClickAction -= RightClick;
    }

    private IEnumerator PartSpawn(GameObject[] part)
    {
        if (part == null || part.Length < 1)
        {
            yield break;
        }
        yield return new WaitForSeconds(0.8f);
        for (int i = 0; i < part.Length; i++)
        {
            part[i].renderer.material.color = From;
            Fade.FadeTo(part[i], From, To);
            yield return new WaitForSeconds(Delay);
        }
        // This compares array references: the left pass chains into the right pass, and the right
        // pass ends the chain instead of starting itself again.
        if (part != RightPart)
        {
            StartCoroutine(PartSpawn(RightPart));
        }
    }

    private void SetColor(GameObject obj)
    {
        iTween.ColorTo(obj, iTween.Hash("color", To, "time", Delay));
    }

    private void LeftClick()
    {
        StartCoroutine(ShowLastPage());
    }

    private void RightClick()
    {
        StartCoroutine(ShowLastPage());
    }

    private IEnumerator ShowLastPage()
    {
        Fade.FadeTo(WhatBack, From, To);
        yield return new WaitForSeconds(2.5f);
        Application.LoadLevel(1);
    }
}
