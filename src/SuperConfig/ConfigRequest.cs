/*
 * Lets a Unity coroutine yield until the supplied isDone delegate returns true; Unity polls
 * keepWaiting each frame.
 */
using System;
using UnityEngine;

namespace SuperConfig
{
    public class ConfigRequest : CustomYieldInstruction
    {
        private readonly Func<bool> isDone;
        
        public ConfigRequest(Func<bool> isDone)
        {
            this.isDone = isDone;
        }

        public override bool keepWaiting => !isDone.Invoke();
    }
}
