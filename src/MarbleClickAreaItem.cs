/*
 * Keeps a click area attached to its marble. Once marbleInfo is set, AddEvent makes the area
 * follow the marble's position and destroy itself when the marble goes out.
 */
using System;
using UnityEngine;

public class MarbleClickAreaItem : MonoBehaviour
{
	public void OnChangePos(Vector3 value)
	{
		base.transform.localPosition = value;
	}

	public void OnOut(bool b, int i)
	{
		this.RemoveEvent();
		global::UnityEngine.Object.Destroy(base.gameObject);
	}

	public void AddEvent()
	{
		this.marbleInfo.componentTransform.onChangeCurrPos += this.OnChangePos;
		this.marbleInfo.onOut += this.OnOut;
	}

	private void RemoveEvent()
	{
		this.marbleInfo.componentTransform.onChangeCurrPos -= this.OnChangePos;
		this.marbleInfo.onOut -= this.OnOut;
	}

	public int marbleIndex;

	public PlayerMarbleInfo marbleInfo;
}
