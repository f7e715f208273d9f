/*
 * Stores one object's grid data (coordinates, side, room) and, once Draw has been called with
 * drawing on, shows an on or off gizmo icon in the editor at each stored position.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildHelper : MonoBehaviour
{
    #region ValueType

    private const string OnIcon = "TurnOn";
    private const string OffIcon = "TurnOff";

    #endregion

    #region Properties

    public int XCoord;
    public int YCoord;
    public bool IsLeft;
    public Room NeededRoom;

    private List<Vector3> pos; 
    public bool isDraw;
    private List<bool> names; 

    #endregion

    #region Public methods

    public void Draw(bool needDraw, List<bool> name, List<Vector3> position = null)
    {
        isDraw = needDraw;
        names = name;
        pos = position;
    }

    private void OnDrawGizmos()
    {
        if (isDraw)
        {
            if (pos == null)
            {
                return;
            }
            for (int i = 0; i < pos.Count; i++)
            {
                // names is indexed with the same i as pos, so it needs at least as many entries; a
                // true entry picks the on icon.
                Gizmos.DrawIcon(pos[i], names[i] ? OnIcon : OffIcon, true);
            }
        }
    }

    #endregion
}
