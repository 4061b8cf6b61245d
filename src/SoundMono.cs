using UnityEngine;

/// <summary>
/// Mono接口
/// </summary>
public class SoundMono : MonoBehaviour {
    
}
