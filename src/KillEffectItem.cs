/*
 * Swaps the kill text sprite for the sprite with the given name.
 */
using UnityEngine;

public class KillEffectItem : MonoBehaviour
{
	public void SetKillText(string name)
	{
		ComponentAssertion.SetSpriteRenderer(this.spriteKillText, name);
	}

	public SpriteRenderer spriteKillText;
}
