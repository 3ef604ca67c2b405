/*
 * A footer banner that slides in from the left on Start and shows a score through a ScorePanel on
 * the same object. Start sizes the banner from the width of the root Canvas. Show and Dismiss
 * slide it by that width while fading its CanvasGroup. Awake reads the location field, and only
 * Home acts, loading the player's best score without animation. RefreshStyle repeats that for Home
 * and, for GameMission, hides the icon and reshapes the label.
 */
using System;
using TeltaVio.Components.UI;
using UnityEngine;
using UnityEngine.UI;
using TeltaVio.Utilities;
using TMPro;

public class Footer : MonoBehaviour
{

    // Typealias ===============================

    public enum Location
    {
        Home,
        Game,
        GameOver,
        Tuto,
        GameMission
    }

    // Parent Objects ===============================

    public TextMeshProUGUI variableLabel;
    /// <summary>
    /// Set in the editor and read once in Awake; RefreshStyle takes its own argument instead of
    /// this field.
    /// </summary>
    public Location location;
    public Image optionalIcon;

    // Privates ===============================

    private float mFooterWidth;

    private ScorePanel mScorePanel;
    private CanvasGroup mCanvasGroup;

    // Init ===============================

    void Awake()
    {

        // The ScorePanel and CanvasGroup must sit on this same GameObject, since both are fetched
        // here and used later without checks.
        mScorePanel = GetComponent<ScorePanel>();
        mCanvasGroup = GetComponent<CanvasGroup>();

        switch (location)
        {
            case Location.Home:
                mScorePanel.SetScore(Singleton<Player>.Instance.GetBestScore(), false);
                break;
            case Location.Game:
                break;
            case Location.GameOver:
                break;
            case Location.Tuto:
                break;
            case Location.GameMission:
                break;
        }
    }

    private void Start()
    {
        // transform.root must carry the Canvas, because its RectTransform width sets the footer
        // size.
        Canvas canvas = transform.root.GetComponent<Canvas>();
        RectTransform canvasTransform = (RectTransform)canvas.transform;
        // Half the width beyond 250, plus 250; a 1080-wide canvas gives (1080 - 250) / 2 + 250 =
        // 665, which is also the slide distance.
        mFooterWidth = ((canvasTransform.sizeDelta.x - 250f) / 2f) + 250f;

        RectTransform bannerTransform = (RectTransform)transform;
        bannerTransform.sizeDelta = new Vector2(mFooterWidth, bannerTransform.sizeDelta.y);

        Show();
    }

    // Setup ===============================

    public void SetText(string msg)
    {
        variableLabel.text = msg;
    }

    public void SetScore(int score, bool animated = true, Action onComplete = null)
    {
        mScorePanel.SetScore(score, animated, onComplete);
    }

    // Tweens ===============================

    public void Show()
    {
        float positionX = transform.localPosition.x;
        // Jumps one footer width left and then tweens back to the X it had when called, so the X
        // it has at call time is where it ends up.
        transform.localPosition = new Vector3(positionX - mFooterWidth, transform.localPosition.y);
        mCanvasGroup.alpha = 0f;

        float duration = 0.25f;
        LeanTween.moveLocalX(gameObject, positionX, duration).setEaseOutExpo();
        LeanTween.alphaCanvas(mCanvasGroup, 1f, duration).setEaseOutExpo();
    }

    public void Dismiss()
    {
        float duration = 0.25f;
        // Slides one footer width left of its current X and fades out, and the object stays
        // active.
        LeanTween.moveLocalX(gameObject, transform.localPosition.x - mFooterWidth, duration).setEaseOutExpo();
        LeanTween.alphaCanvas(mCanvasGroup, 0f, duration).setEaseOutExpo();
    }

    public void RefreshStyle(Location location)
    {
        switch (location)
        {
            case Location.Home:
                mScorePanel.SetScore(Singleton<Player>.Instance.GetBestScore(), false);
                break;
            case Location.Game:
                break;
            case Location.GameOver:
                break;
            case Location.Tuto:
                break;
            case Location.GameMission:
                // GameMission hides the optional icon, tightens the line spacing, adds a 4-unit
                // bottom margin, and moves the label 5 right while making it 50 smaller than its
                // anchor span.
                if (optionalIcon != null)
                {
                    optionalIcon.gameObject.SetActive(false);
                }
                variableLabel.lineSpacing = -25;
                variableLabel.margin = new Vector4(0f, 0f, 0f, 4f);
                RectTransform rectTransform = variableLabel.rectTransform;
                rectTransform.anchoredPosition = new Vector2(5f, rectTransform.anchoredPosition.y);
                rectTransform.sizeDelta = new Vector2(-50f, rectTransform.sizeDelta.y);
                break;
        }
    }
}
