// Stand-in for ByteDance.Union.LGLogManager (ByteDance LightGame SDK): the SDK's event log; the user id it is given is logged.
using UnityEngine;

namespace ByteDance.Union
{
    public static class LGLogManager
    {
        public static void SetUserUniqueID(string userUniqueID)
        {
            Debug.Log("[LightGame] user unique id: " + userUniqueID);
        }
    }
}
