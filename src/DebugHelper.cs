/*
 * Every frame, also in edit mode, draws a debug grid of 6 columns by 5 rows from the children
 * named left and right, shown as scene-view lines.
 */
using UnityEngine;


[ExecuteInEditMode]
public class DebugHelper : MonoBehaviour
{

    private Transform leftField;
    private Transform rightField;
    private float widthGrid = 0.94f;
    private float heightGrid = 1.65f;
    private int rows = 5;
    private int cols = 6;
    // Use this for initialization
    void Start()
    {
        leftField = transform.FindChild("left");
        rightField = transform.FindChild("right");
    }

    // Update is called once per frame
    void Update()
    {
        DrawFieldBounds(true);
        DrawFieldBounds(false);
    }

    private void DrawFieldBounds(bool left)
    {
        Vector3 point;
        Vector3 tmp;

        if (left)
        {
            // The left grid grows along negative right, so each grid extends outward from its own
            // origin in the opposite direction.
            tmp = -leftField.transform.right;
            point = leftField.position;
        }
        else
        {
            tmp = rightField.transform.right;
            point = rightField.position;
        }
        // cols + 1 vertical and rows + 1 horizontal lines close the outer border; with 0.94 by
        // 1.65 cells each grid spans 5.64 by 8.25 units, downward from the child's position.
        for (int i = 0; i <= cols; i++)
        {
            Debug.DrawLine(point + tmp * i * widthGrid, point + tmp * i * widthGrid + Vector3.down * rows * heightGrid);

        }

        for (int i = 0; i <= rows; i++)
        {
            Debug.DrawLine(point + Vector3.down * i * heightGrid,
                point + tmp * cols * widthGrid + Vector3.down * i * heightGrid);

        }
    }
}
