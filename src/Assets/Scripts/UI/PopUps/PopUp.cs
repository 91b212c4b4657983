/*
 * Base class for animated pop-ups. SetActive starts a coroutine: opening grows the panel and fades
 * in the dark background, and closing also slides the parent sideways by its own width, then
 * deactivates the object. Opening and closing register and unregister the pop-up with a manager
 * shared by all instances, and each plays a sound. One progress value t carries over between
 * transitions, so reversing mid-animation continues from the current point. Subclasses extend
 * Awake, Enable, Disable and the coroutine, and callers can hook listeners to the opened and
 * closed events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PopUps
{
    public class PopUp : MonoBehaviour
    {
        [SerializeField]
        private List<ScrollViewReset> scrollViews = new List<ScrollViewReset>();

        private bool inSetUp;
        public bool InSetUp
        {
            get
            {
                return inSetUp;
            }
        }

        private bool setUpActive;
        public bool Active
        {
            get
            {
                return setUpActive;
            }
        }
        
        private float closeSpeed = 3f, openSpeed = 5f, t;

        [SerializeField]
        protected RectTransform panelMain;

        [SerializeField]
        protected Button darkBackground;

        [SerializeField]
        protected PopUpType type;
        public PopUpType Type
        {
            get
            {
                return type;
            }
        }

        private Vector3 startingAnchoredPosition;
        /// <summary>
        /// This is the closed end of the slide: the start position shifted right by the parent's
        /// width.
        /// </summary>
        private Vector3 endingAnchoredPosition
        {
            get
            {
                return startingAnchoredPosition + new Vector3(parent.rect.size.x, 0, 0);
            }
        }

        protected UnityEvent OnClosed = new UnityEvent();
        protected UnityEvent OnOpened = new UnityEvent();

        private RectTransform parent;



        public void OnClosedRemoveAllListeners()
        {
            OnClosed.RemoveAllListeners();
        }

        public void OnClosedAddListener(UnityAction action)
        {
            OnClosed.AddListener(action);
        }

        public void OnOpenedRemoveAllListeners()
        {
            OnOpened.RemoveAllListeners();
        }

        public void OnOpenedAddListener(UnityAction action)
        {
            OnOpened.AddListener(action);
        }

        protected virtual void Awake()
        {
            parent = panelMain.parent.GetComponent<RectTransform>();
            // The position is stored once, so each open snaps back to the same place after a close
            // has slid it away.
            startingAnchoredPosition = parent.anchoredPosition;

            if (manager == null)
            {
                manager = PopUpManager.Instance;
            }

            if (darkBackground != null)
            {
                darkBackground.onClick.AddListener(BackgroundClick);
            }

            if (panelMain == null)
            {
                Debug.Log(gameObject.name + " panel is null");
            }
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnEnable()
        {
            // Making it the last sibling draws the pop-up above its siblings.
            transform.SetAsLastSibling();
        }

        protected virtual void Enable()
        {
            if (manager == null)
            {
                manager = PopUpManager.Instance;
            }
            manager.AddPopUp(this);

            SoundController.Instance.PlaySoundOneShot(SoundType.popUpIn);
        }

        void BackgroundClick()
        {
            Debug.Log("clicked background");
			
			// While a transition runs, the background alpha equals the eased progress, so clicks
			// are ignored until it is fully opaque.
			if(darkBackground.image.color.a < 1) return;
			
            SetActive(false);
        }

        protected virtual void Disable()
        {
            SoundController.Instance.PlaySoundOneShot(SoundType.popUpOut);
            manager.RemovePopUp(type);
        }

        /// <summary>
        /// The pop-up is handed to the manager only when it isn't already shown in the hierarchy.
        /// </summary>
        public virtual void Activate()
        {
            if (!gameObject.activeInHierarchy)
            {
                PopUpManager.Instance.AddPopUp(this);
            }
        }

        public virtual void SetActive(bool active)
        {
            // An advert pop-up with no house ads to show is turned into a close request.
            if (active && type == PopUpType.Advert && !PluginInterface.HouseAdInstance.HasHouseAds)
            {
                SetActive(false);
                return;
            }

            // Closing a pop-up that is already hidden does nothing.
            if (!active && !gameObject.activeInHierarchy)
            {
                return;
            }

            // Reopening a visible pop-up runs Disable first, so the manager removal and the out
            // sound come before the Enable that the coroutine calls.
            if (active && gameObject.activeInHierarchy)
            {
                Disable();
            }

            // Only an idle pop-up resets t (0 to open, 1 to close). During a transition, a request
            // in the same direction is ignored, and the opposite direction keeps t, so closing at
            // t = 0.6 shrinks from 0.6.
            if (!inSetUp)
            {
                t = active ? 0 : 1;
                inSetUp = true;
            }
            else if (active == setUpActive)
            {
                return;
            }
            setUpActive = active;

            // Coroutines run only on an active object, so an opening pop-up is switched on before
            // its animation starts.
            if (!gameObject.activeInHierarchy)
            {
                gameObject.SetActive(true);
            }
            // Stopping the running transition keeps two coroutines from moving t at once.
            StopAllCoroutines();
            StartCoroutine("BeginToSetActive", active);
        }

        /// <summary>
        /// Shared by every PopUp and filled lazily from PopUpManager.Instance in Awake or Enable.
        /// </summary>
        protected static PopUpManager manager = null;
        protected virtual IEnumerator BeginToSetActive(bool active)
        {
            inSetUp = true;
            if (active)
            {
                Enable();

                // Starting from t = 0 at openSpeed 5, opening lasts about 0.2 s. Closing at
                // closeSpeed 3 lasts about 0.33 s.
                while (t < 1)
                {
                    t = Mathf.Clamp01(t + (Time.deltaTime * openSpeed));
                    float powerT = IcyUtils.Utilities.PowerClamp(t, 2);
                    UpdateTransition(powerT, active);

                    foreach (ScrollViewReset s in scrollViews)
                        s.ResetScroll();

                    yield return null;
                }


                // Scale is set to exactly one after the loop. OnOpened fires only when the
                // animation completes, not when a reversal stops the coroutine.
                panelMain.localScale = new Vector3(1, 1, 1);
                OnOpened.Invoke();
            }
            else
            {
                Disable();

                while (t > 0)
                {
                    t = Mathf.Clamp01(t - (Time.deltaTime * closeSpeed));
                    float powerT = IcyUtils.Utilities.PowerClamp(t, 2);
                    UpdateTransition(powerT, active);

                    yield return null;
                }

                // The object is deactivated only after t reaches 0, and OnClosed fires after that.
                // A close interrupted by a reopen does neither.
                gameObject.SetActive(false);
                OnClosed.Invoke();
            }
                        
            // Marking the pop-up idle makes the next SetActive reset t.
            inSetUp = false;
        }

        /// <summary>
        /// On open, the parent snaps to its start and only the scale and background animate. On
        /// close, it slides toward the ending position as powerT falls: powerT 0.5 puts it halfway
        /// across the parent's width.
        /// </summary>
        private void UpdateTransition(float powerT, bool active)
        {
            if (active)
            {
                parent.anchoredPosition = startingAnchoredPosition;
            }
            else
            {
                parent.anchoredPosition = Vector3.Lerp(endingAnchoredPosition, startingAnchoredPosition, powerT);
            }

            panelMain.localScale = Vector3.Lerp(new Vector3(0, 0, 0), new Vector3(1, 1, 1), powerT);

            if (darkBackground != null)
            {
                darkBackground.image.color = Color.Lerp(Color.clear, Color.white, powerT);
            }
        }
    }
}
