// Stand-in for UnityEngine.Animator (Unity engine): parameters and the last state played, no animation.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
    }
}
