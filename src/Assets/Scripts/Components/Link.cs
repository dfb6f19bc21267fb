/*
 * Link calls an owner-supplied callback with its own GameObject when that object is destroyed, so
 * the owner can drop it from a list. LinkInfo is a serializable record for one link: its object,
 * raw and scaled widths, borders, physics body, up to two hinge joints and neighbouring prefab
 * ids.
 */
using UnityEngine;
using System;

public class Link : MonoBehaviour
{
	/// <summary>
	/// Set by the owner. It stays null if no owner registered, and then OnDestroy does nothing.
	/// </summary>
	public Action<GameObject> removeMeFromList;

	public void OnDestroy()
	{
		if (removeMeFromList != null)
			removeMeFromList(gameObject);
	}
}



[Serializable]
public class LinkInfo
{
	public GameObject obj;
	public float width;
	public float widthHalf;
	public float widthScaled;
	public float widthScaledHalf;
	public float leftBorder;
	public float rightBorder;

	public Rigidbody2D rb2D;
	public HingeJoint2D hingleJoint_1;
	public HingeJoint2D hingleJoint_2;

	public int prefabId = -1;
	public int prefabIdNext = -1;
	public int prefabIdPrev = -1;

	/// <summary>
	/// Applies the scale to the object's transform and recomputes both scaled widths from the
	/// unscaled width, so the cached widths always match localScale. For example, width 2 and sX
	/// 1.5 give widthScaled 3 and widthScaledHalf 1.5.
	/// </summary>
	public void updateScaleAndScaleProps(float sX, float sY)
	{
		obj.transform.localScale = new Vector3 (sX, sY, 1);
		widthScaled = width * sX;
		widthScaledHalf = widthScaled / 2;
	}

	public bool hingle1_IsActiveAndConnectedTo(Rigidbody2D rb2)
	{
		return hingleJoint_1.enabled && hingleJoint_1.connectedBody == rb2;
	}

	/// <summary>
	/// Unlike the first hinge, the second joint can be null, so it is null-checked before its state
	/// is read.
	/// </summary>
	public bool hingle2_IsExistActiveAndConnectedTo(Rigidbody2D rb2)
	{
		return hingleJoint_2 != null && hingleJoint_2.enabled && hingleJoint_2.connectedBody == rb2;
	}
}
