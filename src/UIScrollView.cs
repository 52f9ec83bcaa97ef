using UnityEngine;

/// <summary>
/// Base of the scrolling list views. The views built on it hold their items as fields only.
/// </summary>
public class UIScrollView : MonoBehaviour
{
}
