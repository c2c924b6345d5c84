/*
 * Relays scene-load notifications: objects attach handlers to the LoadScene delegate, and
 * OnLoadScene passes a GameObject to all of them, doing nothing when none are attached. The
 * instance is found by its tag.
 */
using UnityEngine;

public class EventDispatcher : MonoBehaviour
{
    static EventDispatcher _instance;

    public delegate void ALoadScene(GameObject obj);

    public ALoadScene LoadScene;

    public static EventDispatcher GetInstacne()
    {
        if (_instance == null && GameObject.FindGameObjectWithTag("EventDispatcher") != null)
        {
            _instance = GameObject.FindGameObjectWithTag("EventDispatcher").GetComponent<EventDispatcher>();
        }
        return _instance;
    }

    public void OnLoadScene(GameObject obj)
    { 
        if(LoadScene != null)
            LoadScene(obj);
    }
}
