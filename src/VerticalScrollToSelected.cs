/*
 * Each frame, eases the ScrollRect's vertical position toward the element currently selected by
 * the EventSystem, so keyboard or gamepad navigation keeps the choice in view. It follows only a
 * direct child of the content or a child of such a child, and in the second case it uses the
 * parent instead.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class VerticalScrollToSelected : MonoBehaviour
{

    public float scrollSpeed=10;

    private ScrollRect m_ScrollRect;
    private RectTransform m_RectTransform;
    private RectTransform m_ContentRectTransform;
    private RectTransform m_SelectedRectTransform;
    private GameObject LastSelected;

    void Awake()
    {
        m_ScrollRect = GetComponent<ScrollRect>();
        m_RectTransform = GetComponent<RectTransform>();
        m_ContentRectTransform = m_ScrollRect.content;
    }

    void Update()
    {
        UpdateScrollToSelected();
    }

    void UpdateScrollToSelected()
    {
        GameObject selected = EventSystem.current.currentSelectedGameObject;

        if (selected == null)
            return;

        if (selected.transform.parent != m_ContentRectTransform.transform)
        {
            if (selected.transform.parent.parent == m_ContentRectTransform.transform)
                selected = selected.transform.parent.gameObject;
            else
                return;
        }

        LastSelected = selected;
        m_SelectedRectTransform = selected.GetComponent<RectTransform>();

        // diff.y gives the selected element's vertical offset from the view, which is then turned
        // into a distance along the content height.
        Vector3 diff = m_RectTransform.localPosition - m_SelectedRectTransform.localPosition;

        float maxHeight = m_ContentRectTransform.rect.height - m_RectTransform.rect.height;
        // Content no taller than the view has nothing to scroll.
        if (maxHeight <= 0)
            return;

        // Example: content 1000 and view 400 give maxHeight 600; at normalized y 0.5
        // scrollPosition is 300, and an item 100 high gives a window of 250 to 350. A diff.y of
        // 700 gives selectedPosition 300, which is above 250, so the target is (300 + 50) / 600 ≈
        // 0.583.
        float selectedPosition = m_ContentRectTransform.rect.height - diff.y;
        float scrollPosition = m_ScrollRect.normalizedPosition.y * maxHeight;

        float selectedPositionMin = scrollPosition - (m_SelectedRectTransform.rect.height / 2);
        float selectedPositionMax = scrollPosition + (m_SelectedRectTransform.rect.height / 2);

        if (selectedPosition > selectedPositionMin)
        {
            float newY = selectedPosition - selectedPositionMin;
            float newNormalizedY = (scrollPosition + newY) / maxHeight;
            // The Approximately check stops the position from being rewritten once it already
            // matches the target.
            if (!Mathf.Approximately(m_ScrollRect.verticalNormalizedPosition, newNormalizedY))
            {
                // Lerp closes a fraction scrollSpeed × deltaTime of the gap each frame, clamped to
                // 1; at speed 10 and 0.016 s that is 16%. The x component is eased toward 0 as
                // well.
                m_ScrollRect.normalizedPosition = Vector2.Lerp(m_ScrollRect.normalizedPosition, new Vector2(0, newNormalizedY), scrollSpeed * Time.deltaTime);
            }
        }
        else if (selectedPosition < selectedPositionMax)
        {
            float newY = selectedPosition - selectedPositionMax;
            float newNormalizedY = (scrollPosition + newY) / maxHeight;
            if (!Mathf.Approximately(m_ScrollRect.verticalNormalizedPosition, newNormalizedY))
            {
                m_ScrollRect.normalizedPosition = Vector2.Lerp(m_ScrollRect.normalizedPosition, new Vector2(0, newNormalizedY), scrollSpeed * Time.deltaTime);
            }
        }
    }
}
