/*
 * Sizes a 2D box or circle collider to a sprite's pixel rect, trimming delValue from each side in
 * scaled units, then centers the collider and floors each size at 0.1.
 */
using UnityEngine;

public static class ColliderSizeTool
{
	public static void SetColliderSize (BoxCollider2D collider, SpriteRenderer img, float delValue)
	{
		if (collider == null || img == null)
			return;
		// For a sprite 200 pixels wide at x scale 2 with delValue 10, width is (400 - 20) / 2 *
		// 0.01 = 1.9.
		float width = ((img.sprite.rect.width * img.transform.localScale.x) - (delValue * 2)) / img.transform.localScale.x * 0.01f;
		float height = ((img.sprite.rect.height * img.transform.localScale.y) - (delValue * 2)) / img.transform.localScale.y * 0.01f;
		if (width < 0.1f)
			width = 0.1f;
		if (height < 0.1f)
			height = 0.1f;
		collider.offset = Vector2.zero;
		collider.size = new Vector2 (width, height);
	}

	public static void SetColliderSize (CircleCollider2D collider, SpriteRenderer img, float delValue)
	{
		if (collider == null || img == null)
			return;
		float radius = ((img.sprite.rect.width * img.transform.localScale.x / 2) - delValue) / img.transform.localScale.x * 0.01f;
		if (radius < 0.1f)
			radius = 0.1f;
		collider.offset = Vector2.zero;
		collider.radius = radius;
	}
}
