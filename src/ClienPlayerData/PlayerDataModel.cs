/*
 * Keeps the latest S2CPlayerData given to SetPlayerData on a singleton, readable inside the
 * assembly and replaced on each call.
 */
using System.Collections; using System.Collections.Generic; using UnityEngine;
namespace ClienPlayerData {
	/// <summary>
	/// 用于保存S2CPlayerData数据,方便需要时调用
	/// </summary>
	public class PlayerDataModel : SingletonInstance<PlayerDataModel> {
		internal S2CPlayerData PlayerData { get; private set; }
		public void SetPlayerData(S2CPlayerData data) {
			PlayerData = data;
		}
	}
}
