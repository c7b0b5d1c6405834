/*
 * Holds the scene's shared prefab and audio clip references and the audio playback built on them.
 * Start finds the music and UI child audio sources and picks the locale. cacheFx, cacheUiFx and
 * reserveCharacters pre-fill effect and character pools with fixed counts, and selectCharacter
 * picks a random spawnable character prefab. loadLocalized loads the sprite collections for the
 * current locale, which localizeTexture then swaps onto sprites. Effects, looped global sounds and
 * music each check the global sound or music setting before they play.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;
using System.Linq;

class PrefabRoot : MonoBehaviour
{
    private AudioSource _music;
    private AudioSource _uiSound;

    public enum LocaleId
    {
        en,
        ru,
    };

    [SerializeField]
    public string[] localizedTex_EN;
    [SerializeField]
    public string[] localizedTex_RU;

    // locale loaded sprites
    private Dictionary<string, tk2dSpriteCollectionData> _loadedResources = null;
    
    /// <summary>
    /// Kept as set in the inspector when running in the editor; on a device, Start replaces it from
    /// the system language.
    /// </summary>
    public LocaleId currentLocale = LocaleId.ru;

    // prefabs
    [Header("Prefabs - fx")]
    public GameObject playerHitFx;
    public GameObject playerHeartFx;
    public GameObject banditFireFx;
    public GameObject banditFireSideFx;
    public GameObject bulletHoleFx;
    public GameObject explosionFx;
    public GameObject[] fragSmallFx;
    public GameObject[] fragLightFx;
    public GameObject[] fragMedFx;
    public GameObject[] fragDarkFx;
    public GameObject cactusExplosionFx;
    public GameObject bottleExplosionFx;
    public GameObject dustFx;
    public GameObject ricochetGround;
    public GameObject ricochetWood;

    [Header("Prefabs - characters")]
    public GameObject[] bandits;
    public GameObject[] npcLady;
    public GameObject[] npcApache;

    [Header("Prefabs - weapon")]
    public GameObject playerPistol;
    public GameObject playerShotgun;
    public GameObject playerMinigun;
    public GameObject playerFireFx;
    public GameObject playerFireSideFx;
    public GameObject playerMgFx;
    public GameObject playerMgSideFx;
    public GameObject playerMgSleeve;
    public GameObject playerRifleSleeve;

    [Header("Music")]
    public AudioClip mMainMenu;
    public AudioClip mCredits;

    [Header("Global sounds")]
    public AudioClip sWindowAppear;
    public AudioClip sWindowHide;
    public AudioClip sLaughAll;
    public AudioClip sCheerAll;
    public AudioClip[] sWindowDeath;
    public AudioClip sJumpAppear;
    public AudioClip sJumpHide;
    public AudioClip[] sBanditMiss;
    public AudioClip[] sBanditWound;
    public AudioClip sLaugh;
    public AudioClip sCheer;
    public AudioClip sLaughHit;
    public AudioClip[] sNormalDeath;
    public AudioClip[] sHeroHit;
    public AudioClip sHeroKill;
    public AudioClip sHeroFall;
    public AudioClip sHeroKaka;
    public AudioClip sHeroPantsDown;
    public AudioClip sHeroPantsUp;
    public AudioClip sHeroCrawl;
    public AudioClip sHeroEmpty;

    [Header("UI sounds")]
    public AudioClip sUIShow;
    public AudioClip sUIHide;
    public AudioClip sUIWin;
    public AudioClip sUILose;
    public AudioClip sUIBuyMinigun;
    public AudioClip sUIExit;
    public AudioClip sUIScores;
    public AudioClip sUIBeginLevel;
    public AudioClip sUIBeginHeroMode;
    public AudioClip sUIWinGame;
    public AudioClip sUIClick;
    public AudioClip sUIClickPistol;
    public AudioClip sUIClickRifle;

    // begin game
    [Header("Begin animation sounds")]
    public AudioClip[] sBExplWnd;
    public AudioClip sBWndOpen;
    public AudioClip sBWndClose;
    public AudioClip sBShuttersOpen;
    public AudioClip sBShuttersClose;
    public AudioClip sBDoorOpen;
    public AudioClip sBDoorClose;

    // victory animation
    [Header("Victory animation sounds")]
    public AudioClip[] sBExpl;
    public AudioClip sBExplLamp;
    public AudioClip sBExplCactus;
    public AudioClip sBDestroy;
    public AudioClip sClock;
    public AudioClip sClockHit;
    public AudioClip sNight;

    void Start()
    {
        if (!Application.isPlaying)
            return;

        // Needs children named music and uiSound, each with an AudioSource.
        Transform m = transform.FindChild("music");
        _music = m.GetComponent<AudioSource>();
        // Lets music and UI sounds keep playing while the audio listener is paused.
        _music.ignoreListenerPause = true;

        Transform ui = transform.FindChild("uiSound");
        _uiSound = ui.GetComponent<AudioSource>();
        _uiSound.ignoreListenerPause = true;
                
        AndroidJavaClass andjClass = new AndroidJavaClass("java/util/Locale");
        AndroidJavaObject andjObj = andjClass.CallStatic<AndroidJavaObject>("getDefault");
        string language = andjObj.Call<string>("getLanguage");

        // Only en and ru are supported, so any other device language falls back to en.
        if (!Application.isEditor)
        {
            if (language == "en")
                currentLocale = LocaleId.en;
            else if (language == "ru")
                currentLocale = LocaleId.ru;
            else
                currentLocale = LocaleId.en;
        }

        Debug.Log("Locale: system=" + language + " selected=" + this.currentLocale);
    }

    /// <summary>
    /// Warms the pools used on menus: one explosion, ten instances of each small fragment, and four
    /// of each other fragment type.
    /// </summary>
    public void cacheUiFx(Particles.SfxManager sfxManager)
    {
        sfxManager.cacheFx(explosionFx, 1);

        foreach (GameObject g in fragSmallFx)
            sfxManager.cacheFx(g, 10);
        foreach (GameObject g in fragLightFx)
            sfxManager.cacheFx(g, 4);
        foreach (GameObject g in fragMedFx)
            sfxManager.cacheFx(g, 4);
        foreach( GameObject g in fragDarkFx )
            sfxManager.cacheFx(g, 4);
    }
    /// <summary>
    /// Pre-fills the gameplay effect pools. With the minigun it caches more ricochets plus dust and
    /// machine-gun sleeves; otherwise it caches fewer ricochets and rifle sleeves. Fragment counts
    /// match cacheUiFx.
    /// </summary>
    public void cacheFx(Particles.SfxManager sfxManager, bool minigun)
    {
        sfxManager.cacheFx( playerHeartFx, 2 );
        sfxManager.cacheFx( playerHitFx, 3 );
        sfxManager.cacheFx( explosionFx, 2 );
        sfxManager.cacheFx( cactusExplosionFx, 1 );
        sfxManager.cacheFx( bottleExplosionFx, 1 );
        sfxManager.cacheFx( banditFireFx, 4 );
        sfxManager.cacheFx( banditFireSideFx, 4);
        sfxManager.cacheFx( bulletHoleFx, 100 );
        if (minigun)
        {
            sfxManager.cacheFx( dustFx, 10 );
            sfxManager.cacheFx( ricochetGround, 5 );
            sfxManager.cacheFx( ricochetWood, 5 );
            sfxManager.cacheFx( playerMgSleeve, 15 );
        }
        else
        {
            sfxManager.cacheFx( ricochetGround, 2 );
            sfxManager.cacheFx( ricochetWood, 2 );
            sfxManager.cacheFx( playerRifleSleeve, 5 );
        }

        foreach (GameObject g in fragSmallFx)
            sfxManager.cacheFx(g, 10);
        foreach (GameObject g in fragLightFx)
            sfxManager.cacheFx(g, 4);
        foreach (GameObject g in fragMedFx)
            sfxManager.cacheFx(g, 4);
        foreach (GameObject g in fragDarkFx)
            sfxManager.cacheFx(g, 4);
    }

    /// <summary>
    /// Returns a random prefab that passes three checks: its AIController matches the half-spawn
    /// flag exactly, it allows side spawning when isSideSpawn is set, and, if it is
    /// single-instance, the pool counts no object of it. Returns null when the array is empty or
    /// nothing passes. Every prefab is expected to carry an AIController.
    /// </summary>
    public GameObject selectCharacter(GameObject[] characters, bool isSideSpawn, bool isHalfSpawn, ttCore.MultiObjectPool pool )
    {
        if (characters.Length == 0)
            return null;

        List<GameObject> validTypes = new List<GameObject>(4);
        foreach (GameObject go in characters)
        {
            AIController ctrl = go.GetComponent<AIController>();

            if (isHalfSpawn != ctrl.IsHalfSpawn)
                continue;

            if (isSideSpawn && !ctrl.CanSideSpawn)
                continue;

            if (ctrl.singleInstance && pool != null && pool.getObjectCount(go) > 0)
                continue;

            validTypes.Add(go);
        }

        // Random.Range with ints excludes the upper bound, so the index stays within validTypes.
        return (validTypes.Count > 0) ? validTypes[Random.Range(0, validTypes.Count)] : null;
    }

    /// <summary>
    /// Reserves two pool slots per bandit prefab and one per lady or apache prefab.
    /// </summary>
    public void reserveCharacters(ttCore.MultiObjectPool pool)
    { 
        foreach( GameObject go in bandits )
            pool.reserve(go, 2);
        foreach( GameObject go in npcLady )
            pool.reserve(go, 1);
        foreach( GameObject go in npcApache )
            pool.reserve(go, 1);
    }
    
    /// <summary>
    /// Builds a map from collection base name to the loaded collection; without forceReload it
    /// loads only once.
    /// </summary>
    public void loadLocalized(bool forceReload)
    {
        if (_loadedResources != null && !forceReload)
            return;

        _loadedResources = new Dictionary<string, tk2dSpriteCollectionData>();

        string[] localizedCollections = null;
        switch( currentLocale )
        { 
            case LocaleId.en: localizedCollections = localizedTex_EN; break;
            case LocaleId.ru: localizedCollections = localizedTex_RU; break;
        }

        foreach( string col in localizedCollections )
        { 
            // The key drops the last underscore and what follows, so the two locale lists share
            // base names. A name with no underscore makes Substring throw, and two names with the
            // same base make Add throw.
            string key = col.Substring(0, col.LastIndexOf('_'));
            tk2dSpriteCollectionData data = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(col);
            _loadedResources.Add(key, data);
        }
    }
    /// <summary>
    /// Expects loadLocalized to have run. Strips the sprite's current collection name the same way,
    /// then sets the same-named sprite from the current locale's collection; a missing collection
    /// or sprite only logs an error.
    /// </summary>
    public void localizeTexture(tk2dBaseSprite s)
    {
        string collection = s.Collection.assetName;
        string key = collection.Substring(0, collection.LastIndexOf('_'));

        tk2dSpriteCollectionData rs;
        if (_loadedResources.TryGetValue(key, out rs))
        {
            string sprite = s.CurrentSprite.name; // this value will be changed!

            if (!s.SetSprite(rs, sprite))
                Debug.LogError("Cannot find sprite " + sprite + " in " + rs.name + "!");
        }
        else
        {
            Debug.LogError("Cannot localize texture " + collection + "!");
        }
    }

    /// <summary>
    /// Plays a random clip from the array. UI sounds go through the pause-ignoring UI source and
    /// others through this object's own AudioSource; a null or empty array plays nothing.
    /// </summary>
    public void playOneShot(AudioClip[] items, bool isUiSound = false)
    {
        if (!Core.GlobalSettings.S.soundEnabled)
            return;

        if (items != null && items.Length > 0)
            (isUiSound ? _uiSound : audio).PlayOneShot(items[Random.Range(0, items.Length)]);
    }

    public void playOneShot(AudioClip item, bool isUiSound = false)
    {
        if (!Core.GlobalSettings.S.soundEnabled)
            return;

        if(item)
            (isUiSound ? _uiSound : audio).PlayOneShot(item);
    }

    /// <summary>
    /// Loops a clip on this object's AudioSource. Asking for the clip already playing keeps it
    /// running instead of restarting it, and any other clip replaces it.
    /// </summary>
    public void playGlobalSound(AudioClip item)
    {
        if (!Core.GlobalSettings.S.soundEnabled)
            return;

        AudioSource a = audio;

        if (a.isPlaying)
        {
            if (a.clip == item)
                return;

            a.Stop();
        }

        a.loop = true;
        a.clip = item;

        a.Play();
    }
    public void stopGlobalSound()
    {
        AudioSource a = audio;
        if( a  && a.isPlaying)
        {
            a.Stop();
            a.clip = null;
        }
    }

    /// <summary>
    /// Same looping and no-restart rule as playGlobalSound, but on the music child source and gated
    /// by the music setting.
    /// </summary>
    public void playMusic(AudioClip item)
    {
        if (!Core.GlobalSettings.S.musicEnabled)
            return;

        AudioSource a = _music.audio;

        if (a.isPlaying)
        {
            if (a.clip == item)
                return;

            a.Stop();
        }

        a.loop = true;
        a.clip = item;

        a.Play();
    }
    public void stopMusic()
    {
        AudioSource a = _music.audio;
        if( a  && a.isPlaying)
        {
            a.Stop();
            a.clip = null;
        }
    }
}
