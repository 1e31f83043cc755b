using UnityEngine;

/// <summary>
/// One undo step: the card (or "Stock" for a recycle), the pile it came from, its world position
/// there, its sibling index and whether the move took the back off the card it uncovered.
/// </summary>
public class Undo_Class
{
    public string Card_name;
    public string parent_from;
    public Vector3 World_Pos;
    public int index;
    public bool back_removed;
}
