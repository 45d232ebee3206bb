// Stand-in for DOTween Pro's DOTweenAnimation component (DG.Tweening). In this build no inspector-made tween is attached
// to it, so DOGoto has nothing to rewind or play; the call is accepted and does nothing.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public void DOGoto(float time, bool andPlay)
        {
        }
    }
}
