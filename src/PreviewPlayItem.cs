/*
 * Runs a marble preview as a Preview game on level 1001. BeginPreview sets the chosen marble for
 * the player and fills one opponent slot for each entry in PreviewLevelData.marbleTran02 with the
 * first configured marble at level 1. It then starts PreviewPlayCtrl, passing true only on its
 * first call. Destroying the object clears Instance and ends the game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PreviewPlayItem : MonoBehaviour
{
	public int CurrPreviewId { get; private set; }

	private void Awake()
	{
		if (PreviewPlayItem.Instance == null)
		{
			PreviewPlayItem.Instance = this;
		}
	}

	private void OnDestroy()
	{
		PreviewPlayItem.Instance = null;
		SingletonInstance<PreviewPlayCtrl>.GetInstance().GameOver();
	}

	public void BeginPreview(int marbleId)
	{
		this.CurrPreviewId = marbleId;
		SingletonInstance<GamePlayCenter>.GetInstance().CreateGamePlay(1001, GamePlayType.Preview, false);
		int[] currPreviewId = new int[]
		{
			this.CurrPreviewId
		};
		SingletonInstance<GamePlayCenter>.GetInstance().SetSelfPlayerMarble(currPreviewId);
		List<GamePlayCenter.SelectMarbleInfo> list = new List<GamePlayCenter.SelectMarbleInfo>();
		for (int i = 0; i < SingletonInstance<GamePlayCenter>.GetInstance().PreviewLevelData.marbleTran02.Count; i++)
		{
			GamePlayCenter.SelectMarbleInfo selectMarbleInfo = new GamePlayCenter.SelectMarbleInfo();
			selectMarbleInfo.marbleId = SuperConfig.ConfigDataBase<CFG_Marble>.All[0].id;
			selectMarbleInfo.level = 1;
			list.Add(selectMarbleInfo);
		}
		SingletonInstance<GamePlayCenter>.GetInstance().SetOtherPlayerMarble(list);
		SingletonInstance<PreviewPlayCtrl>.GetInstance().FakeStart(this.isCreate);
		this.isCreate = false;
	}

	public void EndPreview()
	{
		SingletonInstance<PreviewPlayCtrl>.GetInstance().GameOver();
	}

	public void DestoryPreview()
	{
		this.EndPreview();
		// DestroyImmediate runs OnDestroy at once, so GameOver is called a second time there.
		global::UnityEngine.Object.DestroyImmediate(base.gameObject);
	}

	public static PreviewPlayItem Instance;

	public Transform tranDecorateRoot;

	public Transform tranMapRoot;

	public Transform tranObstacleRoot;

	public Transform tranPropRoot;

	public Transform[] tranMarbleRoot;

	private bool isCreate = true;
}
