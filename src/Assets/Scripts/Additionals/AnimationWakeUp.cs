/*
 * Drives a set of Animation components: StartAnim plays them once and resumes them, StopAnim
 * freezes them by setting every state's speed to 0, and OnWakeUp plays them and removes this
 * object.
 */
using UnityEngine;

public class AnimationWakeUp : MonoBehaviour
{
	public Animation[] ObjectsToAnimate;

	private bool animStarted;

	public void OnWakeUp()
	{
		for (int i = 0; i < ObjectsToAnimate.Length; i++)
		{
			if (ObjectsToAnimate[i] != null)
				ObjectsToAnimate[i].Play();
		}

		Destroy(gameObject);
	}

	public void StartAnim()
	{
		if (!animStarted)
		{
			PlayAnim();
		}

		for (int i = 0; i < ObjectsToAnimate.Length; i++)
		{
			foreach (AnimationState _state in ObjectsToAnimate[i])
			{
				// Speed 1 resumes the clips from where StopAnim froze them instead of restarting
				// them.
				_state.speed = 1;
			}
		}
	}

	void PlayAnim()
	{
		for (int i = 0; i < ObjectsToAnimate.Length; i++)
		{
			if (ObjectsToAnimate[i] != null)
				ObjectsToAnimate[i].Play();
		}

		animStarted = true;
	}

	public void StopAnim()
	{
		for (int i = 0; i < ObjectsToAnimate.Length; i++)
		{
			foreach (AnimationState _state in ObjectsToAnimate[i])
			{
				_state.speed = 0;
			}
		}
	}
}
