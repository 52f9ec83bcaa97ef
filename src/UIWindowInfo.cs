using System;

/// <summary>
/// Describes a popup for App.ShowPopupWindow: its texts, which of the left, middle and right
/// buttons it shows with their texts and actions, its size, and what the back key runs.
/// </summary>
public class UIWindowInfo
{
    public string Title;
    public string Content;
    public bool UseMargin;

    public bool LBActive;
    public bool MBActive;
    public bool RBActive;

    public string LBttnText;
    public string MBttnText;
    public string RBttnText;

    public Action LBttnAction;
    public Action MBttnAction;
    public Action RBttnAction;

    public int WidthSize;
    public int HeightSize;

    public Action BackAction;
}
