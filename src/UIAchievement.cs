/*
 * Extends UIScrollView with an inspector-assigned array of UIAchievementItem entries and adds no
 * behavior.
 */
using UnityEngine;

public class UIAchievement : UIScrollView
{
    public UIAchievementItem[] Item;
}
