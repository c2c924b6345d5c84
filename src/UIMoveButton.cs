/*
 * Moves a VehicleMoveCrl left or right when its button is clicked. It picks the normal or the
 * quick move from the controller's StartMove flag as read on the last frame.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIMoveButton : MonoBehaviour {

    Button button;
    [SerializeField]
    private bool IsLeftButton;
    [SerializeField]
    VehicleMoveCrl Crl;
    private bool NoMovePending;
	void Start () {
        button = this.gameObject.GetComponent<Button>();
        UUIEventListener.Get(button.gameObject).onEnter = OnButtonEnter;
        UUIEventListener.Get(button.gameObject).onExit = OnButtonExit;
        UUIEventListener.Get(button.gameObject).onClick = OnButtonClick;
	}
	
	void Update () {
        // Refreshed every frame so a click sees the latest StartMove value: false selects
        // AllMoveLeft or AllMoveRight, and true selects the quick versions.
        NoMovePending = !Crl.StartMove;
    }

    void OnButtonEnter(GameObject go)
    {
    }
    void OnButtonExit(GameObject go)
    {
    }
    void OnButtonClick(GameObject go)
    {
        if (NoMovePending)
        {
            if (IsLeftButton)
            {
                Crl.AllMoveLeft();
            }
            else
            {
                Crl.AllMoveRight();
            }
        }else
        {
            if (IsLeftButton)
            {
                Crl.AllMoveLeftQuick();
            }
            else
            {
                Crl.AllMoveRightQuick();
            }
        }
    }
}
