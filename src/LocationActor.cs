/// <summary>
/// Scene character of locations 3 and 4 with plain clip names (owl, griffin, bizons, wanted poster,
/// cactus and TNT bandits); removes itself when dead.
/// </summary>
class LocationActor : Actor {

	static AnimData[] g_animData = new AnimData[] {
		new AnimData(),
		new AnimData { name = Anim.idle2 },
		new AnimData { name = Anim.appear },
		new AnimData { name = Anim.hide },
		new AnimData { name = Anim.fire },
		new AnimData { name = Anim.hit },
		new AnimData { name = Anim.wound },
		new AnimData { name = Anim.action },
		new AnimData { name = Anim.run },
		new AnimData { name = Anim.dance1 },
		new AnimData { name = Anim.dance2 },
		new AnimData { name = Anim.dance3 },
	};

	protected override AnimData[] _getAnimData() {
		return g_animData;
	}

	protected override Anim _getIdleName() {
		return Anim.idle;
	}

	protected override void _onActorDead() {
		base._onActorDead();
		Destroy(gameObject);
	}
}
