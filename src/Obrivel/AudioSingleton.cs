/*
 * Plays sound effects and background music from prefabs loaded under Resources by path. Effects
 * spawn as fresh instances or from the object pool, each driven by an AudioScript. Music keeps one
 * current object in MyBGM, which is released and replaced by each new track. The effect mute flag
 * blocks new effects, while the music mute flag mutes new tracks and pauses or resumes the current
 * one.
 */
using UnityEngine;
namespace Obrivel
{
public class AudioSingleton : Singleton<AudioSingleton>
{
	public static readonly string AudioAssetPath	= "AudioPrefab/";	// 음원 로딩 경로
	public static readonly string MusicAssetPath	= "MusicPrefab/";	// 음원 로딩 경로
	public static readonly string DefaultSymbol		= "DefaultMusic";

	// Public variables
	public AudioScript MyBGM;

	public string DefaultBGM;

	public bool IsAudioMuted { get { return this.bAudioMuted; } }
	public bool IsBgmMuted { get { return this.bBgmMuted; } }

	private bool bAudioMuted;
	private bool bBgmMuted;
	private bool bInitState;
	protected AudioSingleton() { }

	// Default SFX
	public void Play(string inPath, float inDelay = 0)
	{
		if ( true == bAudioMuted )
		{
			return;
		}

		GameObject	Object	= Resources.Load<GameObject>( AudioAssetPath + inPath );

		if ( null == Object )
		{
			Debug.LogWarning( "AudioSingleton Play() path not found:" + inPath );
			return;
		}

		Play( Object, inDelay );
	}

	/// <summary>
	/// Only the path overload checks the effect mute flag; this overload plays whatever that flag
	/// is.
	/// </summary>
	public void Play(GameObject inObj, float inDelay = 0)
	{
		GameObject Spawned	= GameObject.Instantiate( inObj ) as GameObject;
		
		if ( null == Spawned )
		{
			return;
		}

		AudioScript Control = Spawned.AddComponent<AudioScript>();

		if ( null == Control )
		{
			return;
		}

		Control.InitClip( inDelay, true, false, false );
	}

	// Pooled SFX
	public void PlayPool(string inPath, float inDelay = 0)
	{
		if ( true == bAudioMuted )
		{
			return;
		}

		GameObject	Object	= Resources.Load<GameObject>( AudioAssetPath + inPath );

		if ( null == Object )
		{
			Debug.LogWarning( "AudioSingleton PlayPool() path not found:" + inPath );
			return;
		}

		PlayPool( Object, inDelay );
	}

	public void PlayPool(GameObject inObj, float inDelay = 0)
	{
		if ( true == bAudioMuted )
		{
			return;
		}

		GameObject Spawned	= ObjectPoolManager.CreatePooled( inObj, Vector3.zero, Quaternion.identity );

		if ( Spawned == null )
		{
			return;
		}

		AudioScript Control = Spawned.GetComponent<AudioScript>();

		if ( null == Control )
		{
			Control = Spawned.AddComponent<AudioScript>();
		}

		// A pooled instance reuses any AudioScript already on it, and InitClip gets the flag last
		// set through SetInitState.
		Control.InitClip( inDelay, true, true, bInitState );
	}
	// Default BGM
	public void PlayBGM(string inPath, bool bDefault = false, bool bLoop = true, float inTime = 2.0f)
	{
	    // The default symbol replays the stored DefaultBGM with default arguments, so the given
	    // loop and time values are ignored.
	    if( inPath == DefaultSymbol )
	    {
	        PlayBGM( DefaultBGM );
	        return;
	    }

		GameObject	Object	= Resources.Load<GameObject>( MusicAssetPath + inPath );

		if ( null == Object )
		{
			Debug.LogWarning( "AudioSingleton PlayBGM() path not found:" + inPath );
			return;
		}

		// When a default track is set, naming the clip that is already playing returns early and
		// the music does not restart; the check compares the current AudioSource clip name with
		// the given path.
		if ( true == bDefault )
		{
			if ( null != MyBGM )
			{
				if ( MyBGM.GetComponent<AudioSource>().clip.name == inPath )
				{
					return;
				}
			}
			DefaultBGM = inPath;
		}

		PlayBGM( Object, bDefault, bLoop, inTime );
	}

	public void PlayBGM(GameObject inObj, bool bDefault = false, bool bLoop = true, float inTime = 2.0f)
	{
		if ( null == inObj )
		{
			return;
		}

		// 기존 음원 제거
		BGMKill(inTime);

		GameObject Spawned	= GameObject.Instantiate( inObj, Vector3.zero, Quaternion.identity ) as GameObject;

		if ( null == Spawned )
		{
			Debug.LogWarning( "AudioSingleton PlayBGM spawn failed by given obj: ", inObj );
			return;
		}

		AudioSource Player	= Spawned.GetComponent<AudioSource>();

		// A prefab without an AudioSource is destroyed here, and MyBGM stays null because BGMKill
		// already cleared it.
		if ( null != Player )
		{
			// The music mute flag is copied onto each new track when it spawns.
			Player.mute		= this.bBgmMuted;
			Player.loop		= bLoop;
		}
		else
		{
			GameObject.Destroy( Spawned );
			return;
		}

		MyBGM	= Spawned.AddComponent<AudioScript>();
		MyBGM.InitClip( 0.0f, false, false, false );

		MyBGM.UpdateMeSmoothly( inTime );
	}

	public void SetAudioMuted( bool inMuted )
	{
		bAudioMuted = inMuted;
	}

	public void SetBgmMuted( bool inMuted )
	{
		// Muting pauses the current track and unmuting resumes it; with no track only the flag
		// changes.
		bBgmMuted = inMuted;

		if ( true == inMuted )
		{
			BGMPause();
		}
		else
		{
			BGMPlay();
		}
	}

	public void BGMPause()
	{
		if ( null == MyBGM )
		{
			return;
		}

		AudioSource Player	= MyBGM.GetComponent<AudioSource>();

		if ( null != Player )
		{
			Player.Pause();
		}
	}

	public void BGMPlay()
	{
		if ( null == MyBGM )
		{
			return;
		}

		AudioSource Player	= MyBGM.GetComponent<AudioSource>();
		if ( null != Player )
		{
			Player.Play();
		}
	}

	public void BGMKill(float inTime = 2.0f)
	{
		if ( null != MyBGM )
		{
			MyBGM.DestroyMeSmoothly( inTime );
		}

		// MyBGM is cleared at once while the old object is left to be destroyed over inTime, so
		// pause and play no longer reach it.
		MyBGM	= null;
	}

	public void SetInitState( bool bInit )
	{
		bInitState = bInit;
	}
};
} // namespace Obrivel
