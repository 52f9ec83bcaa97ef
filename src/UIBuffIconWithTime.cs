/*
 * Holds a Text reference named Time, which hides UnityEngine.Time inside this class.
 */
using UnityEngine.UI;
using UnityEngine;

public class UIBuffIconWithTime : MonoBehaviour {

    public Text Time;
}
