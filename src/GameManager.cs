/*
 * Singleton MonoBehaviour that drives the game through a fixed set of states. Awake builds one
 * state object per State value by reflection. It also sets up the shared services: window manager,
 * input, game data, player and effects manager. Each frame, Update advances game time, then input,
 * then the active state. switchState deactivates the old state before activating the new one.
 */
using System;
using UnityEngine;
using Core;

class GameManager : MonoBehaviour
{
    public enum State
    {
        Init,
        MainMenu,
        LoadingGame,
        PlayGame,
        _COUNT
    }

    private static GameManager g_instance = null;
    GameStates.GameState[] _gameStates;
    GameStates.GameState _currentState;
    /// <summary>
    /// _COUNT here means that no state has been activated yet.
    /// </summary>
    State _currentStateId = State._COUNT;
    bool _pauseGameByError = false;

    public GameManager()
    {
    }

    public static GameManager S
    {
        get { return g_instance; }
    }

    public State CurrentState
    {
        get { return _currentStateId; }
    }

    public WindowManager windowManager;
    public PrefabRoot prefabs;
    public bool createdFromStart = false;
    public GameData.Player player;
    public Particles.SfxManager sfxManager;

    public GameData.Weapon uiFxWeapon
    {
        get
        {
            // In play, the current weapon is used, with machinegun shown as rifle. Outside play,
            // the result is rifle if the player owns either gun, and pistol otherwise.
            GameData.Weapon w = GameData.Weapon.pistol;

            if (player != null)
            {
                if (_currentStateId == State.PlayGame)
                {
                    w = player.currentWeapon;
                    if (w == GameData.Weapon.machinegun)
                        w = GameData.Weapon.rifle;
                }
                else
                {
                    if (player.hasWeapon(GameData.Weapon.machinegun) || player.hasWeapon(GameData.Weapon.rifle))
                        w = GameData.Weapon.rifle;
                }
            }

            return w;
        }
    }

    public static void create()
    {
        if (g_instance == null && Application.isPlaying)
        {
            Debug.Log("Creating new manager instance!");
            GameObject go = ttExtensions.createInstance("core/GameManager");
            g_instance = go.GetComponent<GameManager>();
            g_instance.createdFromStart = false;
        }
    }

    void Awake()
    {
        if (!Application.isPlaying)
            return;

        // True only when an EntryPoint-tagged object exists in the scene.
        createdFromStart = GameObject.FindGameObjectWithTag("EntryPoint") != null;

        windowManager = new WindowManager();

        // A second instance does not replace the singleton but still builds its own services.
        if (g_instance == null)
            g_instance = this;
        
        Shader.WarmupAllShaders();

        _gameStates = new GameStates.GameState[(int)State._COUNT];
        for (int i = 0; i < (int)State._COUNT; ++i)
        {
            // Type names follow the enum, so State.PlayGame maps to GameStates.State_PlayGame;
            // each such type needs a public parameterless constructor.
            string typeName = "GameStates.State_" + (State)i;
            Type stateType = Type.GetType(typeName);
            if (stateType == null)
                throw new Exception("Type not found: " + typeName);

            System.Reflection.ConstructorInfo c = stateType.GetConstructor(new Type[] { });
            _gameStates[i] = c.Invoke(new object[] { }) as GameStates.GameState;
        }

        if (GameInput.S == null)
            GameInput.S = new GameInput();

        if (GameData.Data.S == null)
            GameData.Data.S = new GameData.Data();

        // When there is no entry point, localized prefabs are loaded here and the player is forced
        // into a new game.
        if (!createdFromStart)
            prefabs.loadLocalized(true);
        
        player = new GameData.Player();
        player.loadOrCreate();
        if (!createdFromStart)
        {
            Debug.Log("Forcing to new game!");
            player.newGame();
        }

        sfxManager = new Particles.SfxManager();
        Debug.Log("sfxManager");
	}

    void Start()
    {
    }

    void OnDestroy()
    {
        Debug.Log("GameManager: OnDestroy()");
        // Only the registered instance clears the singleton.
        if (g_instance == this)
            g_instance = null;
    }

    void Update()
    {
        if (!Application.isPlaying)
            return;

        if (_pauseGameByError)
            return;

        // The time scale is updated first, so dt reflects the current scale.
        ttCore.GameTime.updateTimeScale();
		float dt = ttCore.GameTime.deltaTime;

        // Input is handled before the state update, so state logic sees this frame's presses.
        GameInput.S.update(dt);

        if (_currentState != null)
            _currentState.update(dt);
    }

    public void switchState(State state)
    {
        // Switching to the state that is already active does nothing, so activate is not called
        // twice.
        if (_currentState == _gameStates[(int)state])
            return;

        if (_currentState != null)
        {
            Debug.Log("[GameManager] Deactivating: " + _currentState.GetType().Name);
            _currentState.deactivate();
        }

        _currentState = _gameStates[(int)state];
        _currentStateId = state;

        Debug.Log("[GameManager] Activating: " + _currentState.GetType().Name);
        _currentState.activate();
    }
}
