using UnityEngine.UI;

namespace TeltaVio.Extensions
{
    public static class ScrollRectExtensions
    {
        public static void ScrollToLeft(this ScrollRect scrollRect)
        {
            scrollRect.horizontalNormalizedPosition = 0f;
        }
    }
}
