/*
 * Shrinks this UI rect inward once at Start by the safe-area insets the SDK reports, each side by
 * its own inset.
 */
using welvabex;
using UnityEngine;

public class StackBall_FitSafeArea : MonoBehaviour
{
    struct SafeArea
    {
        public int left, top, right, bottom;
    }

    RectTransform _selfRect;

    void Start()
    {
        _selfRect = GetComponent<RectTransform>();
        welvabex.Rect safeRect = GaltaBex.getSafeInsets();
        _selfRect.offsetMax -= new Vector2(safeRect.right, safeRect.top);
        _selfRect.offsetMin += new Vector2(safeRect.left, safeRect.bottom);
    }
}
