/*
 * Loss popup. Create instantiates GameManager.LooseGUI unless an instance has already started.
 * Start registers the instance, subscribes the buttons and counts this failure under
 * "LevelTry{scene}": counts 0 to 2 are incremented, and a count above 2 is deleted and scene 1
 * loaded. Each button plays EndClip and stores a scene load in _curAction, which DestroyPopup runs
 * before destroying the popup.
 */
using UnityEngine;
using System;

public class LoosePopup : MonoBehaviour {
    #region buttons
        public GuiButton LevelSelect;
        public GuiButton Replay;
    #endregion

    public AnimationClip EndClip;
    private Action _curAction;
    #region properties
    public static bool IsCreated = false;
    private static LoosePopup _instance;
    public static LoosePopup Instance
    {
        get { return _instance; }
    }
    #endregion

    #region standard methods
    private void Start()
    {
        _instance = this;
        if(Replay != null)
        {
            Replay.OnClickAction += OnReplay;
        }
        if(LevelSelect != null)
        {
            LevelSelect.OnClickAction += OnLevelSelect;
        }
        // Example: a stored count of 2 becomes 3; on the next loss the count of 3 is cleared and
        // play returns to scene 1.
        int tryCount = PlayerPrefs.GetInt("LevelTry" + Application.loadedLevel);
        if (tryCount > 2)
        {
            if(PlayerPrefs.HasKey("Win" + Application.loadedLevel))
            {
                PlayerPrefs.DeleteKey("LevelTry" + Application.loadedLevel);
                Application.LoadLevel(1);
                return;
            }
            PlayerPrefs.DeleteKey("LevelTry" + Application.loadedLevel);
            Application.LoadLevel(1);
        }
        else
        {
            PlayerPrefs.SetInt("LevelTry" + Application.loadedLevel, tryCount + 1);
        }
    }

    private void OnDestroy()
    {
        if (Replay != null)
        {
            Replay.OnClickAction -= OnReplay;
        }
        if (LevelSelect != null)
        {
            LevelSelect.OnClickAction -= OnLevelSelect;
        }
    }
    #endregion
    #region building and initing
    public static void Create()
    {
        // Instance is assigned only in Start, so it is null until a created popup has started.
        if (Instance != null)
        {
            return;
        }
        IsCreated = true;
        Instantiate(GameManager.Instance.LooseGUI);
    }
    private void Init()
    {
    }
    #endregion
    #region button actions
    private void OnLevelSelect()
    {
        GetComponent<Animation>().Play(EndClip.name);
        // The load is deferred into _curAction so EndClip can play before DestroyPopup runs it.
        _curAction = () => { Application.LoadLevel(1); } ;
    }
    private void OnReplay()
    {
        GetComponent<Animation>().Play(EndClip.name);
        _curAction = () => { Application.LoadLevel(Application.loadedLevel); };
    }
    private void DestroyPopup()
    {
        if (_curAction != null)
        {
            _curAction();
        }
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }
    #endregion

}
