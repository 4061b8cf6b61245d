/*
 * Full-screen video ad whose show call does nothing, so asking it to display has no effect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


using ByteDance.Union;

namespace ByteDance.Union
{
    public class EditorMediationFullScreenVideoAd : AbsMediationFullScreenVideoAd
    {
        public override void showFullScreenVideoAd()
        {
        }
    }
}
