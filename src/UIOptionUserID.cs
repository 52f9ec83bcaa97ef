/*
 * Shows the last 12 characters of PhoneInfo.UID, upper-cased, in the Text component on the same
 * GameObject at Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOptionUserID : MonoBehaviour
{
    void Awake()
    {
        Text txt = gameObject.GetComponent<Text>();

        string userId = PhoneInfo.UID;
        string newStr = userId.Substring(userId.Length - 12, 12);
        newStr = newStr.ToUpper();
        txt.text = newStr;
    }

}
