// Stand-in for UnityEngine.Animator (Unity engine): a component that holds nothing, no animation.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
    }
}
