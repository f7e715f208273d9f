/*
 * Win popup. Create instantiates GameManager.WinGUI once, calls Init and stores the instance. Init
 * computes and counts up the score, subscribes the three buttons, shows stars for StartPicked,
 * clears the try counter and saves an improved star result with an unlock flag. Each button plays
 * EndAnimation and queues a scene load in _currAction, which DestroyPoopup runs before destroying
 * the popup.
 */
using UnityEngine;
using System;
using System.Collections;

public class ScorePopup : MonoBehaviour {
    #region components
        public GameObject FirstStar;
        public GameObject SecondStar;
        public GameObject ThirdStar;
        public Transform NexHightScore;
        public GuiButton LevelSelect;
        public GuiButton Replay;
        public GuiButton NextLevel;
        public TextMesh ScoreText;
        public AnimationClip EndAnimation;
    #endregion

    #region properties
        private Action _currAction;
        private static ScorePopup _instance;
        public static ScorePopup Instance
        {
            get { return _instance; }
        }
        private float _delay = 0.3f;
        private int _winScore = 2000;
    #endregion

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
            if (NextLevel != null)
            {
                NextLevel.OnClickAction -= OnNextLevel;
            }
        }

    #region building and initing
        public static void Create()
        {
            if (Instance != null)
            {
                return;
            }
            ScorePopup newInstance = Instantiate(GameManager.Instance.WinGUI) as ScorePopup;
            if (newInstance == null) { return; }
            newInstance.Init();
            _instance = newInstance;
        }
        public void Init()
        {
            if(NexHightScore != null)
            {
                NexHightScore.gameObject.SetActive(false);
            }
            if (ScoreText.gameObject != null)
            {
                int triesCount = PlayerPrefs.GetInt("LevelTry" + Application.loadedLevel);
                // Remaining tries times 500 plus 1000 per star picked. A stored count of 1 with 2
                // stars gives 2000 + 2*500 + 2*1000 = 5000; with no losses and no stars the score
                // is 3500.
                triesCount = 3 - triesCount;
                int score = _winScore + triesCount * 500 +  GameManager.Instance.StartPicked * 1000;
                // All terms are multiples of 125, so the counter's final step lands exactly on the
                // score.
                StartCoroutine(ScoreCounter(score));
            }
            if(Replay != null)
            {
                Replay.OnClickAction += OnReplay;
            }
            if (LevelSelect != null)
            {
                LevelSelect.OnClickAction += OnLevelSelect;
            }
            if (NextLevel != null)
            {
                NextLevel.OnClickAction += OnNextLevel;
            }
            if(FirstStar != null && SecondStar != null && ThirdStar != null)
            {
                switch (GameManager.Instance.StartPicked)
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
            
            // Clearing the counter means a replay starts with no recorded losses.
            PlayerPrefs.DeleteKey("LevelTry" + Application.loadedLevel);
            string winDesc = PlayerPrefs.GetString("Win" + Application.loadedLevel);
            int curStarCount = string.IsNullOrEmpty(winDesc) ? 0 : (int) (Char.GetNumericValue(winDesc[winDesc.Length - 1]));
            // Saves only an improvement. "Level{scene}" is set to 1 so the level-select tile for
            // this scene animates next time, and "Win{scene}" becomes "old|new", for example
            // "1|3".
            if (curStarCount < GameManager.Instance.StartPicked)
            {
                PlayerPrefs.SetInt("Level" + Application.loadedLevel, 1);
                // Clamping to 3 keeps the stored count a single digit; it happens after the star
                // display, which shows nothing for counts above 3.
                if (GameManager.Instance.StartPicked > 3)
                {
                    GameManager.Instance.StartPicked = 3;
                }
                PlayerPrefs.SetString("Win" + Application.loadedLevel, curStarCount + "|" + GameManager.Instance.StartPicked);
            }
        } 
        #endregion
        /// <summary>
        /// Waits half a second, then steps the text by 125 each frame, taking 41 frames to reach
        /// 5000.
        /// </summary>
        IEnumerator ScoreCounter(int score)
        {
            yield return new WaitForSeconds(0.5f);
            for (int i = 0; i <= score; i+= 125)
            {
                ScoreText.text = i.ToString();
                yield return new WaitForEndOfFrame();
            }
        }

    #region button actions
        private void OnLevelSelect()
        {
            GetComponent<Animation>().Play(EndAnimation.name);
            _currAction = () => { Application.LoadLevel(1); };
        }

        private void OnReplay()
        {
            GetComponent<Animation>().Play(EndAnimation.name);
            _currAction = () => { Application.LoadLevel(Application.loadedLevel); };
        }
        private void DestroyPoopup()
        {
            if(_currAction != null)
            {
                _currAction();
            }
            Destroy(gameObject);
        }
        private void OnNextLevel()
        {
            GetComponent<Animation>().Play(EndAnimation.name);
            // Loads the next scene when it exists; after the last scene it returns to scene 1.
            if(Application.levelCount > (Application.loadedLevel + 1))
            {
                _currAction = () => { Application.LoadLevel(Application.loadedLevel + 1); };
            }
            else
            {
                _currAction = () => { Application.LoadLevel(1); };
            }
            
        }

        #endregion
    
}
