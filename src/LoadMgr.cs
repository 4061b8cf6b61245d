/*
 * Declares a load callback that receives a LoadState and the UnityEngine.WWW object.
 */
using UnityEngine;

public delegate void WWWLoadCallBack(LoadState loadState, WWW www);
