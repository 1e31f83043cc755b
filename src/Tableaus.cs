/*
 * Holds a list of sprites assigned in the Inspector.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tableaus : MonoBehaviour
{
    public List<Sprite> tableus_List = new List<Sprite>();
}
