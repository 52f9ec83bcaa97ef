/*
 * Holds references for one stage entry: a select Button, a label Text and a lock icon object.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageSelectorItem : MonoBehaviour
{
    public Button SelectButton;
    public Text StageText;
    public GameObject LockIcon;
}
