using UnityEngine;

/// <summary>
/// Lays out the children of its object in a grid each time it is enabled: cellWidth apart along a
/// row, cellHeight apart downward, maxPerLine to a row (0 = one row). The lists add their rows
/// while the object is hidden and then show it, so the grid places them then.
/// </summary>
public class MyUIGrid : MonoBehaviour
{
    public float cellWidth = 200f;

    public float cellHeight = 200f;

    public int maxPerLine = 0;

    protected virtual void OnEnable()
    {
        Reposition();
    }

    public void Reposition()
    {
        int x = 0;
        int y = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf)
            {
                continue;
            }

            child.localPosition = new Vector3(cellWidth * x, -cellHeight * y, child.localPosition.z);
            if (maxPerLine > 0 && ++x >= maxPerLine)
            {
                x = 0;
                y++;
            }
            else if (maxPerLine <= 0)
            {
                x++;
            }
        }
    }
}
