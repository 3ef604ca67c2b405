/*
 * Shows a score in a text label, counting to each new value with a quarter-second tween, and can
 * show plain text in its place.
 */
using System;
using TMPro;
using UnityEngine;

namespace TeltaVio.Components.UI
{
    public class ScorePanel : MonoBehaviour
    {
        /* Public Properties */
        public TextMeshProUGUI label;

        /* Variables */
        private int mScore;
        private int mVersion;

        /* Public Methods */
        public void SetScore(int score, bool animated = true, Action onComplete = null)
        {
            int from = mScore;
            // SetScore and SetText both bump the version, so an older tween still running stops
            // writing to the label and the newest value wins.
            int version = ++mVersion;
            mScore = score;

            // Equal scores skip the tween, but onComplete still runs at once.
            if (!animated || from == score)
            {
                label.text = score.ToString();
                if (onComplete != null) onComplete();
                return;
            }

            // Counts to the new score; a newer score takes over the label.
            float duration = 0.25f;
            LeanTween.value(gameObject, from, score, duration)
                .setOnUpdate((float value) => {
                    if (version == mVersion) label.text = Mathf.RoundToInt(value).ToString();
                })
                .setOnComplete(onComplete);
        }

        public void SetColor(Color color)
        {
            label.color = color;
        }

        public void SetText(string text)
        {
            mVersion++;
            label.text = text;
        }
    }
}
