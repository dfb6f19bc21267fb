/*
 * Runs a horizontal character carousel inside a ScrollRect. Start caches the layout data and calls
 * PositionContent after a short delay. PositionContent computes the clamp positions and the
 * per-item step, then places the content at the first character. OnScrollValueChanged converts the
 * scroll offset to a character index and clamps the content when it passes either end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpinContent : MonoBehaviour
{
	[SerializeField]
	private ScrollRect scrollRect;

	[SerializeField]
	private List<RectTransform> characters;

	private RectTransform rectTr;

	private RectTransform firstChildTr;

	private HorizontalLayoutGroup hGroup;

	private float elementSpace;

	private float spaceBetweenChars;

	private Vector3 leftClampPos;

	private Vector3 rightClampPos;

	private int currentCharIndex;

	private void Start()
	{
		rectTr = GetComponent<RectTransform>();
		hGroup = GetComponent<HorizontalLayoutGroup>();
		elementSpace = hGroup.spacing;
		firstChildTr = characters[0];
		// The rect widths are read only after this delay rather than during Start itself.
		Invoke("PositionContent", 0.01f);
	}

	private void PositionContent()
	{
		float width = rectTr.rect.width;
		spaceBetweenChars = elementSpace + firstChildTr.rect.width;
		// With a width of 1000, spacing of 20 and a child width of 200, the right clamp x is 500 -
		// 20 + 100 = 580. The left clamp is -580 and the step is 220.
		rightClampPos = new Vector3(width / 2f - elementSpace + firstChildTr.rect.width / 2f, rectTr.localPosition.y);
		leftClampPos = new Vector3(-rightClampPos.x, rightClampPos.y);
		rectTr.localPosition = rightClampPos;
		currentCharIndex = 0;
	}

	public void OnScrollValueChanged()
	{
		// With clamp 580 and localPosition.x 360, the offset is 220, and 220 / 220 gives index 1.
		// Indexes outside the children range are ignored.
		int charIndex = (int)((int)(rightClampPos.x - rectTr.localPosition.x) / spaceBetweenChars);
		if (charIndex != currentCharIndex && charIndex >= 0 && charIndex <= rectTr.childCount - 1)
		{
			currentCharIndex = charIndex;
		}
		// Clamping applies only when moving toward the passed edge, and it also stops the scroll's
		// inertia.
		if (scrollRect.velocity.x > 0f)
		{
			if (rectTr.localPosition.x > rightClampPos.x)
			{
				rectTr.localPosition = rightClampPos;
				scrollRect.velocity = Vector2.zero;
			}
		}
		else if (scrollRect.velocity.x < 0f && rectTr.localPosition.x < leftClampPos.x)
		{
			rectTr.localPosition = leftClampPos;
			scrollRect.velocity = Vector2.zero;
		}
	}
}
