/*
 * Plays one clip in full, then keeps replaying it from loopStartTime, so an intro section runs
 * only once before the loop.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class AnimationLoop : MonoBehaviour
{
	[Header("Set animation to Once at WrapMode")]
	[SerializeField]
	private Animation anim;
	[SerializeField]
	private string animName;
	[SerializeField]
	private float loopStartTime;

	private bool hasStarted;

	public void StartAnim()
	{
		StopCoroutine("LoopAnim");
		StartCoroutine("LoopAnim");
	}

	IEnumerator LoopAnim()
	{
		// Waits one frame, then polls every frame; the clip must stop on its own (WrapMode Once)
		// for IsPlaying to turn false and trigger a replay.
		yield return null;

		while (true)
		{
			if (!anim.IsPlaying(animName) && hasStarted)
			{
				anim[animName].time = loopStartTime;
				anim.Play(animName);
			}
			else if (!anim.IsPlaying(animName) && !hasStarted)
			{
				anim.Play(animName);
				hasStarted = true;
			}

			yield return null;
		}
	}

	void OnDestroy()
	{
		StopCoroutine("LoopAnim");
	}
}
