/*
 * Sets up the PVE play scene. Awake registers the static Instance and sizes the cameras by the
 * same aspect rules as LittleGameSceneCtrl. Start loads the environment prefab, and when loading
 * finishes it starts PVEPlayCtrl and the background music. If Start throws, the level is reported
 * as broken and the player is sent to the main menu with a warning page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PVEPlaySceneCtrl : MonoBehaviour
{
	private void Awake()
	{
		if (PVEPlaySceneCtrl.Instance == null)
		{
			PVEPlaySceneCtrl.Instance = this;
		}
		this.SetCameraSize();
	}

	private void SetCameraSize()
	{
		// For example, an aspect of 0.474 or narrower gives 9.5625 × 1.1867 ≈ 11.35, and an aspect
		// of 0.8 gives 1460/0.8/1920 × 9.5625 − 0.1 ≈ 8.99.
		float refAspect = 0.5625f;
		float aspect = (float)Screen.width / (float)Screen.height;
		float orthoSize = 17f * refAspect;
		if (aspect < 0.474f)
		{
			aspect = 0.474f;
		}
		if (refAspect > aspect)
		{
			orthoSize = 17f * refAspect * (refAspect / aspect);
		}
		else if (aspect > 0.75f)
		{
			if (aspect > 1f)
			{
				aspect = 1f;
			}
			orthoSize = 1460f / aspect / 1920f * 17f * refAspect - 0.1f;
		}
		for (int i = 0; i < this.tranCamera.Count; i++)
		{
			this.tranCamera[i].GetComponent<Camera>().orthographicSize = orthoSize;
		}
	}

	private void Start()
	{
		try
		{
			this.LoadGamePlayEnvironment();
			// The catch below handles an exception from this callback only if ReadyToEndLoading
			// runs it before returning.
			SingletonInstance<LoadingMgr>.GetInstance().ReadyToEndLoading(delegate
			{
				PVEPlayCtrl.GetInstance().FakeStart();
				SoundManager.GetInstance().PlayBGMusic(2);
			});
		}
		catch (Exception ex)
		{
			CustomDebug.LogError("Start PVE Level Error! Level id is : " + SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId);
			CustomDebug.LogError(ex.Message);
			this.OnLevelError();
		}
	}

	private void OnLevelError()
	{
		// Reports the zone and level ids first, then ends loading with no callback, hides the
		// gameplay window and switches to the main menu status before showing the warning.
		C2SPVELevelError c2SPVELevelError = new C2SPVELevelError();
		c2SPVELevelError.zoneId = SingletonInstance<GamePlayCenter>.GetInstance().ZoneId;
		c2SPVELevelError.levelId = SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId;
		SingletonInstance<FakeClient.ClientMsgHandler>.GetInstance().SendMsg_PVELevelError(c2SPVELevelError);
		SingletonInstance<LoadingMgr>.GetInstance().ReadyToEndLoading(null);
		UIManager.HideUI("PVPGamePlayWindow");
		ApplicationStatusManager.EnterStatus<MainMenuStatus>(true);
		SingletonInstance<WarnPageCtrl>.GetInstance().BeginWarnPage(new UIData_WarnPage("提示", "该关卡存在异常,已解锁下个关卡。"));
	}

	private void OnDestroy()
	{
		if (PVEPlaySceneCtrl.Instance != null)
		{
			PVEPlaySceneCtrl.Instance = null;
		}
	}

	private void LoadGamePlayEnvironment()
	{
		GameObject environment = global::UnityEngine.Object.Instantiate<GameObject>(ResourceManager.Load<GameObject>(ConstData.GAME_PLAY_ENVIRONMENT_PREFAB));
		environment.transform.SetParent(base.transform);
		environment.transform.localPosition = Vector3.zero;
		environment.transform.localRotation = Quaternion.Euler(Vector3.zero);
		environment.transform.localScale = Vector3.one;
	}

	public static PVEPlaySceneCtrl Instance;

	public List<Transform> tranCamera = new List<Transform>();

	public Transform tranDecorateRoot;

	public Transform tranMapRoot;

	public Transform tranObstacleRoot;

	public Transform tranPropRoot;

	public Transform[] tranMarbleRoot;
}
