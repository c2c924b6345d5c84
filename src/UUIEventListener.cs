using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Relays pointer click, enter and exit on its object to delegates that take the object.
/// </summary>
public class UUIEventListener : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;
    public VoidDelegate onEnter;
    public VoidDelegate onExit;

    public static UUIEventListener Get(GameObject go)
    {
        UUIEventListener listener = go.GetComponent<UUIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UUIEventListener>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (onEnter != null)
        {
            onEnter(gameObject);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (onExit != null)
        {
            onExit(gameObject);
        }
    }
}
