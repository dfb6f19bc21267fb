/*
 * Base for player objects: caches the Rigidbody2D on Awake and holds a swappable visual child,
 * leaving activation, idle state and event wiring to subclasses.
 */
using UnityEngine;

public abstract class BasePlayer : MonoBehaviour
{
	protected BaseVisualPlayer visual;

	[HideInInspector]
	public Rigidbody2D rb;

	void Awake()
	{
		rb = GetComponent<Rigidbody2D>();
	}

	public abstract void ActivatePlayer();
	public abstract void DeactivatePlayer();
	public abstract void EnterIdleState();
	public abstract void ExitIdleState();
	public abstract void RegisterToEvents();
	public abstract void UnregisterToEvents();

	public virtual void OnTap() { }

	public void AttachVisual(BaseVisualPlayer _visual)
	{
		visual = _visual;
		// Passing false keeps the visual's local values, and the next line centers it on the
		// player.
		visual.transform.SetParent(transform, false);
		visual.transform.localPosition = Vector2.zero;
	}

	public void DetachVisual()
	{
		if(visual != null)
		{
			visual.transform.parent = null;
			visual = null;
		}
	}
}
