/*
 * Builds a banner on its own object at runtime and shows in it either a loader or queued
 * notifications, one at a time. Each notification stays up for its own waiting time, timed with
 * Invoke, unless a click dismisses a skippable one first; the next in the queue then follows. A
 * loader takes the banner over and holds the queue back until DismissLoader.
 */
using System.Collections.Generic;
using TeltaVio.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TeltaVio.Components.UX
{
    public class FeedbackHUD : Singleton<FeedbackHUD>
    {
        private struct Notification
        {
            public string message;
            public Sprite icon;
            public Color color;
            public bool skippable;
            public float waitingTime;
        }

        protected FeedbackHUD() : base() {}

        private readonly Queue<Notification> mQueue = new Queue<Notification>();
        private CanvasGroup mCanvasGroup;
        private TextMeshProUGUI mLabel;
        private Image mIcon;
        private bool mLoading;
        private bool mShowing;
        private bool mSkippable;

        private void Awake()
        {
            gameObject.AddComponent<Canvas>();
            mCanvasGroup = gameObject.AddComponent<CanvasGroup>();

            var labelObject = new GameObject("Notification");
            labelObject.transform.SetParent(transform);
            mLabel = labelObject.AddComponent<TextMeshProUGUI>();
            labelObject.AddComponent<Button>().onClick.AddListener(OnNotificationDidClick);

            var iconObject = new GameObject("NotificationIcon");
            iconObject.transform.SetParent(labelObject.transform);
            mIcon = iconObject.AddComponent<Image>();

            labelObject.SetActive(false);
        }

        public void PushLoader(string message, Color color, bool animated)
        {
            // Stops the timer of any notification on screen; that notification stays at the head
            // of the queue, so DismissLoader shows it again with its full waiting time.
            CancelInvoke("DismissCurrentNotification");
            mShowing = false;
            mLoading = true;
            Display(message, null, color, animated);
        }

        public void DismissLoader()
        {
            if (!mLoading) return;

            mLoading = false;
            mLabel.gameObject.SetActive(false);
            ShowNextNotification();
        }

        public void PushNotification(string message, Sprite icon, Color color, bool skippable, float waitingTime)
        {
            mQueue.Enqueue(new Notification { message = message, icon = icon, color = color, skippable = skippable, waitingTime = waitingTime });

            // While a notification or the loader is up, the new one waits in the queue and appears
            // once those ahead of it are dismissed.
            if (!mShowing && !mLoading) ShowNextNotification();
        }

        public void DismissCurrentNotification()
        {
            // Returns while the loader or nothing is shown, so a click or a stale timer never
            // removes a notification that isn't on screen.
            if (!mShowing) return;

            // The shown notification is always the queue's head, because ShowNextNotification only
            // peeks.
            mQueue.Dequeue();
            CancelInvoke("DismissCurrentNotification");
            mShowing = false;
            mLabel.gameObject.SetActive(false);
            ShowNextNotification();
        }

        private void ShowNextNotification()
        {
            if (mLoading || mQueue.Count == 0) return;

            var notification = mQueue.Peek();
            mShowing = true;
            mSkippable = notification.skippable;
            Display(notification.message, notification.icon, notification.color, true);
            Invoke("DismissCurrentNotification", notification.waitingTime);
        }

        private void Display(string message, Sprite icon, Color color, bool animated)
        {
            mLabel.text = message;
            mLabel.color = color;
            mIcon.sprite = icon;
            mIcon.gameObject.SetActive(icon != null);
            mLabel.gameObject.SetActive(true);

            LeanTween.cancel(gameObject);
            // Unanimated display is at full alpha at once; animated display starts transparent and
            // fades in over 0.2 seconds, after any running fade is cancelled.
            mCanvasGroup.alpha = animated ? 0f : 1f;
            if (animated) LeanTween.alphaCanvas(mCanvasGroup, 1f, 0.2f);
        }

        private void OnNotificationDidClick()
        {
            if (mSkippable) DismissCurrentNotification();
        }
    }
}
