/*
 * Drives one player's aiming display: the hand sprites for a chosen glove, the aim line, the
 * target and self direction arrows, and the force readout. ShowCtrlReady turns on the root and the
 * aim group, shows the ready hand and stretches both arrows using the glove's config. ShowCtrlShot
 * swaps to the shot hand and hides the aim group and both arrows. Half a second later it hides the
 * root through HideCtrl. While aiming, the other setters update rotation, line length, marble
 * point and force.
 */
using TMPro;
using UnityEngine;

public class CtrlInfoItem : MonoBehaviour
{
	public void SetGloveImg(int gloveId)
	{
		// Both hand sprites share one base name from the glove config, with "_0" for the ready
		// pose and "_1" for the shot pose.
		string handSprite = SuperConfig.ConfigDataBase<CFG_Hand>.Get(gloveId).handSprite;
		ComponentAssertion.SetSpriteRenderer(this.readyHand, handSprite + "_0");
		ComponentAssertion.SetSpriteRenderer(this.shotHand, handSprite + "_1");
	}

	public void ShowCtrlReady(int gloveId)
	{
		this.SetGloveImg(gloveId);
		ComponentAssertion.SetGameObjectActive(this.tranThis, true);
		ComponentAssertion.SetGameObjectActive(this.tranAim, true);
		this.SetReady();
		// Sets the arrow length factor: a sightLineAddition of 81 gives 1, 162 gives 2, and 0
		// collapses both arrows. Only the Y axis is scaled.
		this.dirLineScale = (float)SuperConfig.ConfigDataBase<CFG_Hand>.Get(gloveId).sightLineAddition / 81f;
		this.spriteTarDir.transform.localScale = new Vector3(1f, this.dirLineScale, 1f);
		this.spriteSelfDir.transform.localScale = new Vector3(1f, this.dirLineScale, 1f);
	}

	public void ShowCtrlShot()
	{
		this.SetShot();
		ComponentAssertion.SetGameObjectActive(this.tranAim, false);
		this.HideTarDir();
		this.HideSelfDir();
		// Unity looks HideCtrl up by name, so renaming that method silently stops the delayed
		// hide.
		base.Invoke("HideCtrl", 0.5f);
	}

	public void HideCtrl()
	{
		ComponentAssertion.SetGameObjectActive(this.tranThis, false);
	}

	public void ChangeRotate(Vector3 euler)
	{
		this.tranRotation.localRotation = Quaternion.Euler(euler);
	}

	private void SetReady()
	{
		ComponentAssertion.SetGameObjectActive(this.readyHand.gameObject, true);
		ComponentAssertion.SetGameObjectActive(this.shotHand.gameObject, false);
	}

	private void SetShot()
	{
		ComponentAssertion.SetGameObjectActive(this.readyHand.gameObject, false);
		ComponentAssertion.SetGameObjectActive(this.shotHand.gameObject, true);
	}

	public void SetAimLine(float length, int quality)
	{
		// Width stays fixed at 0.25 and length is scaled by 0.01, so a length of 500 gives 5
		// units.
		this.spriteAimLine.size = new Vector2(0.25f, length * 0.01f);
		ComponentAssertion.SetSpriteRenderer(this.spriteAimLine, "D_battle_aimLine_" + quality.ToString());
	}

	public void SetMarblePoint(Vector3 pos)
	{
		this.spriteMarblePoint.transform.position = pos;
	}

	public void ShowTarDir(Vector3 pos, Vector3 angle, bool isSelf, int delLevel)
	{
		ComponentAssertion.SetGameObjectActive(this.tranTarDir, true);
		ComponentAssertion.SetSpriteRenderer(this.spriteTarDir, isSelf ? "D_aim_arrow02" : "D_aim_arrow03");
		this.tranTarDir.transform.position = pos;
		this.tranTarDir.transform.localEulerAngles = angle;
		string resName = "D_aim_line_01";
		// The sign of delLevel picks the line sprite, replacing whatever SetAimLine chose from
		// quality.
		if (delLevel > 0)
		{
			resName = "D_aim_line_02";
		}
		else if (delLevel < 0)
		{
			resName = "D_aim_line_03";
		}
		ComponentAssertion.SetSpriteRenderer(this.spriteAimLine, resName);
	}

	public void HideTarDir()
	{
		ComponentAssertion.SetGameObjectActive(this.tranTarDir, false);
	}

	public void ShowSelfDir(Vector3 pos, Vector3 angle)
	{
		ComponentAssertion.SetGameObjectActive(this.tranSelfDir, true);
		this.tranSelfDir.transform.position = pos;
		this.tranSelfDir.transform.localEulerAngles = angle;
	}

	public void HideSelfDir()
	{
		ComponentAssertion.SetGameObjectActive(this.tranSelfDir, false);
	}

	public void SetForceText(float value)
	{
		// Shows two decimals, so 0.5 displays as 0.50.
		ComponentAssertion.SetTextMesh(this.txtForce, value.ToString("f2"));
	}

	public void SetForceSprite(float value)
	{
		this.spriteForceRate.material.SetFloat("_FillAmount", value);
	}

	public Transform tranThis;

	public Transform tranRotation;

	public Transform tranAim;

	public SpriteRenderer spriteAimLine;

	public SpriteRenderer spriteMarblePoint;

	public SpriteRenderer readyHand;

	public SpriteRenderer shotHand;

	public Transform tranTarDir;

	public SpriteRenderer spriteTarDir;

	public Transform tranSelfDir;

	public SpriteRenderer spriteSelfDir;

	public TextMeshPro txtForce;

	public SpriteRenderer spriteForceRate;

	private float dirLineScale;
}
