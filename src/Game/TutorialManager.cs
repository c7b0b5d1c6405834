/*
 * Runs the in-level tutorial with at most one active stage at a time, driven by the Level events
 * that the constructor subscribes to. init must run after construction, because it reads the level
 * number that every level branch depends on and presets the spawn odds. initPanel makes
 * auto-hidden panels complete their stage. tryStartStage opens a stage only when nothing else is
 * current or showing, and completeStage saves the completion and lifts pauses. update advances an
 * idle timer that schedules the per-level joke stages through _makeJokeActivation.
 */
using UnityEngine;
using GameData;
using System;

namespace Game {
internal class TutorialManager {
	/// <summary>
	/// NONE means no stage is running; tryStartStage starts a stage only from this state.
	/// </summary>
	GameData.Player.TutorialStage _currentStage = GameData.Player.TutorialStage.NONE;

	/// <summary>
	/// Set again in the constructor, and cleared on player death, end of game, or the level-15 win.
	/// </summary>
	bool _isActive = true;

	/// <summary>
	/// Each listener is asked separately by _makeJokeActivation. If any listener returns true, the
	/// stage stays open until something calls completeStage.
	/// </summary>
	public Func<Player.TutorialStage, bool> onJokeActivation;

	public TutorialManager() {
		Debug.Log("TutorialManager created");
		// The constructor reads GameManager.S and Level.S, so both must exist before a
		// TutorialManager is created.
		_isActive = GameManager.S.player.tutorialEnabled && ! Level.S.testAllSpawners;
		Level.S.OnBanditAppear += _onBanditAppear;
		Level.S.OnBanditDead += _onBanditDead;

		Level.S.OnRoundsChanged += _onRoundsChanged;   
		Level.S.OnLevelStarted += _onLevelStarted;
		Level.S.OnLevelStateChanged += _onLevelStateChanged;
		Level.S.OnHitPointsChanged += _onHitPointsChanged;
	}

	public GameData.Player.TutorialStage currentStage {
		get {
			return _currentStage;
		}
		set {
			_currentStage = value;
			Debug.Log("Tutorial: stage=" + _currentStage + " (level=" + Player.getStageLevel(_currentStage) + "/" + _level +")");
		}
	}

	public bool tutorialEnabled {
		get {
			return _isActive;
		}
	}

	public void init() {
		Debug.Log("[Tutorial] active=" + _isActive);
		if (! _isActive) {
			return;
		}    
		// _level is assigned only here. If the tutorial is inactive, it stays 0 and none of the
		// level branches in update match.
		_level = Level.S.currentLevel;
		Debug.Log("[Tutorial] _level=" + _level);

		// Stats
		for (int i = 0; i < (int)Player.TutorialStage.__COUNT; i++) {
			// Stages are probed by integer up to __COUNT; values not defined in the enum are skipped
			// before logging.
			int l = GameData.Player.getStageLevel((Player.TutorialStage)i);
			// Only the stages that belong to the current level are logged.
			if (l != _level) {
				continue;
			}
			if (! Enum.IsDefined(typeof(Player.TutorialStage), i)) {
				continue;
			}

			Debug.Log("[Tutorial] " + ((Player.TutorialStage)i) + 
					" completed=" + GameManager.S.player.isCompleted((Player.TutorialStage)i));
		}
		// Probability settings at initial
		if (_level == 1 && ! GameManager.S.player.isCompleted(Player.TutorialStage.lv2_ladyAppear)) {
			Level.S.ladyProbabilityNext = 0f;
		}
		if (_level == 1 && ! GameManager.S.player.isCompleted(Player.TutorialStage.lv2_apacheAppear)) {
			Level.S.apacheProbabilityNext = 0f;
		}
		if (_level == 11) {
			Level.S.setNight();
		}
		if (_level == 15) {
			Level.S.setNight();
		}
	}

	public void initPanel() {
		// Only a hide reported with autoHide true completes the current stage; any other hide
		// leaves the stage open.
		TutorialPanel.S.onPanelHidden += delegate(bool autoHide) {
			if (autoHide) {
				completeStage(currentStage);
			}
		};
	}

	void _onLevelStateChanged(Level.State state) {
		// Shuts the tutorial off so the event handlers return early from now on.
		if (state == Level.State.playerDeath || state == Level.State.endGame) {
			_isActive = false;
			TutorialPanel.S.hide(false);
		}
	}

	int _level;

	void _onHitPointsChanged(int hp) {
		if (! _isActive) {
			return;
		}
		// Each health stage starts at most once, because a completed stage is refused by
		// tryStartStage.
		if (hp == 4 && tryStartStage(Player.TutorialStage.lvNone_hitPoints1)) {
			TutorialPanel.S.showAndLink(TutorialPanel.S.pHealthTM, TutorialPanel.Mode.view, 3f);
		} else if (hp == 1 && tryStartStage(Player.TutorialStage.lvNone_hitPoints2)) {
			TutorialPanel.S.showAndLink(TutorialPanel.S.pHealthTM, TutorialPanel.Mode.view, 3f);
		}
	}

	public void onLevelCompleted() {
		// On a win, every stage mapped to this level is marked completed, even ones never shown,
		// so tryStartStage refuses them on a replay.
		if (! Level.S.IsWin) {
			return;
		}
		for (int i = 0; i < (int)Player.TutorialStage.__COUNT; i++) {
			int l = Player.getStageLevel((Player.TutorialStage)i);
			if (l != Level.S.currentLevel) {
				continue;
			}
			GameManager.S.player.completeStage(i);
		}
	}

	float _timeFromStart;
	bool _gameIsPlaying;

	void _onLevelStarted(bool isPlay) {
		if (! isPlay) {
			return;
		}

		// Levels 13 and 15 begin paused; update unpauses level 13 after 5 seconds.
		if (_level == 13) {
			Level.S.allLevelPaused = true;
		}

		if (_level == 15) {
			Level.S.allLevelPaused = true;
		}

		_gameIsPlaying = true;

		// The kill-bandits stages pause the level until completeStage lifts the pause. If the
		// first of them starts, the second is refused because a stage is now current.
		if (tryStartStage(Player.TutorialStage.lv9_killBandits)) {
			Level.S.allLevelPaused = true;
			_makeJokeActivation(Player.TutorialStage.lv9_killBandits);

		}

		if (tryStartStage(Player.TutorialStage.lv17_killBandits)) {
			Level.S.allLevelPaused = true;
			_makeJokeActivation(Player.TutorialStage.lv17_killBandits);

		}
	}

	int _appearBanditCount;

	void _onBanditAppear(Actor actor) {
		if (! _isActive) {
			return;
		}
		_appearBanditCount++;
		// Actors are matched by a substring of their name. The panel links to the actor's
		// tutorialRoot only while the matching intro stage is current.
		if (currentStage == Player.TutorialStage.lv2_apacheAppear
			&& actor.name.Contains("apache")) {
			TutorialPanel.S.showAndLink(actor.tutorialRoot, TutorialPanel.Mode.noPress, 3f);
		}
		if (currentStage == Player.TutorialStage.lv2_ladyAppear
			&& actor.name.Contains("lady")) {
			TutorialPanel.S.showAndLink(actor.tutorialRoot, TutorialPanel.Mode.press, 5f);
		}

		// The sit-down prompt is tried only when the first-bandit stage did not start and at least
		// three spawns are active.
		if (tryStartStage(Player.TutorialStage.lv1_firstBandit)) {
			TutorialPanel.S.showAndLink(actor.tutorialRoot, TutorialPanel.Mode.press, 5f);
		} else if (Level.S.activeSpawns >= 3 && tryStartStage(Player.TutorialStage.lv1_sitDown)) {
			TutorialPanel.S.show(Level.S.playerHero.transform.position, 
					TutorialPanel.Mode.press, 5f);
		} 
	}

	int _deadBanditCount;
	bool _level15Bandit;
	bool _level15Apache;
	bool _level15Lady;

	void _onBanditDead(Actor actor) {
		if (! _isActive) {
			return;
		}
		_deadBanditCount++;

		// A kill with no stage running marks lv1_firstBandit completed, even if that stage was
		// never shown.
		if (currentStage == Player.TutorialStage.NONE) {
			completeStage(Player.TutorialStage.lv1_firstBandit);
		}
		if (_level == 15) {
			// On level 15, a death whose controller is BanditFullController or
			// BanditHalfController wins the level; deaths under other controllers fall through.
			if (actor.AIController as BanditFullController != null
				|| actor.AIController as BanditHalfController != null) {
				_isActive = false;
				Level.S.winLevel();
				return;
			}
		}

		// After the first kill the apache stage is tried. The lady stage is tried only if the
		// apache stage did not start, and then forces the next lady spawn with probability 100.
		if (_deadBanditCount >= 1 
			&& tryStartStage(Player.TutorialStage.lv2_apacheAppear)) {
			Level.S.apacheProbabilityNext = 100f;
		} else if (_deadBanditCount >= 2
			&& tryStartStage(Player.TutorialStage.lv2_ladyAppear)) {
			Level.S.ladyProbabilityNext = 100f;
		}
	}

	public void update(float dt) {
		if (! _gameIsPlaying) {
			return;
		}

		// The timer counts only while no stage is running and the panel is hidden. For example, on
		// level 1 lv2_ambar starts at 0, the timer then waits until it completes, and lv2_water
		// follows 2 idle seconds later.
		if (_currentStage == Player.TutorialStage.NONE && TutorialPanel.S != null 
			&& ! TutorialPanel.S.tutorialVisible) {
			_timeFromStart += dt;
		}

		#region Level 2
		// Because these are else-if chains, at most one stage is attempted per frame.
		if (_level == 1) {
			if (_timeFromStart >= 0f && tryStartStage(Player.TutorialStage.lv2_ambar)) {
				_makeJokeActivation(Player.TutorialStage.lv2_ambar);
			} else if (_timeFromStart >= 2f && tryStartStage(Player.TutorialStage.lv2_water)) {
				_makeJokeActivation(Player.TutorialStage.lv2_water);
			} else if (_timeFromStart >= 4f && tryStartStage(Player.TutorialStage.lv2_alcohol)) {
				_makeJokeActivation(Player.TutorialStage.lv2_alcohol);
			}
		}

		#endregion

		#region Level 3

		if (_level == 2) {
			if (_timeFromStart >= 0f && tryStartStage(Player.TutorialStage.lv3_cart)) {
				_makeJokeActivation(Player.TutorialStage.lv3_cart);
			} else if (_timeFromStart >= 3f && tryStartStage(Player.TutorialStage.lv3_clocks)) {
				_makeJokeActivation(Player.TutorialStage.lv3_clocks);
			}
		}

		#endregion

		#region Level 5

		if (_level == 4) {
			if (_timeFromStart >= 0f && tryStartStage(Player.TutorialStage.lv5_gogo)) {
				_makeJokeActivation(Player.TutorialStage.lv5_gogo);
			}
			else if (_timeFromStart >= 4f && tryStartStage(Player.TutorialStage.lv5_candles)) {
				_makeJokeActivation(Player.TutorialStage.lv5_candles);
			}
			else if (_timeFromStart >= 6f && tryStartStage(Player.TutorialStage.lv5_crocodile)) {
				_makeJokeActivation(Player.TutorialStage.lv5_crocodile);
			}
		}

		#endregion

		#region Level 7

		if (_level == 6) {
			if (_timeFromStart >= 0f && tryStartStage(Player.TutorialStage.lv7_wanted)) {
				_makeJokeActivation(Player.TutorialStage.lv7_wanted);
			}
			else if (_timeFromStart >= 2f && tryStartStage(Player.TutorialStage.lv7_tnt)) {
				_makeJokeActivation(Player.TutorialStage.lv7_tnt);
			}
			else if (_timeFromStart >= 4f && tryStartStage(Player.TutorialStage.lv7_cactus)) {
				_makeJokeActivation(Player.TutorialStage.lv7_cactus);
			}
			else if (_timeFromStart >= 6f && tryStartStage(Player.TutorialStage.lv7_apache)) {
				_makeJokeActivation(Player.TutorialStage.lv7_apache);
			}
		}

		#endregion

		#region Level 13, 15

		if (_level == 13) {
			if (_timeFromStart >= 5f) {
				Level.S.allLevelPaused = false;
			}
		}

		if (_level == 15) {
			// The flags make each forced spawn happen once, at 5, 10 and 15 idle seconds in turn.
			if (_timeFromStart >= 5f && ! _level15Apache) {
				_level15Apache = true;
				Level.S.forceApacheSpawn();
			} else if (_timeFromStart >= 10f && ! _level15Lady) {
				_level15Lady = true;
				Level.S.forceLadySpawn();
			} else if (_timeFromStart >= 15f && ! _level15Bandit) {
				_level15Bandit = true;
				Level.S.forceBanditSpawn();
			}
		}

		#endregion
	}

	void _makeJokeActivation(Player.TutorialStage stage) {
		bool isOk = false;
		if (onJokeActivation != null) {
			// Each listener is invoked separately so that every return value is seen; calling the
			// multicast delegate directly would yield only the last listener's result.
			foreach (var callb in onJokeActivation.GetInvocationList()) {
				if ((bool)callb.DynamicInvoke(stage)) {
					isOk = true;
				}
			}
		}
		// With no listener or no acceptance, the stage closes at once so the timed sequence can
		// move on.
		if (! isOk) {
			completeStage(stage);
		}
	}

	void _onRoundsChanged(int v) {
		if (! _isActive) {
			return;
		}

		// For example, the rounds count dropping to 3 starts the reload prompt, and a later value
		// above 3 completes it or the sit-down stage.
		if (v > 3 && currentStage == Player.TutorialStage.lv1_tutReload) {
			completeStage(Player.TutorialStage.lv1_tutReload);
		} else if (v > 3 && currentStage == Player.TutorialStage.lv1_sitDown) {
			completeStage(Player.TutorialStage.lv1_sitDown);
		}

		if (v <= 3 && tryStartStage(Player.TutorialStage.lv1_tutReload)) {
			TutorialPanel.S.show(Level.S.playerHero.transform.position, 
					TutorialPanel.Mode.press, 5f);
		} 
	}

	public void completeStage(Player.TutorialStage stage) {
		if (stage == Player.TutorialStage.NONE) {
			return;
		}
		// Completion is saved even when the stage is not the current one; only a matching current
		// stage is cleared and its panel hidden.
		GameManager.S.player.completeStage(stage);
		if (currentStage == stage) {
			currentStage = Player.TutorialStage.NONE;
			TutorialPanel.S.hide(false);
		}
		if (stage == Player.TutorialStage.lv5_candles 
		    || stage == Player.TutorialStage.lv9_killBandits
		    || stage == Player.TutorialStage.lv17_killBandits) {
			Level.S.allLevelPaused = false;
		}
	}

	public bool tryStartStage(GameData.Player.TutorialStage stage) {
		if (TutorialPanel.S == null) {
			return false;
		}

		if (currentStage != Player.TutorialStage.NONE
			|| GameManager.S.player.isCompleted(stage) 
			|| TutorialPanel.S.tutorialVisible) {
			return false;
		}

		int l = Player.getStageLevel(stage);
		// A stage level of -1 allows the stage on any level.
		if (l != _level && l != -1) {
			return false;
		}

		currentStage = stage;
		// Starting a stage stops the hero's fire. The hero also reloads, except for the reload,
		// sit-down, flag and hit-point stages.
		Level.S.playerHero.endFire(Vector3.zero);
		if (stage != Player.TutorialStage.lv1_tutReload
		    && stage != Player.TutorialStage.lv1_sitDown
		    && stage != Player.TutorialStage.lv17_showFlag
		    && stage != Player.TutorialStage.lvNone_hitPoints1
		    && stage != Player.TutorialStage.lvNone_hitPoints2) {
			Level.S.playerHero.reload();
		}

		return true;
	}

	public bool canSitDown {
		get {
			// The player may sit down whenever the tutorial is inactive, idle, or running one of
			// the two level-1 stages listed here.
			return ! _isActive || currentStage == Player.TutorialStage.NONE
				|| currentStage == Player.TutorialStage.lv1_sitDown
				|| currentStage == Player.TutorialStage.lv1_tutReload;

		}
	}
	
}

}
