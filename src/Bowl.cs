/*
 * Fills the bowl: sets Filled, shows the splash, plays it once and swaps in the full-bowl sprite.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class Bowl : MonoBehaviour
{
    public bool Filled;
    public SkeletonAnimation Splash;

    public void Fill()
    {
        Filled = true;
        Splash.GetComponent<MeshRenderer>().enabled = true;
        Splash.state.SetAnimation(0, "Splash", false);
        GetComponent<tk2dSprite>().SetSprite("ST_Env_BowlFull");
    }
}
