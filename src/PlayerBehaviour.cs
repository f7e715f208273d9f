/*
 * Grid-based character controller; x and y index MyRoom.RoomCells[y].FloorCell[x]. Moves from the
 * static InputSystem.MoveAction event walk one cell along the row, ride a lift between rows, or
 * fall down a shaft. Grid state changes first, then animations and iTween tweens catch the sprite
 * up, and callbacks such as OnMoveAnimationEnd, OnLiftMoveEnd and OnFallEnd finish each step.
 * Input that arrives mid-walk is queued in ActionList, while onLift and isFall drop input
 * outright.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerBehaviour : MonoBehaviour
{
    /// <summary>
    /// Set to +1 or -1 by the character popup. Right input adds it to x and Left subtracts it, and
    /// in Start a positive value registers this character as the Detective, otherwise as the Girl.
    /// </summary>
    public int PositiveDirection;
    public float SpeedBoost;
    public Transform PlayerSprite;
    public Transform Shadow;
    public string WalkRight = "WalkRight";
    public string WalkLeft = "WalkLeft";
    public string Catched = "Catched";
    public string WinAnim = "Win";
    public string FallStart = "StartFall";
    public string FallEnd = "EndFall";

    /// <summary>
    /// Column and row of the current cell; row indices grow downward, since target heights drop by
    /// roomH per row.
    /// </summary>
    [HideInInspector] [SerializeField] public int x;
    [SerializeField] [HideInInspector] public int y;
    public Room MyRoom;

    private Transform tr;
    private Animator anim;
    /// <summary>
    /// Moves received while canMove is false; OnMoveAnimationEnd replays them from the front.
    /// </summary>
    private List<MoveType> ActionList = new List<MoveType>();

    private bool updatePosition;
    private float boundsH;

    private bool onLift;
    private bool liftGoUp;
    private Transform lift;

    private bool canMove = true;
    private bool isFall;
    private float roomH = 1.65f;
    /// <summary>
    /// Tween name shared by the lift and fall tweens, so StopByName can cancel whichever is
    /// running.
    /// </summary>
    private string stopName = "LiftStop";
	
	public iTween.EaseType LiftEasyType;
	public iTween.EaseType LiftDownEasyType;
	public float LiftSpeed;
	public iTween.EaseType FallEaseType;
	public float FallTime;
	public float AnimSpeed;
	public float Anim2XSpeed;
    public float ShadowOffset;

    private Room.Cell currentCell
    {
        get { return MyRoom.RoomCells[y].FloorCell[x]; }
    }

    private void Start()
    {
        tr = transform;
        // Half the sprite width; every snap shifts x left by this amount so the sprite lines up
        // with the cell root.
        boundsH = PlayerSprite.GetComponent<SpriteRenderer>().bounds.size.x / 2f;
        InputSystem.MoveAction += MoveActionRecieve;
        anim = GetComponent<Animator>();
        if (PositiveDirection > 0)
        {
            GameManager.Instance.Detective = this;
        }
        else
        {
            GameManager.Instance.Girl = this;
        }
	
	    SetShadowPos();
    }

    private void OnDestroy()
    {
        InputSystem.MoveAction -= MoveActionRecieve;        
    }

    private void SetShadowPos()
    {
	    var fakePos = Shadow.localPosition;
	    // Places the shadow half a sprite width left of the sprite, plus ShadowOffset.
	    fakePos.x = PlayerSprite.localPosition.x - boundsH + ShadowOffset;
	    Shadow.localPosition = fakePos;
    }

    private void MoveActionRecieve(MoveType mType)
    {
        if (onLift || isFall)
        {
            return;
        }

        if (!canMove)
        {
            anim.speed = Anim2XSpeed;
            ActionList.Add(mType);
        }
        else
        {
            Move(mType);
        }
    }

    private void Move(MoveType mType)
    {
        // While either character rides a lift, horizontal input is thrown away along with the
        // queue; Up and Down still pass through.
        if (GameManager.Instance.Detective.onLift || GameManager.Instance.Girl.onLift)
        {
            if (mType == MoveType.Left || mType == MoveType.Right)
            {
                ActionList.Clear();
                return;
            }
        }

        switch (mType)
        {
            case MoveType.Right:
            {
                // Example: x = 0 with PositiveDirection -1 gives -1 and is rejected, as is any
                // target past the row's last column.
                if (x + PositiveDirection < 0 || x + PositiveDirection > MyRoom.RoomCells[y].FloorCell.Length - 1)
                {
                    return;
                }
                var nextCell = MyRoom.RoomCells[y].FloorCell[x + PositiveDirection];
                if (nextCell.TypeCell == RoomType.None)
                {
                    return;
                }
                if (nextCell.Trap != null)
                {
                    var trapBehaviour = nextCell.Trap.GetComponent<BlockTrap>();
                    if (trapBehaviour != null && trapBehaviour.IsActive)
                    {
                        return;
                    }
                        
                }
                // x changes before the walk animation starts; canMove stays false until
                // OnMoveAnimationEnd.
                if (nextCell.TypeCell != RoomType.None)
                {
                    var animationName = PositiveDirection > 0 ? Animator.StringToHash(WalkRight) : Animator.StringToHash(WalkLeft);
                    x = x + PositiveDirection;
                    anim.Play(animationName);
                    canMove = false;
                }
            }
                break;
            case MoveType.Left:
            {
                // Mirror of Right: the target is rejected when it is out of range, blocked by an
                // active BlockTrap, or of type None.
                if (x - PositiveDirection < 0 || x - PositiveDirection > MyRoom.RoomCells[y].FloorCell.Length - 1)
                {
                    return;
                }
                var nextCell = MyRoom.RoomCells[y].FloorCell[x - PositiveDirection];
                if (nextCell.Trap != null)
                {
                    var trapBehaviour = nextCell.Trap.GetComponent<BlockTrap>();
                    if (trapBehaviour != null && trapBehaviour.IsActive)
                    {
                        return;
                    }

                }
                if (nextCell.TypeCell != RoomType.None)
                {
                    var animationName = PositiveDirection > 0 ? Animator.StringToHash(WalkLeft) : Animator.StringToHash(WalkRight);
                    x = x - PositiveDirection;
                    anim.Play(animationName);
                    canMove = false;
                }
            }
                break;
            case MoveType.Up:
            {
                var nextCell = MyRoom.RoomCells[y].FloorCell[x];
                // Up and Down only work while standing on a Lift cell. The search starts one row
                // above (y - 1) or below (y + 1), and -1 means no stop was found.
                if (nextCell.TypeCell == RoomType.Lift)
                {
                    var newY = this.LiftFloorFinder(false, y - 1);
                    if (newY != -1)
                    {
                        this.LiftStart(LiftEasyType, newY);
                    }
                }
            }
                break;
            case MoveType.Down:
            {
                var nextCell = MyRoom.RoomCells[y].FloorCell[x];
                if (nextCell.TypeCell == RoomType.Lift)
                {
                    var newY = this.LiftFloorFinder(true, y + 1);
                    if (newY != -1)
                    {
                        this.LiftStart(LiftDownEasyType, newY);
                    }
                }
            }
                break;
        }
    }

    private int LiftFloorFinder(bool up, int newY)
    {
        // Stops with -1 past either end of the grid, on an Empty, Lift or None cell, and on
        // FloorAndPlaceForLift when up is false.
        if (newY > MyRoom.RoomCells.Length - 1 || newY < 0 || 
            MyRoom.RoomCells[newY].FloorCell[x].TypeCell == RoomType.Empty || 
            MyRoom.RoomCells[newY].FloorCell[x].TypeCell ==  RoomType.Lift ||
            MyRoom.RoomCells[newY].FloorCell[x].TypeCell == RoomType.None ||
            (MyRoom.RoomCells[newY].FloorCell[x].TypeCell == RoomType.FloorAndPlaceForLift && !up))
        {
            return -1;
        }

        // Any other type is passed through, to newY + 1 when up is true or to newY - 1 when it is
        // false. Example: pressing Up at y = 3 skips a LiftNotStop in row 2 and returns a
        // PlaceForLift in row 1.
        var k = up ? -1 : 1;
        if (MyRoom.RoomCells[newY].FloorCell[x].TypeCell == RoomType.PlaceForLift || MyRoom.RoomCells[newY].FloorCell[x].TypeCell == RoomType.FloorAndPlaceForLift)
        {
            return newY;
        }
       
        return LiftFloorFinder(up, newY - k);
    }

    private void LiftStart(iTween.EaseType needType, int newY)
    {
        iTween.StopByName(gameObject, stopName);
        onLift = true;
        // The lift's root goes with the rider. The target cell takes the root and becomes Lift,
        // the old cell becomes a rootless PlaceForLift, and the player is parented to the root so
        // it is carried.
        MyRoom.RoomCells[newY].FloorCell[x].Root = MyRoom.RoomCells[y].FloorCell[x].Root;
        tr.parent = MyRoom.RoomCells[newY].FloorCell[x].Root;
        lift = tr.parent;
        MyRoom.RoomCells[newY].FloorCell[x].TypeCell = RoomType.Lift;
        MyRoom.RoomCells[y].FloorCell[x].TypeCell = RoomType.PlaceForLift;
        MyRoom.RoomCells[y].FloorCell[x].Root = null;
        y = newY;
        var yLift = lift.position.y;
        // Target height for row y is 3.33, minus y row heights, minus half a row, plus half the
        // lift's height. Example: y = 2 with lift scale 0.2 gives 3.33 - 3.3 - 0.825 + 0.1 +
        // 0.0045 = -0.6905.
        var liftY = 3.33f - y * roomH - roomH / 2f + lift.localScale.y / 2f + 0.0045f;
        // iTween calls UpdateLiftPos with each tweened height, and OnLiftMoveEnd at the end, by
        // method name on this object.
        iTween.ValueTo(gameObject, iTween.Hash("name", stopName, "from", yLift, "to", liftY, "time", LiftSpeed, "easetype", needType, "onupdate", "UpdateLiftPos", "oncomplete", "OnLiftMoveEnd"));
        
        if (yLift > liftY)
        {
            SoundManager.Instance.LiftDownSound();
        }
        else
        {
            SoundManager.Instance.LiftUpSound();
        }
    }

    private void UpdateLiftPos(float yPos)
    {
        var lPos = lift.position;
        lPos.y = yPos;
        lift.position = lPos;
    }

    private void OnLiftMoveEnd()
    {
        // Drops anything queued before the ride and collects at the arrival cell. Then it hands
        // the lift root back to the room, unparents the player, restores its scale and accepts
        // input again.
        ActionList.Clear();
        CheckStar();
        MyRoom.RoomCells[y].FloorCell[x].Root.parent = MyRoom.transform;
        tr.parent = null;
        lift = null;
        tr.localScale = Vector3.one;
        onLift = false;
        GameManager.Instance.CheckWinCell();
    }

    private void SetUpdatePos()
    {
        // Marks that the next OnMoveAnimationEnd should snap to the new cell, and collects at that
        // cell right away.
        updatePosition = true;
        CheckStar();
    }

    public void OnMoveAnimationEnd()
    {
        if (onLift || isFall)
        {
            return;
        }

        if (updatePosition)
        {
            // Stepping onto a LiftNotStop or PlaceForLift cell starts a fall. The queue is
            // dropped, y jumps to the landing row, and the player is moved to that column at its
            // current height, then tweened down to the landing height.
            if (MyRoom.RoomCells[y].FloorCell[x].TypeCell == RoomType.LiftNotStop || MyRoom.RoomCells[y].FloorCell[x].TypeCell == RoomType.PlaceForLift)
            {
                isFall = true;
                updatePosition = false;
                CheckTrap();
                ActionList.Clear();
                iTween.StopByName(gameObject, stopName);
                y = FindFallPoint(y + 1);
                var posS = MyRoom.RoomCells[y].FloorCell[x].Root.transform.position;
                posS.x -= boundsH;
                posS.y = tr.position.y;
                tr.position = posS;
                PlayerSprite.localPosition = Vector3.zero;
                var yPlayer = tr.position.y;
                // Same formula as the lift target, but using the landing cell root's height and a
                // 0.1045 offset.
                var fallY = 3.33f - y * roomH - roomH / 2f + currentCell.Root.localScale.y / 2f + 0.1045f;
                var newAnim = Animator.StringToHash(FallStart);
                anim.Play(newAnim);
                iTween.ValueTo(gameObject, iTween.Hash("name", stopName, "from", yPlayer, "to", fallY, "time", FallTime, "easetype", FallEaseType, "onupdate", "UpdateFallPosition", "oncomplete", "FallComplete"));
            }
            else
            {
                var cell = MyRoom.RoomCells[y].FloorCell[x];
                var pos = cell.Root.transform.position;
                pos.x -= boundsH;
                pos.y += 0.1f;
                tr.position = pos;
                PlayerSprite.localPosition = Vector3.zero;
            }
            // This also runs after a fall starts; isFall still blocks input until OnFallEnd.
            updatePosition = false;
            anim.speed = AnimSpeed;
            canMove = true;
            GameManager.Instance.CheckWinCell();
            CheckTrap();
            SetShadowPos();
        }

        // Replays one queued move per finished animation. Move can clear the list itself, so the
        // count is checked again before the first entry is removed.
        if (ActionList != null && ActionList.Count > 0)
        {
            anim.speed = Anim2XSpeed;
            Move(ActionList[0]);
            if (ActionList != null && (ActionList.Count > 0 && ActionList.Contains(ActionList[0])))
            {
                ActionList.Remove(ActionList[0]);
            }
        }
    }

     public void CheckTrap()
    {
        // Does nothing while canMove is false; after a walk, it runs once canMove is true again.
        if (!canMove)
        {
            return;
        }
        var cell = MyRoom.RoomCells[y].FloorCell[x];
        if (cell.Trap != null)
        {
            // Only a BeamTrap that reports on catches the player: it plays the Catched animation,
            // locks movement and drops the queue.
            var trap = cell.Trap.GetComponentInChildren<BeamTrap>();
            if (trap != null)
            {
                if (trap.IsOnNow())
                {
                    SoundManager.Instance.LooseSound();
                    var deathAnim = Animator.StringToHash(Catched);
                    anim.Play(deathAnim);
                    canMove = false;
                    ActionList.Clear();
                }
            }
        }
    }

    public void SayLoose()
    {
        GameManager.Instance.LoseLevel();
    }

    public void CheckStar()
    {
        var cell = MyRoom.RoomCells[y].FloorCell[x];
        // The Star slot can hold a Star, which also counts toward GameManager.StartPicked, or a
        // Pill. Clearing the slot keeps either from being collected twice.
        if (cell.Star != null)
        {
            var star = cell.Star.GetComponent<Star>();
            if (star != null)
            {
                star.Collect();
                cell.Star = null;
                SoundManager.Instance.BonusSound();
                GameManager.Instance.StartPicked++;
            }
            else
            {
                //pill
                var pill = cell.Star.GetComponent<Pill>();
                if (pill != null)
                {
                    pill.Collect();
                    cell.Star = null;
                    SoundManager.Instance.BonusSound();
                }
            }
        }
        if (cell.Trap != null)
        {
            var button = cell.Trap.GetComponentInChildren<GameButton>();
            if (button != null)
            {
                if (!button.IsOn)
                {
                    button.On();
                    SoundManager.Instance.ButtonOnSound();
                }
            }
            
        }
        if (cell.LiftBack != null)
        {
            var liftChanger = cell.LiftBack.GetComponentInChildren<LiftChanger>();
            if (liftChanger != null)
            {
                liftChanger.On();
            }
        }
    }

    private int FindFallPoint(int newY)
    {
        // Returns the first row at or below newY whose cell is Empty, Lift or
        // FloorAndPlaceForLift; past the bottom, the result is clamped to the last row. Example:
        // with row 2 PlaceForLift and row 3 Empty, a start of 2 gives 3.
        if (newY > MyRoom.RoomCells.Length - 1 || MyRoom.RoomCells[newY].FloorCell[x].TypeCell == RoomType.Empty || 
            MyRoom.RoomCells[newY].FloorCell[x].TypeCell == RoomType.Lift|| MyRoom.RoomCells[newY].FloorCell[x].TypeCell == RoomType.FloorAndPlaceForLift)
        {
            return Mathf.Clamp(newY, 0, MyRoom.RoomCells.Length - 1);
        }

        return FindFallPoint(newY + 1);
    }

    private void UpdateFallPosition(float newYPossition)
    {
        var pos = tr.position;
        pos.y = newYPossition;
        tr.position = pos;
    }

    private void FallComplete()
    {
        // Lands the sprite on the landing cell, collects there and plays the fall sound; input
        // stays blocked until OnFallEnd.
        var needAnim = Animator.StringToHash(FallEnd);
        anim.Play(needAnim);

        var npos = MyRoom.RoomCells[y].FloorCell[x].Root.transform.position;
        npos.x -= boundsH;
        npos.y +=  0.1f;
        tr.position = npos;
        PlayerSprite.localPosition = Vector3.zero;
        CheckStar();
        SoundManager.Instance.FallSound();
    }

    private void OnFallEnd()
    {
        ActionList.Clear();
        var npos = MyRoom.RoomCells[y].FloorCell[x].Root.transform.position;
        npos.x -= boundsH;
        npos.y +=  0.1f;
        tr.position = npos;
        PlayerSprite.localPosition = Vector3.zero;

        isFall = false;
        canMove = true;
    }

    public void Win()
    {
        int winX = 0;
        // The win column is 5 for the object named Detective and 0 for any other, on the current
        // row.
        if (gameObject.name == "Detective")
        {
            winX = 5;
        }
        var cell = MyRoom.RoomCells[y].FloorCell[winX];
        var pos = cell.Root.transform.position;
        pos.x -= boundsH;
        pos.y +=  0.1f;
        tr.position = pos;
        PlayerSprite.localPosition = Vector3.zero;
        var needAnim = Animator.StringToHash(WinAnim);
        anim.Play(needAnim);
        canMove = false;
        ActionList.Clear();
    }

    private void OnWin()
    {
        // Stops the animator and removes only this component, not the game object, after telling
        // GameManager.
        anim.enabled = false;
        GameManager.Instance.OnWin();
        Destroy(this);
    }
}
