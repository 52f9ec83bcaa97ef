/*
 * Holds a title Text and a list of StageSelectorItem components, with no behavior.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageSelectorLine : MonoBehaviour {

    public Text SetTitle;
    public List<StageSelectorItem> Items;
}
