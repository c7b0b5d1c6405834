/*
 * Runs one level of a shooting game as a scene singleton. Awake loads the level's data, collects
 * spawn places, builds an actor pool and places a player hero for the current weapon. Update then
 * drives a state machine from a startup pause into play and timed special states, ending in
 * endGame. During play a random timer sets _wantSpawn, _trySpawn fills a random free SpawnPlace,
 * and each actor death frees its place and restarts the timer. hitPlayer resolves enemy fire
 * against an invulnerability window and hit points, or switches to hero mode once the player place
 * is no longer alive.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using ttCore;
using Game;

// Один уровень
class Level : MonoBehaviour
{
	/// <summary>
	/// Update moves notinit to startupPause and then to play. Cheer, laugh and tnt are entered only
	/// from play and return to it. startHeroMode and playerDeath run on _specialTimer, and nothing
	/// in this class leaves endGame.
	/// </summary>
	public enum State
	{
		notinit,
		startupPause,
		play,
		cheer,
		laugh,
		tnt,
		startHeroMode,
		playerDeath,
		endGame,
	}
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy.
	/// </summary>
	public static Level S {get;private set;}
	public bool IsNight {get;private set;}
	public bool minigunMode {get;private set;}
	
	/// <summary>
	/// Starts at hitPointsMax and is lowered only in hitPlayer, clamped at 0; IsLose tests for
	/// exactly 0.
	/// </summary>
	public int hitPoints {get;private set;}
	public int hitPointsMax {
		get {return GameConstants.G_PLAYER_LIVES;}
	}
	
	public GameObject ActorRoot {
		get {return _actorPoolRoot;}
	}
	
	public int currentLevel {get;private set;}
	public PlayerPlace PlayerPlace {get;private set;}
	public Rect ScreenRect {get;private set;}
	public GameData.LevelData Data {
		get {return _data;}
	}
	public GameData.GameModeData ModeData {
		get {return _modeData;}
	}
	
    public int scoreCount {get;private set;}
    public float initialJokePercent {get;private set;}
    public List<GameConstants.JokeName> openedJokes {get;private set;}
    public TutorialManager tutorial {get;private set;}
    /// <summary>
    /// A value of 0 or more replaces the level's percentage for the next spawns; -1 means use the
    /// level data. _spawn resets a value to -1 only when that kind actually spawns.
    /// </summary>
    public float apacheProbabilityNext {get;set;}
    public float ladyProbabilityNext {get;set;}

    public Action<int> OnRoundsChanged;
    public Action<int> OnScoresChanged;
    public Action<bool> OnLevelStarted;
    public Action<State> OnLevelStateChanged;
    public Action OnPlayerHit;
    public Action<int> OnHitPointsChanged;
    public Action<Actor> OnBanditAppear;
    public Action<Actor> OnBanditDead;
    public Action<bool> OnNightModeEnabled;
    
	State _state;
	public State LevelState {
		get {return _state;}
		private set {
			// Listeners and sounds run only on a real change. Cheer and laugh start their crowd
			// sound, and every other state stops it, so leaving cheer or laugh silences it.
			if (_state != value)
			{
				_state = value;
				Debug.Log("LevelState = " + value);
				if (OnLevelStateChanged != null)
					OnLevelStateChanged(_state);
				
				switch (_state)
				{
				case State.cheer:
					GameManager.S.prefabs.playGlobalSound(GameManager.S.prefabs.sCheerAll);
					break;
				case State.laugh:
					GameManager.S.prefabs.playGlobalSound(GameManager.S.prefabs.sLaughAll);
					break;
				default:
					GameManager.S.prefabs.stopGlobalSound();
					break;
				}
			}
		}
	}
	
	public float StartupTimer {get {return _startupTimer;}}
	
	public bool CanUserInput {
		get {
			// Laugh, the startup pause, hero mode start and death all drop input.
			return (_state == State.play || _state == State.cheer || _state == State.tnt) && !GameTime.gamePaused;
		}
	}
	
	MultiObjectPool _actorPool;
	GameObject _actorPoolRoot;
	
	public bool testAllSpawners = false;
	public bool testNoGUI = false;
	public int testLevel = 1;
	public GameData.Weapon testWeapon = GameData.Weapon.rifle;
	/// <summary>
	/// If positive, winLevel starts noSpawnersFinishTimer from this value; -1 on the timer means it
	/// is not running.
	/// </summary>
	public float noSpawnersFinishTime = -1f;
	public PlayerHero playerHero;
	GameData.LevelData _data;
	GameData.GameModeData _modeData;
	float noSpawnersFinishTimer = -1f;
	bool _winByTimer = false;
	
	void Awake()
	{
		if (!Application.isPlaying)
			return;
		
		// GameManager must exist before any GameManager.S access below.
		GameManager.create();
		if (GameManager.S.createdFromStart)
		{
			testAllSpawners = false;
			testNoGUI = false;
		}
		else
		{
			GameManager.S.player.currentWeapon = testWeapon;
		}
		
		Debug.Log("Testing spawners: " + testAllSpawners + " GameManager.S.createdFromStart=" + GameManager.S.createdFromStart);
		
		IsNight = false;
		apacheProbabilityNext = -1f;
		ladyProbabilityNext = -1f;
		
		S = this;
		tutorial = new TutorialManager();
		GameTime.OnGamePaused += _onGamePaused;
		
		// A normal start uses the player's nextLevel, and a scene opened directly uses testLevel;
		// writing it back keeps both in step.
		currentLevel = GameManager.S.createdFromStart ? GameManager.S.player.nextLevel : testLevel;
		GameManager.S.player.nextLevel = currentLevel;
		_data = GameData.Data.S.levels[currentLevel];
        _modeData = _data.normalMode;
        // Percentages of the level's bandit total, at least 1. With 40 bandits and a percent of
        // 25, 40 * 25 * 0.01 = 10; with 3 bandits the result is 0.75, raised to 1.
        _banditsToPauseLeft = (int)Mathf.Max(1, _data.totalBanditCount * GameConstants.G_GAME_PAUSE_PERCENT * 0.01f);
        _banditsInPauseLeft = (int)Mathf.Max(1, _data.totalBanditCount * GameConstants.G_GAME_COUNTINUE_PERCENT * 0.01f);
        _pauseApplied = false;
        _gameSpawnTimeScale = 1f;
        minigunMode = GameManager.S.player.currentWeapon == GameData.Weapon.machinegun;
        
        Debug.Log("Level: " + currentLevel + " minigunMode=" + minigunMode + 
        	" _banditsToPauseLeft=" + _banditsToPauseLeft + " _banditsInPauseLeft=" + _banditsInPauseLeft);
		
		_freeSpawns = new List<SpawnPlace>(GetComponentsInChildren<SpawnPlace>().Where(x => x.isInGame));
		_usedSpawns = new List<SpawnPlace>(_freeSpawns.Count);
		foreach (var c in _freeSpawns)
		{
			// A destroyed place leaves both lists, so totalSpawns shrinks; at zero, _updatePlay
			// calls winLevel.
			c.onPlaceDestroyed += (SpawnPlace p) =>
			{
				_freeSpawns.Remove(p);
				_usedSpawns.Remove(p);
			};
		}
		
		_actorPoolRoot = new GameObject();
		_actorPoolRoot.name = "ActorPool";
		gameObject.addChildResetPRS(_actorPoolRoot);
		_actorPool = new MultiObjectPool(_actorPoolRoot, 0);
		
		GameManager.S.prefabs.reserveCharacters(_actorPool);
		GameManager.S.prefabs.cacheFx(GameManager.S.sfxManager, minigunMode);
		
		hitPoints = hitPointsMax;
		scoreCount = 0;
		openedJokes = new List<GameConstants.JokeName>();
		initialJokePercent = GameManager.S.player.calculateJokePercent();
		
		// In minigun mode each destroyed LevelItem counts down, and the last one sets endGame
		// directly, whatever the current state.
		if (minigunMode)
		{
			var buildings = GetComponentsInChildren<LevelItem>();
			_buildingCount = buildings.Length;
			Debug.Log("buildingCount=" + _buildingCount);
			foreach (var c in buildings)
			{
				c.OnDestroy += (LevelItem b) =>
				{
					if (_buildingCount > 0)
						_buildingCount--;
					if (_buildingCount <= 0)
						LevelState = State.endGame;
				};
			}
		}
		
		// A scene opened directly puts GameManager into PlayGame itself.
		if (!GameManager.S.createdFromStart && GameManager.S.CurrentState != GameManager.State.PlayGame)
		{
			Debug.Log("Auto switch state to PlayGame");
			GameManager.S.switchState(GameManager.State.PlayGame);
		}
		
		// The default is 1024x768 when there is no main camera or tk2dCamera; the origin is always
		// 0,0.
		ScreenRect = new Rect(0, 0, 1024, 768);
		Camera cam = Camera.main;
		if (cam != null)
		{
			tk2dCamera tk2d = cam.GetComponent<tk2dCamera>();
			if (tk2d != null)
			{
				Rect r = tk2d.ScreenExtents;
				ScreenRect = new Rect(0, 0, r.width, r.height);
			}
		}
		
		GameObject gmPlayer = GameObject.FindGameObjectWithTag("Player");
		if (gmPlayer != null)
			PlayerPlace = gmPlayer.GetComponent<PlayerPlace>();
		
		// The hero is created only when the scene has none: pistol and rifle have their own
		// prefabs, and any other weapon gets the minigun prefab. The initial rounds are announced
		// right away.
		if (gmPlayer != null && playerHero == null)
		{
			GameObject prefabHero = null;
			switch (GameManager.S.player.currentWeapon)
			{
			case GameData.Weapon.pistol:
				prefabHero = GameManager.S.prefabs.playerPistol;
				break;
			case GameData.Weapon.rifle:
				prefabHero = GameManager.S.prefabs.playerShotgun;
				break;
			default:
				prefabHero = GameManager.S.prefabs.playerMinigun;
				break;
			}
			
			GameObject heroObject = Instantiate(prefabHero) as GameObject;
			playerHero = heroObject.GetComponent<PlayerHero>();
			PlayerPlace.root.addChildResetPRS(heroObject);
			doRoundsChanged(playerHero.CurrentRounds);
		}
		
		_worldPlane = GetComponentInChildren<RicochetPlane>();
	}
	
	RicochetPlane _worldPlane;
	
	void Start()
	{
		AudioListener.pause = false;
		applySoundSettings();
		tutorial.init();
	}
	
	/// <summary>
	/// Sets every AudioSource under the level, inactive ones included, to volume 1 or 0, skipping
	/// ones named uiSound. A paused game mutes them unless ignorePause is set.
	/// </summary>
	public void applySoundSettings(bool ignorePause = false)
	{
		AudioSource[] audioSources = GetComponentsInChildren<AudioSource>(true);
		int v = (GlobalSettings.S.soundEnabled && (ignorePause || !GameTime.gamePaused)) ? 1 : 0;
		foreach (AudioSource c in audioSources)
		{
			if (c.name == "uiSound")
				continue;
			c.volume = v;
		}
	}
	
	public void doStart()
	{
	}
	
	void _onGamePaused(bool p)
	{
		AudioListener.pause = p;
		applySoundSettings();
	}
	
	/// <summary>
	/// Unsubscribes from the static pause event so it no longer calls this destroyed level.
	/// </summary>
	void OnDestroy()
	{
		GameTime.OnGamePaused -= _onGamePaused;
		S = null;
	}
	
	/// <summary>
	/// -1 means not invulnerable; hitPlayer sets it after damage and Update counts it down.
	/// </summary>
	float _playerInvTimer = -1f;
	
	public bool hitPlayer(int damage, bool forceHit = false)
	{
		// forceHit skips the invulnerability and accuracy checks. Otherwise the roll must fall
		// within banditAccuracy: at 30, Range(0,100) <= 30 hits in about 30% of shots. Outside
		// play, even a forced hit is turned into a miss.
		bool playerHit = forceHit || (_playerInvTimer < 0f && _modeData.banditAccuracy > 0 && UnityEngine.Random.Range(0f, 100f) <= _modeData.banditAccuracy);
		if (playerHit && LevelState != State.play)
		{
			playerHit = false;
		}
		if (!playerHit)
		{
			GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sBanditMiss);
			if (_worldPlane != null)
				_worldPlane.enemyShoot();
			return false;
		}
		
		bool damageHero = false;
		// doHit runs first, then canHit decides whether the hero takes the damage or the player
		// place absorbs it.
		playerHero.doHit();
		
		if (playerHero.canHit())
		{
			if (OnPlayerHit != null)
				OnPlayerHit();
			
			bool killed = false;
			// testAllSpawners keeps hit points from dropping. With 2 points and damage 3, Math.Max
			// gives 0, and the hero dies.
			if (hitPoints > 0 && !testAllSpawners)
			{
				hitPoints = Math.Max(0, hitPoints - damage);
				Debug.Log("HIT: hitPoints: " + hitPoints);
				if (OnHitPointsChanged != null)
					OnHitPointsChanged(hitPoints);
				
				if (hitPoints <= 0)
				{
					playerHero.kill();
					LevelState = State.playerDeath;
					// Update counts this down and then moves to endGame.
					_specialTimer = GameConstants.G_DEATH_TOTAL_TIME;
					GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sHeroKill);
					killed = true;
				}
			}
			
			if (!killed)
			{
				GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sHeroHit);
			}
			
			damageHero = true;
			
			_playerInvTimer = GameConstants.G_PLAYER_INV_TIME;
		}
		else
		{
			// The place absorbs the shot. When it stops being alive, hero mode begins: heroMode
			// data replaces normal mode data, the spawn time scale resets, and game time is
			// slowed.
			PlayerPlace.onHit();
			GameManager.S.prefabs.playOneShot(GameManager.S.prefabs.sBanditMiss);
			if (!PlayerPlace.IsAlive)
			{
				playerHero.forceStandUp();
				LevelState = State.startHeroMode;
				_isHeroMode = true;
				_gameSpawnTimeScale = 1f;
				_modeData = _data.heroMode;
				GameTime.setTimeScale(0.1f, 5f);
				_specialTimer = GameConstants.G_HERO_MODE_TIME;
			}
		}
		// True only when the hero took the hit, even if hit points did not drop.
		return damageHero;
	}
	
	/// <summary>
	/// Hits the first visible actor in _usedSpawns order at its own position; with none visible,
	/// nothing happens.
	/// </summary>
	public void hitAnyBandit()
	{
		foreach (var spawn in _usedSpawns)
		{
			if (spawn.ActorVisible)
			{
				spawn.CurrentActor.doHit(spawn.CurrentActor.transform.position, GameData.Weapon.pistol);
				break;
			}
		}
	}
	
	public bool hasAnyBandit()
	{
		foreach (var spawn in _usedSpawns)
		{
			if (spawn.ActorVisible)
			{
				return true;
			}
		}
		return false;
	}
	
	public void uiBeginPress(Vector3 pos)
	{
		if (playerHero != null && CanUserInput)
		{
			playerHero.beginFire(pos);
		}
	}
	
	public void uiPress(Vector3 pos)
	{
		if (playerHero != null && CanUserInput)
			playerHero.continueFire(pos);
	}
	
	public void uiEndPress(Vector3 pos)
	{
		if (playerHero != null && CanUserInput)
			playerHero.endFire(pos);
	}
	
	public void doRoundsChanged(int newCount)
	{
		if (OnRoundsChanged != null)
			OnRoundsChanged(newCount);
	}
	
	public void addScores(int addCount)
	{
		scoreCount += addCount;
		if (OnScoresChanged != null)
			OnScoresChanged(scoreCount);
	}
	
	/// <summary>
	/// A place sits in at most one of these lists. _spawn moves it to used, and _onActorDead moves
	/// it back.
	/// </summary>
	List<SpawnPlace> _freeSpawns;
	List<SpawnPlace> _usedSpawns;
	
	float _startupTimer = -1f;
	/// <summary>
	/// Countdown for cheer, startHeroMode and playerDeath; -1 when idle.
	/// </summary>
	float _specialTimer = -1f;
	
	bool _isHeroMode = false;
	
	void _spawn(SpawnPlace place = null, bool temporary = false)
	{
		if (place == null)
		{
			// Picks random free places and drops disabled ones for good until an enabled one turns
			// up. If none is left, nothing spawns.
			while (_freeSpawns.Count > 0)
			{
				place = _freeSpawns[UnityEngine.Random.Range(0, _freeSpawns.Count)];
				if (place.SpawnEnabled)
				{
					break;
				}
				else
				{
					_freeSpawns.Remove(place);
					place = null;
				}
			}
		}
		
		if (place == null)
			return;
		
		GameObject prefab = null;
		PrefabRoot prefabRoot = GameManager.S.prefabs;
		float ladyProbability = ladyProbabilityNext >= 0f ? ladyProbabilityNext : _data.npcLadyProbability;
		float apacheProbability = apacheProbabilityNext >= 0f ? apacheProbabilityNext : _data.npcApacheProbability;
		
		// Lady is rolled first, then apache, then the default bandit. Each applies only if
		// selectCharacter finds a prefab for the place's side and half animation. With an override
		// of 100 the roll always passes.
		if (prefab == null && ladyProbability > 0f &&
			UnityEngine.Random.Range(0, 100f) <= ladyProbability)
		{
			prefab = prefabRoot.selectCharacter(prefabRoot.npcLady, 
				place.sideSpawn, place.isHalfAnim, _actorPool);
			if (prefab != null)
				ladyProbabilityNext = -1f;
		}
		
		if (prefab == null && apacheProbability > 0f &&
			UnityEngine.Random.Range(0, 100f) <= apacheProbability)
		{
			prefab = prefabRoot.selectCharacter(prefabRoot.npcApache, 
				place.sideSpawn, place.isHalfAnim, _actorPool);
			if (prefab != null)
				apacheProbabilityNext = -1f;
		}
		
		if (prefab == null) // default prefab
		{	
			prefab = prefabRoot.selectCharacter(prefabRoot.bandits, 
				place.sideSpawn, place.isHalfAnim, _actorPool);
		}
		
		if (prefab == null)
		{
			Debug.LogError("Cannot find prefab for " + place.name + ", sideSpawn=" + place.sideSpawn + " isHalfAnim=" + place.isHalfAnim);
			return;
		}
		
		// The place is taken only once a prefab is found, so a failed spawn leaves it free.
		_freeSpawns.Remove(place);
		_usedSpawns.Add(place);
		
		GameObject obj = _actorPool.lockObj(prefab);
		
		// The handler is attached per spawn and removed in _onActorDead, so a place never holds it
		// twice.
		place.ActorDead += _onActorDead;
		// A temporary extra added during cheer cheers with the others.
		if (temporary && _state == State.cheer)
			place.CheerModeRequired = true;
		place.spawn(obj, 0f, temporary);
		
		if (OnBanditAppear != null)
			OnBanditAppear(place.CurrentActor);
	}
	
	void _onActorDead(SpawnPlace place, Actor actor)
	{
		// Temporary extras do not count as bandit deaths.
		if (!place.isTemporary && OnBanditDead != null)
			OnBanditDead(actor);
		
		place.ActorDead -= _onActorDead;
		_actorPool.unlockObj(actor.gameObject);
		_usedSpawns.Remove(place);
		// A place disabled while occupied does not return to the free list.
		if (place.SpawnEnabled)
			_freeSpawns.Add(place);
		
		_requestSpawn();
	}
	
	/// <summary>
	/// Does nothing while a spawn is already waiting or the budget is spent. Otherwise it restarts
	/// the countdown, so each death resets a running timer. With banditSpawnTime (2,4) and a scale
	/// of 3 the wait is 6 to 12 seconds.
	/// </summary>
	void _requestSpawn()
	{
		if (_wantSpawn || _banditsSpawnLeft <= 0)
			return;
		
		_nextSpawnTime = UnityEngine.Random.Range(
			_modeData.banditSpawnTime.x, 
			_modeData.banditSpawnTime.y) * _gameSpawnTimeScale;
	}
	
	float _nextSpawnTime = -1f;
	/// <summary>
	/// Filled from totalBanditCount in the notinit step. Only _trySpawn lowers it, so forced and
	/// temporary spawns are not counted.
	/// </summary>
	int _banditsSpawnLeft;
	bool _wantSpawn;
	
	void _trySpawn()
	{
		// The budget is spent only when a spawn really happens. At the bandit cap, with no free
		// place, or while the tutorial is showing, _wantSpawn stays set and the spawn is retried
		// every frame.
		if (activeSpawns >= _modeData.maxBanditCount || (TutorialPanel.S != null && TutorialPanel.S.tutorialVisible))
			return;
		
		int used = activeSpawns;
		_spawn();
		if (activeSpawns == used)
			return;
		_banditsSpawnLeft--;
		_wantSpawn = false;
		_requestSpawn();
		
		// Outside hero mode, spawns count toward a single gameplay pause. After
		// _banditsToPauseLeft spawns the time scale becomes G_GAME_PAUSE_AMOUNT, and after
		// _banditsInPauseLeft more it goes back to 1. _pauseApplied stays true, so the pause
		// happens once.
		if (!_isHeroMode)
		{
			if (!_pauseApplied)
			{
				_banditsToPauseLeft = Math.Max(0, _banditsToPauseLeft - 1);
				if (_banditsToPauseLeft <= 0)
				{
					//set PAUSE ON
					Debug.Log("GAMEPLAY PAUSE = ON");
					_pauseApplied = true;
					_gameSpawnTimeScale = GameConstants.G_GAME_PAUSE_AMOUNT;
				}
			}
			else
			{
				_banditsInPauseLeft = Math.Max(0, _banditsInPauseLeft - 1);
				if (_banditsInPauseLeft <= 0)
				{
					//set PAUSE OFF
					Debug.Log("GAMEPLAY PAUSE = OFF");
					_gameSpawnTimeScale = 1f;
				}
			}
		}
	}
	
	/// <summary>
	/// Includes temporary cheer and laugh extras, which keep IsWin false until they die.
	/// </summary>
	public int activeSpawns {get {return _usedSpawns.Count;}}
	public int totalSpawns {get {return _usedSpawns.Count + _freeSpawns.Count;}}
	
	int _banditsToPauseLeft;
	int _banditsInPauseLeft;
	bool _pauseApplied;
	float _gameSpawnTimeScale = 1f;
	
	public bool IsWin {get 
	{
		if (testAllSpawners && _state != State.endGame)
			return false;
		
		if (IsLose)
			return false;
		
		// In minigun mode _buildingCount is set in Awake. With no LevelItem children it is 0 from
		// the start, so the first play frame ends the level.
		return minigunMode ? (_winByTimer || _buildingCount == 0) : (_banditsSpawnLeft == 0 && activeSpawns == 0);
	}}
	
	public bool IsLose {get {return !testAllSpawners && hitPoints == 0;}}
	
	int _buildingCount = 0;
	
	/// <summary>
	/// Works only from play or cheer with a positive amount, and each call restarts the timer.
	/// Occupied places that are not cheering yet are converted first, and the rest become temporary
	/// spawns. For example, amount 3 with two such places converts both and spawns one extra. An
	/// extra with no free place is skipped.
	/// </summary>
	public void addCheerBandit(int amount, float timer)
	{
		if ((_state != State.play && _state != State.cheer) || amount <= 0)
			return;
		if (_state == State.play)
			LevelState = State.cheer;
		_specialTimer = timer;
		foreach (var c in _usedSpawns)
		{
			if (!c.CheerModeRequired)
			{
				c.CheerModeRequired = true;
				amount--;
				if (amount <= 0)
					return;
			}
		}
		
		while (amount > 0)
		{
			_spawn(null, true);
			amount--;
		}
	}
	
	public void setLaughMode(bool enable)
	{
		if (_state != State.play && _state != State.laugh)
			return;
		if (LevelState == State.laugh && enable)
			return;
		// Level 15 never enters or leaves laugh through this method.
		if (currentLevel == 15)
			return;
		_specialTimer = -1f;
		LevelState = enable ? State.laugh : State.play;
		if (enable)
		{
			// Fills up to the bandit cap with temporary spawns: with a cap of 5 and 2 active, 3
			// are added.
			for (int laughCounter = _modeData.maxBanditCount - activeSpawns; laughCounter > 0; laughCounter--)
			{
				_spawn(null, true);
			}
		}
	}
	
	/// <summary>
	/// Same entry rules as laugh, without extra spawns.
	/// </summary>
	public void setTNTMode(bool enable)
	{
		if (_state != State.play && _state != State.tnt)
			return;
		if (LevelState == State.tnt && enable)
			return;
		_specialTimer = -1f;
		LevelState = enable ? State.tnt : State.play;
	}
	
	void Update()
	{
		if (GameTime.gamePaused)
			return;
		
		float dt = GameTime.deltaTime;
		tutorial.update(dt);
		
		if (_playerInvTimer > 0f)
		{
			_playerInvTimer -= dt;
			if (_playerInvTimer <= 0f)
				_playerInvTimer = -1f;
		}
		
		// Invulnerability keeps counting while the level logic is paused by allLevelPaused or the
		// tutorial. The state machine does not, except the end of hero mode and of the hero's death.
		if ((allLevelPaused || 
			(TutorialPanel.S != null && TutorialPanel.S.tutorialVisible))
			&& _state != State.startHeroMode && _state != State.playerDeath)
			return;
		
		// notinit is handled on the first unpaused frame, which is where the spawn budget is
		// filled.
		switch (_state)
		{
		case State.notinit:
			_banditsSpawnLeft = _data.totalBanditCount;
			_startupTimer = GameConstants.STARTUP_PAUSE;
			if (OnLevelStarted != null)
				OnLevelStarted(false);
			LevelState = State.startupPause;
			break;
			
		case State.startupPause:
			_startupTimer -= GameTime.deltaTime;
			// testNoGUI skips the startup pause.
			if (_startupTimer <= 0 || testNoGUI)
			{
				_startupTimer = -1f;
				LevelState = State.play;
				if (OnLevelStarted != null)
					OnLevelStarted(true);
				_requestSpawn();
			}
			break;
			
		case State.play:
			_updatePlay();
			break;
			
		case State.cheer:
			_specialTimer -= GameTime.deltaTime;
			if (_specialTimer <= 0f)
			{
				_specialTimer = -1f;
				LevelState = State.play;
				// Only free places lose the cheer flag here.
				foreach (var c in _freeSpawns)
				{
					c.CheerModeRequired = false;
				}
			}
			break;
			
		case State.startHeroMode:
			// Unscaled time is used because game time runs slowed during hero mode.
			_specialTimer -= GameTime.deltaTimeUnscaled;
			if (_specialTimer <= 0f)
			{
				_specialTimer = -1f;
				LevelState = State.play;
				GameTime.setTimeScale(1f, 5f);
				foreach (var c in _freeSpawns)
				{
					c.CheerModeRequired = false;
				}
			}
			break;
			
		case State.playerDeath:
			// Uses scaled game time, unlike hero mode.
			_specialTimer -= GameTime.deltaTime;
			if (_specialTimer <= 0f)
			{
				_specialTimer = -1f;
				LevelState = State.endGame;
				GameTime.setTimeScale(1f, 0f);
			}
			break;
		}
	}
	
	void _updatePlay()
	{
		// The order matters: the end check comes first, then the no-spawners timer, then the
		// all-places-destroyed check, and only then the spawn timer.
		if (IsWin || IsLose)
		{
			LevelState = State.endGame;
			return;
		}
		
		if (noSpawnersFinishTimer > 0f)
		{
			noSpawnersFinishTimer -= GameTime.deltaTime;
			if (noSpawnersFinishTimer <= 0f)
			{
				Debug.Log("no spawners - win by timer!");
				noSpawnersFinishTimer = -1f;
				_winByTimer = true;
				LevelState = State.endGame;
				return;
			}
		}
		
		// In minigun mode winLevel does not end the level, so this runs every frame; it sets the
		// timer only once.
		if (totalSpawns == 0)
		{
			winLevel();
			return;
		}

		if (_nextSpawnTime > 0f)
		{
			_nextSpawnTime -= GameTime.deltaTime;
			if (_nextSpawnTime <= 0f)
			{
				_nextSpawnTime = -1f;
				_wantSpawn = true;
			}
		}
		
		if (_wantSpawn)
			_trySpawn();
	}
	
	public void setNight()
	{
		// Requires a main camera with a NightMode component.
		Camera.main.GetComponent<NightMode>().setNight();
		IsNight = true;
		if (OnNightModeEnabled != null)
			OnNightModeEnabled(true);
		this.playLoopedSound2D(GameManager.S.prefabs.sNight, true);
	}
	
	public void setDay()
	{
		Camera.main.GetComponent<NightMode>().setDay();
		IsNight = false;
		if (OnNightModeEnabled != null)
			OnNightModeEnabled(false);
		this.stopLoopedSound2D();
	}
	
	/// <summary>
	/// The force methods spawn at once, bypassing the timer, the budget and the bandit cap; the
	/// overrides they set steer the kind picked.
	/// </summary>
	public void forceApacheSpawn()
	{
		apacheProbabilityNext = 100f;
		ladyProbabilityNext = 0f;
		_spawn();
	}
	
	public void forceLadySpawn()
	{
		apacheProbabilityNext = 0f;
		ladyProbabilityNext = 100f;
		_spawn();
	}
	
	public void forceBanditSpawn(SpawnPlace place = null)
	{
		apacheProbabilityNext = 0f;
		ladyProbabilityNext = 0f;
		_spawn(place);
	}
	
	public void winLevel()
	{
		if (!minigunMode)
			LevelState = State.endGame;
		
		// Clearing the budget lets IsWin become true once no actor remains.
		_banditsSpawnLeft = 0;
		if (noSpawnersFinishTime > 0f && noSpawnersFinishTimer < 0f)
		{
			Debug.Log("no spawners - set win timer: " + noSpawnersFinishTime);
			noSpawnersFinishTimer = noSpawnersFinishTime;
		}
	}
	
	/// <summary>
	/// While true, Update stops the state machine except for the end of hero mode and death;
	/// invulnerability still counts down.
	/// </summary>
	public bool allLevelPaused 
	{
		get {return _allLevelPaused;}
		set 
		{
			if (_allLevelPaused != value)
			{
				_allLevelPaused = value;
				Debug.Log("allLevelPaused=" + _allLevelPaused);
			}
		}
	}
	bool _allLevelPaused = false;
}
