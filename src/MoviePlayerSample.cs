using System.Runtime.InteropServices;
using UnityEngine;
using System.Collections;
using System.IO;

public class MoviePlayerSample : MonoBehaviour
{
	//-------------------------
	// DLLImports
	//-------------------------

	[DllImport("OculusMediaSurface")] private static extern void OVR_Media_Surface_Init();
	[DllImport("OculusMediaSurface")] private static extern System.IntPtr OVR_Media_Surface(System.IntPtr surfaceTexId, int surfaceWidth, int surfaceHeight);
	[DllImport("OculusMediaSurface")] private static extern void OVR_Media_Surface_SetEventBase(int eventBase);


	//-------------------------
	// Enums
	//-------------------------
	enum MediaSurfaceEventType : int
	{
		Initialize = 0,
		Shutdown,
		Update,
		Max_EventType
	};

	static int _eventBase = 0;
	/// <summary>
	/// Setting the base also forwards it to the native plugin, which must see the same offset used
	/// when events are issued.
	/// </summary>
	public static int eventBase 
	{
		get { return _eventBase; }
		set {
			_eventBase = value;
			OVR_Media_Surface_SetEventBase(_eventBase);
		}
	} 
	
	//-------------------------
	// Private Variables
	//-------------------------

	private bool startedVideo = false;
	private bool videoPaused = false;
	private int nativeTextureWidth;
	private int nativeTextureHeight;
	private System.IntPtr nativeTexturePtr = System.IntPtr.Zero;
	private AndroidJavaObject mediaPlayer = null;
	private string mediaFullPath = string.Empty;
	private Renderer mediaRenderer = null;

	public string movieName = string.Empty;

	//-------------------------
	// ISSUE PLUGIN EVENT
	//-------------------------
	static void IssuePluginEvent(MediaSurfaceEventType eventType)
	{
		// Event IDs are offset by eventBase so they do not collide with other render plugins' IDs.
		GL.IssuePluginEvent((int)eventType + MoviePlayerSample.eventBase);	
	}

	void Awake()
	{
		Debug.Log("MovieSample Awake");
		
		OVR_Media_Surface_Init();

		// The source texture is setup by the GameObject this script was attached to
		mediaRenderer = GetComponent<Renderer>();
		
		if(mediaRenderer.material == null || mediaRenderer.material.mainTexture == null)
		{
			Debug.LogError("Can't GetNativeTexturePtr() for movie surface");
			return;
		}
		
		if(movieName != string.Empty)
		{
			// Retrieve the video
			StartCoroutine(RetrieveStreamingAsset(movieName)); 
		}
		else
		{
			Debug.LogError("No media file name provided");
		}

		// The native texture handle and size are captured here and later handed to the media
		// surface.
		nativeTexturePtr = mediaRenderer.material.mainTexture.GetNativeTexturePtr();
		nativeTextureWidth = mediaRenderer.material.mainTexture.width;
		nativeTextureHeight = mediaRenderer.material.mainTexture.height;

		Debug.Log("Movie Texture id: " + nativeTexturePtr.ToString());

		// Initialize runs on the render thread. Start waits one frame after this before creating
		// the player.
		IssuePluginEvent(MediaSurfaceEventType.Initialize);

	}

	IEnumerator RetrieveStreamingAsset(string mediaFileName)
	{
        // Application.StreamingAssets points to Assets/StreamingAssets in the Editor, and the StreamingAssets folder in a build
        string streamingMediaPath = Application.streamingAssetsPath + "/" + mediaFileName;

        // Check to see if this media file already exists in a persistant folder
        // This is necessary since you can't use Apps within Apps to extract outside of Assets/StreamingAssets
        string persistentPath = Application.persistentDataPath + "/" + mediaFileName;

        // The file is copied out of StreamingAssets once. Later runs reuse the persistent copy.
        if(!File.Exists(persistentPath))
        {
            WWW wwwReader = new WWW(streamingMediaPath);
            yield return wwwReader; // wait for WWW to get file

            if (wwwReader.error != null)
            {
                Debug.LogError ("wwwReader error: " + wwwReader.error);
                yield break;
            }

			File.WriteAllBytes(persistentPath, wwwReader.bytes); // save the file
        }

		mediaFullPath = persistentPath;

		Debug.Log("Movie FullPath: " + mediaFullPath);

	}

    IEnumerator DelayedStartVideo()
	{
		// Defers one frame so the Initialize render event has been processed before the surface is
		// requested.
		yield return null;
		// The copy out of StreamingAssets may take several frames; the player needs its path.
		while (mediaFullPath == string.Empty)
		{
			yield return null;
		}

		if (startedVideo == false)
		{
			Debug.Log("Mediasurface DelayedStartVideo");
			startedVideo = true;
			mediaPlayer = StartVideoPlayerOnTextureId(nativeTexturePtr, nativeTextureWidth, nativeTextureHeight, mediaFullPath);
		}
	}


	// Use this for initialization
	void Start ()
	{
		Debug.Log("MovieSample Start");
        
        StartCoroutine(DelayedStartVideo());
	}
	
	// Update is called once per frame
	void Update ()
	{
		IssuePluginEvent(MediaSurfaceEventType.Update);
	}
	
	void OnApplicationPause(bool wasPaused)
	{
		Debug.Log("OnApplicationPause: " + wasPaused);
		if (mediaPlayer != null)
		{
			videoPaused = wasPaused;
			try {
				// "start" resumes a paused MediaPlayer, so one call covers both directions.
				mediaPlayer.Call(videoPaused ? "pause" : "start");
			} catch (System.Exception e) {
				Debug.Log("Failed to start/pause mediaPlayer with message " + e.Message);
			}
		}
	}
	
	//
	//	IMPORTANT: Must use OnApplicationQuit for Scene changes to work well
	//	Note: this function may not work in the editor (close window while in play mode).
	//
	void OnApplicationQuit()
	{
		Debug.Log("OnApplicationQuit");
		IssuePluginEvent(MediaSurfaceEventType.Shutdown);
	}
	
	AndroidJavaObject StartVideoPlayerOnTextureId(System.IntPtr texId, int texWidth, int texHeight, string mediaPath)
	{
        Debug.Log("MoviePlayer: SetUpVideoPlayer");
		// Creates a surface that renders into the given native texture.
		System.IntPtr	surface = OVR_Media_Surface(texId, texWidth, texHeight);
        Debug.Log("MoviePlayer: SetUpVideoPlayer after create surface");

		AndroidJavaObject mediaPlayer = new AndroidJavaObject("android/media/MediaPlayer");

		// setSurface takes a raw Surface pointer, which the Call helper cannot pass, so the method
		// is invoked through JNI directly.
		System.IntPtr setSurfaceMethodId = AndroidJNI.GetMethodID(mediaPlayer.GetRawClass(), "setSurface", "(Landroid/view/Surface;)V" );
		jvalue[] jArgs = new jvalue[1];
		jArgs[0] = new jvalue();
		jArgs[0].l = surface;
		AndroidJNI.CallVoidMethod( mediaPlayer.GetRawObject(), setSurfaceMethodId, jArgs );
		try {
			mediaPlayer.Call("setDataSource", new object[] {mediaPath});
			mediaPlayer.Call("prepare");
			// Looping must be set before start for playback to repeat.
			mediaPlayer.Call("setLooping", new object[] {true});
			mediaPlayer.Call("start");
		}
		catch (System.Exception e)
		{
			Debug.Log("Failed to start mediaPlayer with message " + e.Message);
		}
		
		return mediaPlayer;
	}
}
