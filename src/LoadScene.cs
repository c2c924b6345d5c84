/*
 * Shows one of three loading screens and loads the next scene asynchronously, holding activation
 * until a displayed percentage has climbed to 100. Start picks the screen from the PlayerPrefs
 * launch counter "NewTimes", stores its index in "Loading", and chooses the target scene from
 * "LoadingStart". Update then raises the counter one point per frame toward the real progress, so
 * the load shows for at least 100 frames.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour {
    private AsyncOperation async;
    private uint _nowprocess;
    [SerializeField]
    GameObject loadings_1, loadings_2, loadings_3;
    GameObject[] loadings = new GameObject[3];
	// Use this for initialization
	void Start () {
        int num = 0;
        if (PlayerPrefs.HasKey("NewTimes"))
        {
            num = PlayerPrefs.GetInt("NewTimes");
        }
        if (loadings_1 != null)
        {
            loadings[0] = loadings_1;
            loadings[1] = loadings_2;
            loadings[2] = loadings_3;

            // The first five visits (stored count 0 to 4 before the increment) show the third
            // screen. From the sixth on, a random index 0, 1 or 2 is used, since the integer
            // Random.Range excludes 3.
            if (num <= 4)
            {
                num++;
                loadings[2].SetActive(true);
                PlayerPrefs.SetInt("NewTimes", num);
                PlayerPrefs.SetInt("Loading", 2);
            }
            else
            {
                int ran = Random.Range(0, 3);
                loadings[ran].SetActive(true);
                PlayerPrefs.SetInt("Loading", ran);
            }

            // If "LoadingStart" has never been written, no scene load starts here.
            if (PlayerPrefs.HasKey("LoadingStart"))
            {
                if (PlayerPrefs.GetInt("LoadingStart") == 1)
                {
                    StartCoroutine(Load("StartScene"));
                }
                else
                {
                    StartCoroutine(Load("Game"));
                }
            }
        }
        else
        {
            StartCoroutine(Load("StartScene"));
        }

    }
    IEnumerator Load(string sceneName)
    {
        async = SceneManager.LoadSceneAsync(sceneName);
        async.allowSceneActivation = false;
        yield return async;
    }
	// Update is called once per frame
	void Update () {
        if (async == null)
        {
            return;
        }
        uint toProgress;
        // While activation is held back, progress stops at 0.9, so 0.9 and above count as
        // complete; 0.45 maps to 45.
        if (async.progress < 0.9f)
        {
            toProgress = (uint)(async.progress * 100);
        }
        else
        {
            toProgress = 100;
        }
        if (_nowprocess < toProgress)
            _nowprocess++;
        float f =  (float)_nowprocess / 100;

        if (_nowprocess == 100)
        {
            async.allowSceneActivation = true;
        }
	}
}
