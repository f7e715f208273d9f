/*
 * A level-select tile for scene LevelNumber + 1. Start shows the number, reads "Level{n}" to
 * decide between locked, fresh result and already shown, and reads "Win{n}" for old and new star
 * counts. A fresh result plays the star fizz animation; otherwise the stars are set statically.
 * Clicking an unlocked tile shows Loading and loads the scene after a third of animationTime.
 */
using UnityEngine;
using System.Collections;

public class LevelLoadButton : ButtonScaleAnimation {

    public int LevelNumber;
    public TextMesh Text; 
    public GameObject NormalBack;
    public GameObject BlockedBack;
    public GameObject FirstStar;
    public GameObject SecondStar;
    public GameObject ThirdStar;

    private bool _isBlocked = false;
    private int _starCount;
    private int _currentAnimStarCount;
    private int _oldStarCount;
    public GameObject StarFizzOne;
    public GameObject StarFizzTwo;
    public GameObject StarFizzThree;
    public GameObject Loading;
	void Start () {
        if (Text != null)
        {
            Text.text = LevelNumber.ToString();
        }
        // Only the tile with LevelNumber 1 does this, unlocking scene 2 by default the first time
        // it is seen.
        if((LevelNumber+1) == 2 && !PlayerPrefs.HasKey("Level" + (LevelNumber + 1)))
        {
            PlayerPrefs.SetInt("Level" + (LevelNumber + 1), 1);
        }
        if (NormalBack == null || BlockedBack == null) {return;}
        // 0 or missing means locked, 1 means unlocked with stars not yet animated, and any other
        // nonzero value means shown statically; StartFizz writes 2.
        int isBlockingMenu = PlayerPrefs.GetInt("Level" + (LevelNumber + 1));
        if (isBlockingMenu != 0)
        {
            NormalBack.SetActive(true);
        }
        else 
        {
            _isBlocked = true;
            Text.gameObject.SetActive(false);
            BlockedBack.SetActive(true);
        }
        string winDesc = PlayerPrefs.GetString("Win" + (LevelNumber + 1));
        // ScorePopup stores "old|new", so "1|3" gives _oldStarCount 1 from the first character and
        // _starCount 3 from the last. Only single digits are read.
        _oldStarCount = string.IsNullOrEmpty(winDesc) ? 0 : (int)(char.GetNumericValue(winDesc[0]));
        _starCount = string.IsNullOrEmpty(winDesc) ? 0 : (int)(char.GetNumericValue(winDesc[winDesc.Length - 1]));
        if (isBlockingMenu == 1)
        {
            StartFizz();
        }
        else
        {
            // Counts outside 0..3 leave the stars as the scene has them.
            switch (_starCount)
            {
                case 0:
                    FirstStar.SetActive(false);
                    SecondStar.SetActive(false);
                    ThirdStar.SetActive(false);
                    break;
                case 1:
                    FirstStar.SetActive(true);
                    SecondStar.SetActive(false);
                    ThirdStar.SetActive(false);
                    break;
                case 2:
                    FirstStar.SetActive(true);
                    SecondStar.SetActive(true);
                    ThirdStar.SetActive(false);
                    break;
                case 3:
                    FirstStar.SetActive(true);
                    SecondStar.SetActive(true);
                    ThirdStar.SetActive(true);
                    break;
                default:
                    break;
            }
        }
	}

    private void StartFizz()
    {
        // With no stars it returns before writing 2, so the key stays 1 and the check repeats on
        // the next visit.
        if (_starCount == 0) { return; }
        _currentAnimStarCount = 1;
        StartCoroutine(Fizz());
        PlayerPrefs.SetInt("Level" + (LevelNumber + 1), 2);

    }
    /// <summary>
    /// Each star up to _starCount is turned on; the fizz effect and one-second wait play only for
    /// stars beyond _oldStarCount. For old 1 and new 3, the first star appears plainly, and the
    /// second and third fizz.
    /// </summary>
    IEnumerator Fizz()
    {
        FirstStar.SetActive(true);
        SoundManager.Instance.BonusSound();
        if (_oldStarCount < 1)
        {
            StarFizzOne.SetActive(true);
            yield return new WaitForSeconds(1);
        }
        if (_currentAnimStarCount == _starCount)
        {
            yield break;
        }
        _currentAnimStarCount++;
        SecondStar.SetActive(true);
        if (_oldStarCount < 2)
        {
            StarFizzTwo.SetActive(true);
            yield return new WaitForSeconds(1);
        }
        if (_currentAnimStarCount == _starCount)
        {
            yield break;
        }
        _currentAnimStarCount++;
        StarFizzThree.SetActive(true);
        ThirdStar.SetActive(true);
    }

    public override void OnClick()
    {
        base.OnClick();
        // base.OnClick has already run, so a locked tile still animates and raises OnClickAction.
        if (_isBlocked) {return; }
        if (Loading != null)
        {
            Loading.SetActive(true);
        }
        StartCoroutine(WaitAndClick());
    }

    public IEnumerator WaitAndClick()
    {
        // The delay lets part of the spring-back animation show before the scene changes.
        yield return new WaitForSeconds(animationTime/3);
        Application.LoadLevel(LevelNumber + 1);
    }

    public override void OnCancel()
    {
        base.OnCancel();
    }

    public override void OnDown()
    {
        base.OnDown();
    }
}
