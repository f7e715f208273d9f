/*
 * Turns mouse and keyboard input into button presses, swipes and spell targeting. A mouse-down
 * raycasts through GuiCamera and presses the IButton it hits, and holding then dragging off that
 * button cancels it. On mouse-up the held button is clicked, or, if a spell is armed, the click is
 * resolved against traps through this object's camera. A drag longer than 20 pixels becomes a
 * swipe direction broadcast through the static MoveAction, and so do the Right, Left, Up and Down
 * input buttons. CanInput gates only those MoveAction broadcasts.
 */
using UnityEngine;
using System;

public class InputSystem : MonoBehaviour {
    public bool CanInput = true;
    public Camera GuiCamera;
    public static Action<MoveType> MoveAction;

    #region properties
                private static InputSystem instance;
                private Vector3 startMousePos;
                /// <summary>
                /// Button pressed by the last mouse-down; it stays set across frames until a
                /// drag-off cancel or a mouse-down on empty space clears it.
                /// </summary>
                private IButton _collidedComponent;
                private Ray _ray;
                private RaycastHit _raycastHit;
                private MoveType currentType;
                public static InputSystem Instance
                {
                    get { return instance; }
                }
    #endregion
    private void OnMoveAction()
    {
        if (!CanInput)
        {
            return;
        }
        var handler = MoveAction;
        if (handler != null)
        {
            handler(currentType);
        }
    }

    private void Awake()
    {
        instance = this;
        CanInput = true;
        if (camera != null)
        {
            // Widens the orthographic view slightly, only when this object has a camera.
            camera.orthographicSize += 0.002f;
        }
    }
    void Update()
    {
        // LeftControl+G wipes all PlayerPrefs; LeftControl+M calls PermoDeath on every BeamTrap
        // and BlockTrap in the scene.
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.G))
        {
            PlayerPrefs.DeleteAll();
        }
        if(Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.M))
        {
            var allObj = GameObject.FindObjectsOfType<GameObject>();

            foreach (var itemGO in allObj)
            {
                var beamTrap = itemGO.GetComponent<BeamTrap>();
                if (beamTrap != null) { beamTrap.PermoDeath(); }
                var blockTrap = itemGO.GetComponent<BlockTrap>();
                if (blockTrap != null) { blockTrap.PermoDeath();  }
            }
        }

        if (Input.GetMouseButtonDown(0)) { startMousePos = Input.mousePosition; RaycastButtons(new Vector2(Input.mousePosition.x, Input.mousePosition.y));}
        
        // The swipe goes to an axis only when that axis carries over 70% of the straight-line
        // distance. Dragging by (100, 30) gives distance ≈104.4 and threshold ≈73.1, so the result
        // is Right. Dragging by (100, 100) gives threshold ≈99; Right is set first and then Up
        // overrides it, because the vertical test runs second. If neither axis passes, the
        // previous currentType is broadcast again.
        if (Input.GetMouseButtonUp(0) && Vector3.Distance(startMousePos, Input.mousePosition) > 20)
        {
            float distance = Vector3.Distance(startMousePos, Input.mousePosition);
            Vector3 curMousePos = Input.mousePosition;
            float displ = curMousePos.x - startMousePos.x;
            if (displ > 0 && displ > distance * 0.7f)
            {
                currentType = MoveType.Right;

            }
            else if(Mathf.Abs(displ) > distance * 0.7f)
            {
                currentType = MoveType.Left;
            }
            displ = curMousePos.y - startMousePos.y;
            if (displ > 0 && displ > distance * 0.7f)
            {
                currentType = MoveType.Up;
            }
            else if(Mathf.Abs(displ) > distance * 0.7f)
            {
                currentType = MoveType.Down;
            }
            OnMoveAction();
        }
        // One mouse-up can both broadcast a swipe and click a button; the spell branch runs only
        // when no button is held.
        if (Input.GetMouseButtonUp(0) && _collidedComponent != null)
        {
            _collidedComponent.OnClick();
        }
        else if (Input.GetMouseButtonUp(0) && GameManager.Instance.IsSpellUse)
        {
            TryUseSpell();
        }

        // Re-checks the pointer every frame while the button is held, so sliding off the pressed
        // button cancels it.
        if (Input.GetMouseButton(0) && _collidedComponent != null) { CheckUpselectButton(new Vector2(Input.mousePosition.x, Input.mousePosition.y)); }

        if (Input.GetButtonUp("Right"))
        {
            currentType = MoveType.Right;
            OnMoveAction();
        }
        if (Input.GetButtonUp("Left"))
        {
            currentType = MoveType.Left;
            OnMoveAction();
        }
        if (Input.GetButtonUp("Up"))
        {
            currentType = MoveType.Up;
            OnMoveAction();
        }
        if (Input.GetButtonUp("Down"))
        {
            currentType = MoveType.Down;
            OnMoveAction();
        }

        
    }

    private void TryUseSpell()
    {
        // Uses this object's camera rather than GuiCamera, so spell targets are hit in world
        // space.
        _ray = camera.ScreenPointToRay(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
        if (Physics.Raycast(_ray, out _raycastHit, Mathf.Infinity))
        {
            ISwitch sw = _raycastHit.collider.gameObject.GetComponent(typeof(ISwitch)) as ISwitch;
            if (sw != null)
            {
                // Only a BeamTrap or BlockTrap consumes a McLeft charge and gets the effect, above
                // a beam and below a block. Any other hit just disarms the spell.
                if (sw is BeamTrap || sw is BlockTrap)
                { 
                    sw.PermoDeath();
                    HUDScren.Instance.McLeft.IsUsed();
                    if (sw is BeamTrap)
                    {
                        HUDScren.Instance.McLeftAbilityEffect(_raycastHit.transform.position, true);
                    }
                    else
                    {
                        HUDScren.Instance.McLeftAbilityEffect(_raycastHit.transform.position, false);
                    }
                        
                    GameManager.Instance.IsSpellUse = false;
                    return;
                }
            }
            GameManager.Instance.IsSpellUse = false;

        }
        else
        {
            // A miss disarms the spell but re-arms the McLeft slot, so its aim icon returns.
            GameManager.Instance.IsSpellUse = false;
            HUDScren.Instance.McLeft.ActiveSpellSlot();
            Debug.Log("No target");
        }
    }
    private void RaycastButtons(Vector2 touchPos)
    {
        _ray = GuiCamera.ScreenPointToRay(touchPos);
        if (Physics.Raycast(_ray, out _raycastHit, Mathf.Infinity))
        {
            _collidedComponent = _raycastHit.collider.gameObject.GetComponent(typeof(IButton)) as IButton;
            if (_collidedComponent != null)
            {
                _collidedComponent.OnDown();
            }
        }
        else
        {
            _collidedComponent = null;
            return;
        }
    }

    private void CheckUpselectButton(Vector2 touchPos)
    {
        _ray = GuiCamera.ScreenPointToRay(touchPos);
        if (Physics.Raycast(_ray, out _raycastHit, Mathf.Infinity))
        {
            IButton comp = _raycastHit.collider.gameObject.GetComponent(typeof(IButton)) as IButton;
            // A different IButton, or a collider without one (the as cast yields null), cancels
            // the held button.
            if (_collidedComponent != comp)
            {
                _collidedComponent.OnCancel();
                _collidedComponent = null;
            }

        }
        else
        {
            _collidedComponent.OnCancel();
            _collidedComponent = null;
        }
    }

}
