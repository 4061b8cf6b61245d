// Stand-in for SimpleNetCore.NetDebug (SimpleNet): the library's log outputs, set by the game.
using System;

namespace SimpleNetCore
{
    public static class NetDebug
    {
        public static Action<string> Log;

        public static Action<string> LogError;
    }
}
