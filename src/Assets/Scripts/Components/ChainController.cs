/*
 * Wraps a Chain so that callers can read and set the two coil speeds and snap either end off,
 * without using Chain directly.
 */
using UnityEngine;

public class ChainController
{
	private Chain chain;

	public float coilASpeed
	{
		get
		{
			return chain.coilASpeed;
		}
		set
		{
			chain.coilASpeed = value;
		}
	}

	public float coilBSpeed
	{
		get
		{
			return chain.coilBSpeed;
		}
		set
		{
			chain.coilBSpeed = value;
		}
	}

	public ChainController(Chain chain)
	{
		this.chain = chain;
	}

	public void snapOffA()
	{
		chain.snapOffA();
	}

	public void snapOffB()
	{
		chain.snapOffB();
	}
}
