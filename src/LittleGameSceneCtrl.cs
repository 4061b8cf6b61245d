/*
 * Sets up the scene for the Jump, Circle and Wall play types. Awake registers the static Instance
 * and sizes every listed camera from the screen aspect. Start instantiates the environment prefab
 * under this object and starts the guide for the current play type. When loading is ready, it
 * calls FakeStart on the controller that matches that type and then plays the background music.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LittleGameSceneCtrl : MonoBehaviour
{
	private void Awake()
	{
		if (LittleGameSceneCtrl.Instance == null)
		{
			LittleGameSceneCtrl.Instance = this;
		}
		this.SetCameraSize();
	}

	private void SetCameraSize()
	{
		float refAspect = 0.5625f;
		float aspect = (float)Screen.width / (float)Screen.height;
		// The base size 9.5625 holds for aspects from 0.5625 to 0.75. Narrower screens, clamped at
		// 0.474, get a larger size: 0.5 gives 9.5625 × 1.125 ≈ 10.76. Wider screens, clamped at 1,
		// get a smaller one: 1.0 gives 1460/1920 × 9.5625 − 0.1 ≈ 7.17.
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
		this.LoadGamePlayEnvironment();
		SingletonInstance<GuideCtrl>.GetInstance().StartGuideLevel_LittleGame(SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType);
		SingletonInstance<LoadingMgr>.GetInstance().ReadyToEndLoading(delegate
		{
			switch (SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType)
			{
			case GamePlayType.JumpLevel:
			case GamePlayType.Jump:
				SingletonInstance<JumpPlayCtrl>.GetInstance().FakeStart();
				break;
			case GamePlayType.CircleLevel:
			case GamePlayType.Circle:
				SingletonInstance<CirclePlayCtrl>.GetInstance().FakeStart();
				break;
			case GamePlayType.WallLevel:
			case GamePlayType.Wall:
				SingletonInstance<WallPlayCtrl>.GetInstance().FakeStart();
				break;
			default:
				// This is thrown when the loading callback runs, so an unhandled play type fails
				// only at the end of loading.
				throw new Exception("undefined LittleGame Type is : " + SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType.ToString());
			}
			SoundManager.GetInstance().PlayBGMusic(2);
		});
	}

	private void OnLevelError()
	{
	}

	private void OnDestroy()
	{
		if (LittleGameSceneCtrl.Instance != null)
		{
			LittleGameSceneCtrl.Instance = null;
		}
	}

	private void LoadGamePlayEnvironment()
	{
		GameObject environment = global::UnityEngine.Object.Instantiate<GameObject>(ResourceManager.Load<GameObject>(ConstData.GAME_PLAY_ENVIRONMENT_PREFAB));
		// SetParent keeps the world pose by default, so the local position, rotation and scale are
		// reset to put the environment at this object's origin.
		environment.transform.SetParent(base.transform);
		environment.transform.localPosition = Vector3.zero;
		environment.transform.localRotation = Quaternion.Euler(Vector3.zero);
		environment.transform.localScale = Vector3.one;
	}

	public static LittleGameSceneCtrl Instance;

	public List<Transform> tranCamera = new List<Transform>();

	public Transform tranDecorateRoot;

	public Transform tranMapRoot;

	public Transform tranObstacleRoot;

	public Transform tranPropRoot;

	public Transform[] tranMarbleRoot;
}
