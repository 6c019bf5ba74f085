/*
 * Each frame, eases a horizontal ScrollRect toward whichever item the EventSystem has selected. A
 * selection nested up to three levels under the content is traced up to its direct child of the
 * content; any other selection is ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))]
public class HorizontalScrollToSelected : MonoBehaviour {

	public float scrollSpeed = 10f;
	
	private ScrollRect m_ScrollRect;
	private RectTransform m_RectTransform;
	private RectTransform m_ContentRectTransform;
	
	private RectTransform m_SelectedRectTransform;
	
	private GameObject LastSelected;
	
	private void Awake()
	{
		m_ScrollRect = GetComponent<ScrollRect>();
		m_RectTransform = GetComponent<RectTransform>();
		m_ContentRectTransform = m_ScrollRect.content;
	}

	private void Update()
	{
		
		UpdateScrollToSelected();
	}
	
	private void UpdateScrollToSelected()
	{
		GameObject selected = EventSystem.current.currentSelectedGameObject;

		if (selected == null)
			return;

		// If the selected object is not the child of the scroll rect content, don't attempt to scroll to it.
		if(selected.transform.parent != m_ContentRectTransform.transform)
		{
			if(selected.transform.parent != null && selected.transform.parent.parent == m_ContentRectTransform.transform)
			{
				selected = selected.transform.parent.gameObject;
			}
			else if(selected.transform.parent != null && selected.transform.parent.parent != null && selected.transform.parent.parent.parent == m_ContentRectTransform.transform)
			{
				selected = selected.transform.parent.parent.gameObject;
			}
			else
			{
				return;
			}
		}
		
		LastSelected = selected;

		m_SelectedRectTransform = selected.GetComponent<RectTransform>();
		
		// maxWidth is how far the content can scroll, and converts the normalized position to
		// pixels.
		float maxWidth = m_ContentRectTransform.rect.width - m_RectTransform.rect.width;
		// Content no wider than the view has nothing to scroll.
		if(maxWidth <= 0)
			return;
		
		float SelectedPosition = m_SelectedRectTransform.localPosition.x - m_SelectedRectTransform.rect.width / 2;
		float ScrollPosition = m_ScrollRect.normalizedPosition.x * maxWidth;
		
		float Left = ScrollPosition - m_SelectedRectTransform.rect.width / 2;
		float Right = ScrollPosition + m_SelectedRectTransform.rect.width / 2;
		
		// Both branches reduce to a target of the item's local x over maxWidth, or that minus its
		// width. Example: content 1000, view 400, so maxWidth 600; item at x 300, width 100,
		// normalized 0.2: SelectedPosition 250 exceeds Left 70, so the target is 300/600 = 0.5.
		if(SelectedPosition > Left)
		{
			float delta = SelectedPosition - Left;
			float xScrollTarget = (ScrollPosition + delta) / maxWidth;
			
			if (!Mathf.Approximately(m_ScrollRect.horizontalNormalizedPosition, xScrollTarget))
			{
				// Lerp covers scrollSpeed times deltaTime of the remaining gap each frame, about a
				// sixth at 10 and 60 frames per second; Approximately stops it once at target.
				m_ScrollRect.normalizedPosition = Vector2.Lerp(m_ScrollRect.normalizedPosition, new Vector2(xScrollTarget, m_ScrollRect.verticalNormalizedPosition), scrollSpeed * Time.deltaTime);
			}
		}
		else if(SelectedPosition < Right)
		{
			float delta = SelectedPosition - Right;
			float xScrollTarget = (ScrollPosition + delta) / maxWidth;
			
			if (!Mathf.Approximately(m_ScrollRect.horizontalNormalizedPosition, xScrollTarget))
			{
				m_ScrollRect.normalizedPosition = Vector2.Lerp(m_ScrollRect.normalizedPosition, new Vector2(xScrollTarget, m_ScrollRect.verticalNormalizedPosition), scrollSpeed * Time.deltaTime);
			}
		}
	}
}
