/*
 * Holds the left and right sprite renderers for this effect.
 */
using UnityEngine;

public class MarbleColliderEffectItem : MonoBehaviour
{
	public SpriteRenderer spriteLeft;

	public SpriteRenderer spriteRight;
}
