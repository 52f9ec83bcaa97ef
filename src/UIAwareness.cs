/*
 * Holds a single Text reference used for an account level display.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAwareness : MonoBehaviour
{
    public Text AccountLevel;
}
