/*
 * Sets the sprite and the local placement of the text shown when a marble is knocked out.
 */
using UnityEngine;

public class UIItemMarbleOutEffect : MonoBehaviour
{
    public SpriteRenderer spriteOutText;

    public void SetKillText(string name)
    {
        ComponentAssertion.SetSpriteRenderer(spriteOutText, name);
    }

    /// <summary>
    /// Both values are local to the sprite's parent.
    /// </summary>
    public void SetKillTextTransfor(Vector3 pos, Vector3 scale)
    {
        spriteOutText.transform.localPosition = pos;
        spriteOutText.transform.localScale = scale;
    }
}
