/*
 * Holds a Text reference for a score label; it has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddScoreTextEffect : MonoBehaviour
{
    public Text score;
}
