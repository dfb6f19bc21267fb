/*
 * Shows and hides a menu panel by switching its container on and off and, when an Animation is
 * assigned, playing its clips by position: the first on show, the second on hide and the third as
 * an idle clip after showing. Awake records the clip names in the component's order. Coroutines
 * then poll the Animation each frame to clear inAnimation and either start the idle clip or finish
 * hiding.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public abstract class AbstractMenuPage : MonoBehaviour
{
	public delegate void OnHideAnimationEnd();

	[SerializeField]
	public Animation panelAnimation;
	[SerializeField]
	protected GameObject container;

	[HideInInspector]
	public bool inAnimation;

	/// <summary>
	/// Filled once in Awake; each name's index decides its role, so the order of clips on the
	/// component matters.
	/// </summary>
	private List<string> animationsName = new List<string>();

	protected virtual void Awake()
	{
		if (panelAnimation != null)
		{
			foreach (AnimationState _state in panelAnimation)
			{
				animationsName.Add(_state.name);
			}
		}
	}

	public virtual void Show()
	{
		print("结束界面");
		container.SetActive(true);

		if (panelAnimation != null && animationsName.Count > 0)
		{
			panelAnimation.Stop();
			panelAnimation.Play(animationsName[0]);
			inAnimation = true;

			StartCoroutine("playIdleCoroutine");
		}
	}

	public virtual void Hide(OnHideAnimationEnd _hide)
	{
		if (panelAnimation != null && animationsName.Count > 1)
		{
			panelAnimation.Stop();
			panelAnimation.Play(animationsName[1]);
			inAnimation = true;

			// The container stays active until the hide clip finishes; HideContent then calls the
			// callback before deactivating it.
			StartCoroutine(HideContent(_hide));
		}
		else
		{
			container.SetActive(false);

			if (_hide != null)
				_hide();
		}
	}

    public void PlayIdle()
    {
        if(panelAnimation != null && animationsName.Count > 2)
		{
			panelAnimation.Play(animationsName[2]);
		}
    }

	IEnumerator playIdleCoroutine()
	{
		if (panelAnimation != null && animationsName.Count > 2)
		{
			while (true)
			{
				if(panelAnimation.isPlaying)
					yield return new WaitForEndOfFrame();
				else
				{
					inAnimation = false;
					PlayIdle();
					yield break;
				}
			}
		}
		else
		{
			inAnimation = false;
			yield return null;
		}
	}

	IEnumerator HideContent(OnHideAnimationEnd _hide)
	{
		while (true)
		{
				if(panelAnimation.isPlaying)
					yield return new WaitForEndOfFrame();
				else
				{
                    inAnimation = false;

                    if (_hide != null)
						_hide();

					container.SetActive(false);
					yield break;
				}
			
		}
	}
}
