// Stand-in for ByteDance.Union.ApmAgent (ByteDance APM): performance monitoring; starting it is logged, nothing is collected or uploaded.
using UnityEngine;

namespace ByteDance.Union
{
    public static class ApmAgent
    {
        public static void Init()
        {
            Debug.Log("[APM] started");
        }
    }
}
