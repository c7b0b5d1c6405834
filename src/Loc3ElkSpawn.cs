/*
 * World for a running elk. doSpawn initialises and respawns it. The path is chosen only when the
 * event _selectRndPath arrives through sendEvent, which picks a random entry and takes both the
 * path and the mirroring from it.
 */
using UnityEngine;
using AI;

class Loc3ElkSpawn : MonoBehaviour, IAIWorld
{
    public Loc3Elk elk;

    [System.Serializable]
    public class PathData
    {
        public Spline path;
        /// <summary>
        /// Copied to the elk's MirrorX when this entry is picked.
        /// </summary>
        public bool leftToRight;
    }

    public PathData[] path;
	// Use this for initialization

	void Start ()
    {
        if (!Application.isPlaying)
            return;
	}

    void _selectRndPath()
    {
        int rnd = path.randomIndex();
        _path = path[rnd].path;
        elk.MirrorX = path[rnd].leftToRight;
    }

    public void doSpawn()
    {
        elk.init(this, 0, 0, false, false);
        elk.respawn();
    }

	#region IAIWorld implementation
    private Spline _path;
	public Spline Path
	{
        get { return _path; }
	}
	public Vector2 PathScale
	{
		get { return Vector2.one; }
	}
	public void openWindow()
	{

	}
	public void closeWindow(bool autoclose)
	{

	}
	public void onActorDead()
	{
		
	}
	public bool isSignalReady()
	{
		return true;
	}
	public void applyFade(float k)
	{
		
	}
    public void sendEvent(string e)
    {
        if (e == "_selectRndPath")
            _selectRndPath();
    }

	#endregion
}
