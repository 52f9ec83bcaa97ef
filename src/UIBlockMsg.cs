using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message shown over the blocker while something runs.
/// </summary>
public class UIBlockMsg : MonoBehaviour
{
    public Text Text;

    public void ShowMsg(string msg, int depth, float delay)
    {
        Text.text = msg;
        gameObject.SetActive(true);
    }

    public void StopMsg()
    {
        gameObject.SetActive(false);
    }
}
