// Written for this build: the package's own extension files are left out with the rest of
// UnityEngineBridge/, so the project's two calls of UpdateAsObservable() are served here by
// handing on the stream of the object's ObservableUpdateTrigger.
using System;
using UnityEngine;

namespace UniRx.Triggers
{
    public static partial class ObservableTriggerExtensions
    {
        public static IObservable<Unit> UpdateAsObservable(this Component component)
        {
            return component.gameObject.UpdateAsObservable();
        }

        public static IObservable<Unit> UpdateAsObservable(this GameObject gameObject)
        {
            var trigger = gameObject.GetComponent<ObservableUpdateTrigger>() ?? gameObject.AddComponent<ObservableUpdateTrigger>();
            return trigger.UpdateAsObservable();
        }
    }
}
