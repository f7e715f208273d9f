/*
 * Patrolling robot that walks along its row of MyRoom and turns back at the grid edge or at a cell
 * it cannot stand on. Move only updates x and starts a walk or turn animation. OnMoveEnd snaps to
 * the cell and calls Move again, and OnTurnEnd flips IsLeft before calling it, so each step leads
 * to the next. Start snaps to the first cell and begins this loop.
 */
using UnityEngine;
using System.Collections;

public class RobotBehaviour : MonoBehaviour
{

    public int x;
    public int y;
    public bool IsLeft;
    public float TimeToTurn;
    public float WaitTime;
    public Transform RobotSprite;

    private readonly string moveLeft = "MoveLeft";
    private readonly string moveRight = "MoveRight";
    private readonly string turnLeft = "TurnToLeft";
    private readonly string turnRight = "TurnToRight";
    private readonly string reactLeft = "ReactLeft";
    private readonly string reactRight = "ReactRight";

    [HideInInspector]
    public Room MyRoom;

    private Animator anim;
    private float boundsH;

    private Transform tr;

    private bool _updatePos;
    private int _tmpx;

    void Start()
    {
        tr = transform;
        boundsH = RobotSprite.GetComponent<SpriteRenderer>().bounds.size.x / 2f;
        anim = GetComponent<Animator>();
        _updatePos = true;
        OnMoveEnd();
    }

    private void Work()
    {
        
    }

    private void Move()
    {
        Debug.Log("Move");
        if (IsLeft)
        {
            x--;
        }
        else
        {
            x++;
        }

        // Columns are fixed at 0 to 5. Example: x = 5 facing right steps to 6, plays the turn and
        // is clamped back to 5.
        if (x < 0 || x > 5)
        {
            Debug.Log("Turn Now");
            Turn();
            x = Mathf.Clamp(x, 0, 5);
            return;
        }
        var cell = MyRoom.RoomCells[y].FloorCell[x];
        // None, PlaceForLift and LiftNotStop cells cannot be walked on, so the step is undone
        // before turning.
        if (cell.TypeCell != RoomType.None && cell.TypeCell != RoomType.PlaceForLift && cell.TypeCell != RoomType.LiftNotStop)
        {
            _updatePos = true;
            Debug.Log("Move anim start");
            var needAnim = IsLeft ? Animator.StringToHash(moveLeft) : Animator.StringToHash(moveRight);
            // Normalized time 0 restarts the clip from the start even when the same state is
            // already playing.
            anim.Play(needAnim, -1, 0);
            Debug.Log("Anim name right");
        }
        else
        {
            if (IsLeft)
            {
                x++;
            }
            else
            {
                x--;
            }
            Turn();
        }
    }

    private void NeedToUpdatePos()
    {
        
    }

    private void OnMoveEnd()
    {
        Debug.Log("Moved on " + x);
        var cell = MyRoom.RoomCells[y].FloorCell[x];
        var pos = cell.Root.transform.position;
        pos.y += 0.1f;
        tr.position = pos;
        RobotSprite.localPosition = Vector3.zero;
        Move();
        _updatePos = false;
    }

    private void RunToCell(float newX)
    {
        
    }

    private void Turn()
    {
        // Plays the turn toward the opposite side; IsLeft flips only in OnTurnEnd.
        var needAnim = IsLeft ? Animator.StringToHash(turnRight) : Animator.StringToHash(turnLeft);
        anim.Play(needAnim, -1, 0);
    }

    private void OnTurnEnd()
    {
        IsLeft = !IsLeft;
        Move();
    }

    private IEnumerator Wait()
    {
        yield return new WaitForSeconds(WaitTime);
        Move();
    }

}
