/*
 * Shows the DescriptionText child while the pointer is over this button and hides it on exit. A
 * click sets GameStart on the VehicleMoveCrl instance. Start registers all three handlers through
 * UUIEventListener.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIShowText : MonoBehaviour {

    Button button;
    GameObject text;
    VehicleMoveCrl Crl;
    int Index;
	void Start () {
        button = this.gameObject.GetComponent<Button>();
        text = this.gameObject.transform.Find("DescriptionText").gameObject;
        Crl = VehicleMoveCrl.GetInstance();
        UUIEventListener.Get(button.gameObject).onEnter = OnButtonEnter;
        UUIEventListener.Get(button.gameObject).onExit = OnButtonExit;
        UUIEventListener.Get(button.gameObject).onClick = OnButtonClick;
	}
	
	void Update () {
	}

    void OnButtonEnter(GameObject go)
    {
        if (text != null)
        {
            if (!text.activeSelf)
            {
                text.SetActive(true);
            }
        }
    }
    void OnButtonExit(GameObject go)
    {
        if (text != null)
        {
            if (text.activeSelf)
            {
                text.SetActive(false);
            }
        }
    }

    void OnButtonClick(GameObject go)
    {
        Crl.GameStart = true;
    }
}
