/*
 * Shows short text popups stacked in up to three vertical slots, reusing elements from a pool.
 * ShowSplash pops an element, sets its text and slot position, fades it in, and after a delay
 * scaled by text length hides it and returns it through PushSplash. A static counter of shown
 * splashes backs IsActive. Start must run first, since it builds the pool and records the base
 * position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class UISplash : MonoBehaviour {
    public UISplashElement RefSplashObj;

    Vector3 basePos;
    ObjectPool<UISplashElement> splashPool;

   
    static int showIndex = 0;

    Dictionary<UISplashElement, string> activeList = new Dictionary<UISplashElement, string>();

    /// <summary>
    /// Static, so shared by every UISplash; OnDestroy takes back this instance's still-shown
    /// splashes.
    /// </summary>
    static int activeCount;
    public bool IsActive { get { return activeCount > 0; } }
    void Start()
    {
        splashPool = new ObjectPool<UISplashElement>(3, 3, () =>
        {
            var objSplash = Instantiate(RefSplashObj.gameObject);
            objSplash.transform.SetParent(transform);
            objSplash.transform.localScale = Vector3.one;
            objSplash.transform.localPosition = RefSplashObj.transform.localPosition;

            var obj = objSplash.GetComponent<UISplashElement>();
            objSplash.SetActive(false);

            return obj;
        });

        splashPool.Push(RefSplashObj);

        basePos = RefSplashObj.transform.localPosition;

        showIndex = 0;
        RefSplashObj.gameObject.SetActive(false);
    }

    public void ShowSplash(string spText)
    {
        var content = splashPool.Pop();
        content.Text.text = spText;

        activeCount++;

        var contentRect = content.GetComponent<RectTransform>();
        var startPos = basePos;
        // Slots step 30 units up: index 0, 1, 2 give offsets 0, 30, 60, then wrap to 0.
        startPos.y += showIndex * 30f;
        contentRect.localPosition = startPos;
        showIndex++;
        if (showIndex == 3) showIndex = 0;


        // For a 10-character text the delay is 0.5 s with eLang.KR, else 0.2 s.
        var delayFade = App.Instance.Lang.Current == eLang.KR ? 0.05f : 0.02f;
        App.Instance.FadeInWindow(content.gameObject, 16f, false)
        .Delay(TimeSpan.FromSeconds(delayFade * spText.Length))
        .Subscribe(_ =>
        {
            // A splash destroyed meanwhile has already given up its count in OnDestroy.
            if (this == null) return;
            content.gameObject.SetActive(false);
            PushSplash(content);
        });

        activeList.Add(content, spText);
    }

    public void PushSplash(UISplashElement target)
    {
        target.gameObject.SetActive(false);

        splashPool.Push(target);
        activeList.Remove(target);

        activeCount--;

        if (activeList.Count == 0)
            showIndex = 0;
    }

    void OnDestroy()
    {
        activeCount -= activeList.Count;
    }
}
