/*
 * Spins the indicator in 30-degree steps. On enable it resets the rotation and subscribes to
 * per-frame updates; OnDisable disposes that subscription.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class UIBlockerIndicator : MonoBehaviour
{
    public RectTransform Indicator;

    IDisposable canceler;

    void OnEnable()
    {
        Indicator.localRotation = Quaternion.Euler(Vector3.zero);

        float elapsed = 0f;

        canceler = this.UpdateAsObservable().Subscribe(_ => {
            elapsed += Time.deltaTime;
            
            // Steps at most once per frame after more than 0.05 seconds, then discards any excess
            // time, so the rate stays below about 20 steps per second.
            if(elapsed > 0.05f)
            {
                var tRot = Indicator.localRotation;
                var tEuler = tRot.eulerAngles;
                tEuler.z -= 30.0f;
                Indicator.localRotation = Quaternion.Euler(tEuler);

                elapsed = 0f;
            }
        });
    }

    void OnDisable()
    {
        canceler.Dispose();
    }
}
