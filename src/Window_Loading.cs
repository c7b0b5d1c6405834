/*
 * Plays one of the two loading animations, chosen at random, while shown, and stops it on hide.
 */
using UnityEngine;

class Window_Loading: Core.BaseWindow
{
    public tk2dSpriteAnimator anim;
    
    private static string[] g_animations =
    {
        "loading1",
        "loading2"
    };

    public override void onShow(params object[] args)
    {
        // The integer Random.Range excludes its upper bound, so the index is 0 or 1.
        anim.Play( g_animations[Random.Range(0, g_animations.Length)] );
        
        base.onShow(args);
    }

    public override void onHide(System.Action executeOnHide)
    {
        anim.Stop();
        
        base.onHide(executeOnHide);
    }
}
