/*
 * Holds references to tutorial target buttons, each wrapped in a Link that can place a clickable
 * copy of the button under another parent. For each Link the order is PrepareDummy once, then
 * ShowDummy or ShowDummyWithSize to position and reveal the copy over the real button, then
 * ClearDummy to destroy it. Clicks on the copy run a caller-supplied check and forward to the real
 * button's onClick only when that check returns true.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

public class TutorialElement : MonoBehaviour
{
    [Header("로비 씬 꺼")]  //로비에서 가져올게 있으면 여기에
    [SerializeField]
    public Link NewbieButton;

    [SerializeField]
    public Link NewbieButtonDummy;

    [SerializeField]
    public Link NewZombiePopup;

    [SerializeField]
    public Link ResearchButton;

    [SerializeField]
    public Link LevelUpButton;

    [SerializeField]
    public Link ResearchBackButton;

    [SerializeField]
    public Link SelectStageButton;

    [SerializeField]
    public Link Stage1Button;

    [SerializeField]
    public Link AccountLvUpWindow;

    [SerializeField]
    public Link ProductTab;

    [SerializeField]
    public Link DispatchButton;

    [SerializeField]
    public Link DispatchSelectZombie;

    [SerializeField]
    public Link DispatchSlider;

    [SerializeField]
    public Link DispatchSendButton;

    [Header("배틀 씬 꺼")]  //배틀에서 가져올게 있으면 여기에
    [SerializeField]
    public Link GameExit;

    /// <summary>
    /// Wraps one real button (Origin) with an optional object to hide while cloning and an optional
    /// prebuilt Dummy; dummyObj holds the copy from PrepareDummy until ClearDummy.
    /// </summary>
    [Serializable]
    public class Link
    {
        public Button Origin;
        public GameObject HideObj;

        public Button Dummy;

        GameObject dummyObj;

        public Button Target { get; set; }

        /// <summary>
        /// Uses Dummy as the template if it is set and clones Origin otherwise, so at least one of
        /// the two must be assigned. The copy is left inactive, and Target points at its Button if
        /// it has one.
        /// </summary>
        public void PrepareDummy(Transform _parent, Func<bool> _targetAction)
        {
            if (Dummy != null)
            {
                dummyObj = GameObject.Instantiate(Dummy.gameObject);
            }
            else
            {
                // HideObj is switched off only for the moment of Instantiate, so if it is part of
                // Origin the copy is created with it inactive while the real one is restored.
                if (HideObj != null)
                {
                    HideObj.SetActive(false);
                }
                dummyObj = GameObject.Instantiate(Origin.gameObject);
                if (HideObj != null)
                {
                    HideObj.SetActive(true);
                }
            }

            dummyObj.transform.SetParent(_parent);
            // Reset after reparenting, because SetParent keeps world scale by default and would
            // otherwise alter the local scale under the new parent.
            dummyObj.transform.localScale = Vector3.one;

            if (Origin != null)
            {
                dummyObj.transform.position = Origin.transform.position;
            }
            else
            {
                dummyObj.transform.position = Dummy.transform.position;
            }

            Target = dummyObj.GetComponent<Button>();
            if (Target != null && _targetAction != null)
            {
                // The forwarded click happens only when _targetAction returns true; with no Origin
                // the check still runs but nothing is forwarded.
                Target.onClick.AddListener(() =>
                {
                    if (_targetAction() && Origin != null)
                    {
                        Origin.onClick.Invoke();
                    }
                });
            }

            dummyObj.SetActive(false);
        }

        /// <summary>
        /// Re-syncs the position first because the real button may have moved since PrepareDummy;
        /// the returned world position drops z.
        /// </summary>
        public Vector2 ShowDummy()
        {
            if (Origin != null)
            {
                dummyObj.transform.position = Origin.transform.position;
            }
            else
            {
                dummyObj.transform.position = Dummy.transform.position;
            }

            dummyObj.SetActive(true);
            return dummyObj.transform.position;
        }

        /// <summary>
        /// Also copies Origin's sizeDelta, so unlike ShowDummy it needs Origin to be set.
        /// </summary>
        public Vector2 ShowDummyWithSize()
        {
            dummyObj.transform.position = Origin.transform.position;
            dummyObj.GetComponent<RectTransform>().sizeDelta = Origin.GetComponent<RectTransform>().sizeDelta;

            dummyObj.SetActive(true);
            return dummyObj.transform.position;
        }

        /// <summary>
        /// After this, the Link needs PrepareDummy again before any Show call.
        /// </summary>
        public void ClearDummy()
        {
            dummyObj.SetActive(false);
            GameObject.Destroy(dummyObj);
        }
    }
}
