/*
 * Holds the Text label that UISplash fills for each shown splash.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class UISplashElement : MonoBehaviour {

    public Text Text;
    public int CurrentYIndex { get; set; }

}
