/*
 * Shows a placeholder backdrop until the ad banner loads. If a banner is already loaded, the
 * object hides at once. Otherwise a random BackSet entry is applied, and a one-time banner-load
 * callback fades back to the original color.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIBannerBackImage : MonoBehaviour
{
    public Image BackColor;
    public Image BackImage;

    [Serializable]
    public class SpriteColorSet
    {
        public Sprite Sprite;
        public Color Color;
    }

    [SerializeField]
    public SpriteColorSet[] BackSet;

    /// <summary>
    /// The unsubscribe action. It is reset to a no-op when the callback fires, so OnDestroy never
    /// cancels a subscription that has already fired.
    /// </summary>
    Action canceler = () => { };

    void Awake()
    {
        if(App.Instance.ADs.IsBannerLoaded)
        {
            gameObject.SetActive(false);
            return;
        }

        int rand = 0;

        // Picks index 0 or 1 with equal odds, so BackSet needs at least two entries.
        if(UnityEngine.Random.value > 0.5f)
        {
            rand = 1;
        }

        var defaultColor = BackColor.color;

        BackColor.color = BackSet[rand].Color;
        BackImage.sprite = BackSet[rand].Sprite;

        canceler = App.Instance.ADs.OnLoadBanner.SubscribeOnce(() =>{
            canceler = () => { };

            StartCoroutine(fadeOut(defaultColor));
        });
    }

    /// <summary>
    /// Each frame moves the color toward the default by a deltaTime fraction and lowers the image
    /// alpha by deltaTime. The loop ends when RGB is within 0.01 and the alpha is zero or below.
    /// </summary>
    IEnumerator fadeOut(Color defaultColor)
    {
        Func<Color, Color, bool> isSameColor = (Color c1, Color c2) =>
        {
            var diff = c1 - c2;
            if(Math.Abs(diff.r) <= 0.01f && Math.Abs(diff.g) <= 0.01f && Math.Abs(diff.b) <= 0.01f)
            {
                return true;
            }
            return false;
        };

        while (!isSameColor(BackColor.color, defaultColor) || BackImage.color.a > 0f)
        {
            yield return null;

            var tic = Time.deltaTime;

            BackColor.color = Color.Lerp(BackColor.color, defaultColor, tic);

            var sprColor = BackImage.color;
            sprColor.a -= tic;

            BackImage.color = sprColor;
        }

        BackColor.color = defaultColor;
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        StopAllCoroutines();
        canceler();
    }
}
