using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message shown over the blocker while something runs. Its depth and delay are for the
/// engine's layout; the message shows at once.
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
