// Stand-in for the SuperBlur camera effect (namespace SuperBlur): an empty behaviour that is only switched on and off
// through enabled. Nothing is blurred.
namespace SuperBlur
{
    public class SuperBlur : UnityEngine.MonoBehaviour
    {
    }
}
