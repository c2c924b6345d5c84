/*
 * Switches a list of scene objects and all their descendants on or off, either all at once or one
 * object per frame. PatchController uses it to show and hide its patch.
 */
using UnityEngine;
using System.Collections;

public class LevelShow : MonoBehaviour {

    [SerializeField]
    GameObject[] SceneObjs;

    
    Transform[][] children;
    int Length;

    void Awake()
    {
        Length = SceneObjs.Length;
        children = new Transform[Length][];
        for (int i = 0; i < Length; i++)
        {
            // Collected once in Awake with inactive children included; the array also holds the
            // root's own Transform, and objects added later are not switched.
            children[i] = SceneObjs[i].GetComponentsInChildren<Transform>(true);
        }
    }


    public void Show(bool isDealay)
    {
        if(isDealay)
        {
            StartCoroutine(DelayShowScenes());
        }
        else
        {
            for (int i = 0; i < Length; i++)
            {
                SceneObjs[i].SetActive(true);

                foreach (Transform child in children[i])
                {
                    child.gameObject.SetActive(true);
                }
            }
        }
        
    }


    /// <summary>
    /// Each SetActive is followed by a one-frame wait, so a root with n collected transforms takes
    /// n + 1 frames.
    /// </summary>
    IEnumerator DelayShowScenes()
    {
        for (int i = 0; i < Length; i++)
        {

            SceneObjs[i].SetActive(true);
            yield return 1;
            foreach (Transform child in children[i])
            {
                child.gameObject.SetActive(true);
                yield return 1;
            }
        }
    }

    public void Hide()
    {
        for (int i = 0; i < Length; i++)
        {
            foreach (Transform child in children[i])
            {
                child.gameObject.SetActive(false);
            }
            SceneObjs[i].SetActive(false);
        }
    }
}
