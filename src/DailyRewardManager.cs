/*
 * An empty component that BuildGame only attaches to the game canvas.
 */
using UnityEngine;

public class DailyRewardManager : MonoBehaviour
{
}
