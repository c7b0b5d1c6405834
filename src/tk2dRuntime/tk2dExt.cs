/*
 * Declares a contract for objects that can say whether they use a given sprite collection and can
 * be force-rebuilt, plus animator extensions that jump to a clip frame and halt there.
 */
namespace tk2dRuntime {
    public interface ISpriteCollectionForceBuild {
        bool UsesSpriteCollection ( tk2dSpriteCollectionData spriteCollection );
        void ForceBuild ();
    }
}

static class tk2dExt {
    /// <summary>
    /// Play selects the clip so SetFrame lands in it, and Stop then leaves the animator on that
    /// frame.
    /// </summary>
    public static void GotoAndStop ( this tk2dSpriteAnimator _this, tk2dSpriteAnimationClip anim, int frameId = 0, bool events = true ) {
        _this.Play ( anim );
        _this.SetFrame ( frameId, events );
        _this.Stop ();
    }

    public static void GotoAndStop ( this tk2dSpriteAnimator _this, string anim, int frameId = 0, bool events = true ) {
        _this.Play ( anim );
        _this.SetFrame ( frameId, events );
        _this.Stop ();
    }
}
