/*
 * Slides a RectTransform panel in and out with a DOTween sequence and can rotate an indicator by
 * 180 degrees at the same time. On opening, it scrolls the child list to the toggle for the
 * current language. Awake caches the panel and its ScrollRect, and Start runs Init to collect the
 * LangToggle children and place the panel in its default state. Each ShowMenu call flips the shown
 * state, and isMoving marks a running sequence so the next call can kill it first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace FenveFen {

    public class SlidingPanel : MonoBehaviour {

        /// <summary>
        /// Shown and hidden state that ShowMenu flips on every call; Init resets it from
        /// default_hidden.
        /// </summary>
        protected bool sliderShown;
        protected bool isMoving;

        protected RectTransform Slider;

        public RectTransform Rotator;

        ScrollRect scroller;

        [Tooltip("Set y = 1 to slide up or y = -1 to slide down")]
        public Vector2 slide_direction;

        Sequence seq;

        public LangToggle[] children;

        public bool default_hidden = true;

        public float sliderDeuration = 0.5f;

        void Awake() {
            Slider = GetComponent<RectTransform>();
            scroller = GetComponentInChildren<ScrollRect>();
        }

        public virtual void Init() {
            if (scroller != null) {
                // Only active LangToggle objects are collected, and their order fixes the index
                // used for scrolling.
                children = scroller.content.GetComponentsInChildren<LangToggle>(false);
            } else {
                Debug.Log("Scroller is null, not lang panel");
            }
            
            if (Rotator != null) {
                Rotator.localRotation = Quaternion.identity;
            }

            isMoving = false;
            sliderShown = !default_hidden;
            // The hidden position is the local origin. The shown position is offset by the panel's
            // size times slide_direction: a height of 300 with direction (0, 1) gives (0, 300).
            if (Slider != null && default_hidden) {
                Slider.localPosition = GetSlidingTarget(sliderShown, Slider);
            }
        }

        void Start() {
            Init();
        }

        public void ShowMenu() {
            // Only a sequence still running is killed, and the new tween starts from wherever the
            // panel stopped.
            if (seq != null) {
                if (isMoving) {
                    seq.Kill();
                }
            }
            sliderShown = !sliderShown;

            if (sliderShown && scroller != null && children != null && children.Length > 0) {
                Languages.Language current = Languages.GetLanguage();
                int pos = -1;
                for (int i = 0; i < children.Length; i++) {
                    if (children[i].lang == current) {
                        pos = i;
                        break;
                    }
                }
                if (pos >= 0) {
                    // Scrolls only when the current language matches a toggle; pos stays -1
                    // otherwise and nothing is scrolled.
                    StartCoroutine(ScrollToActive(GetScrollPos(pos)));
                }
            }

            isMoving = true;
            seq = DOTween.Sequence();
            if (Rotator != null) {
                // The rotator turns to 180 degrees when opening and back to 0 when closing, over
                // the same duration as the slide.
                seq.Join(Rotator.DOLocalRotate(sliderShown ? new Vector3(0f, 0f, 180f) : Vector3.zero , sliderDeuration));
            }

            if (Slider != null) {
                seq.Join(Slider.DOLocalMove(GetSlidingTarget(sliderShown, Slider), sliderDeuration)
                .SetEase(Ease.OutCubic));
            }
            // The callback runs after the joined tweens finish, so isMoving stays true for the
            // whole animation.
            seq.AppendCallback(() => { isMoving = false; });
        }

        Vector2 GetSlidingTarget(bool show, RectTransform t) {
            return new Vector2((show ? t.rect.width * slide_direction.x : 0f), (show ? t.rect.height * slide_direction.y : 0f));
        }

        /// <summary>
        /// Turns an item index into a normalised scroll position: with 5 children, index 2 gives 2
        /// / 4 = 0.5. A list of one item gives 1.
        /// </summary>
        float GetScrollPos(int active_item) {
            float count;
            if (children.Length <= 1) {
                count = 1;
            } else {
                count = (active_item) / (float)(children.Length - 1);
            }
            return count;
        }

        IEnumerator ScrollToActive(float pos) {
            // Waits until the current frame has rendered before setting the scroll position.
            yield return new WaitForEndOfFrame();
            if (scroller.vertical) {
                // ScrollRect uses 1 for the top on the vertical axis, so the value is inverted and
                // the first item lands at the top.
                scroller.verticalNormalizedPosition = 1f - pos;
            }
            if (scroller.horizontal) {
                scroller.horizontalNormalizedPosition = pos;
            }
        }

    }

}
