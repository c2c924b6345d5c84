/*
 * Runs a vehicle selection screen. After any key press, Update eases the camera toward CarPos and
 * then shows the selection boxes. The move methods pick a new CurrentIndex, keep only that vehicle
 * active and write a target for every vehicle into NextPos. Each move sets StartMove, and
 * LateUpdate then copies all targets onto the vehicles at once and clears the flag. Swipes in
 * HardWareJudge and the LeftEnd/RightEnd flags decide which move may run, and setting GameStart
 * makes Update load the Game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class VehicleMoveCrl : MonoBehaviour
{
	//單例標準
	//用變數儲存場景中的VehicleMoveCrl的靜態變數
	private static VehicleMoveCrl instance;

	//單例初始化函式
	//先判斷如果實例為null，則在場景中尋找VehicleMoveCrl類別的物件
	//如果仍然找不到則記錄錯誤
	public static VehicleMoveCrl GetInstance()
	{
		// Unity's overloaded bool test also treats a destroyed component as false, so a destroyed
		// instance is looked up again rather than returned.
		if (!instance)
		{
			//以類別為單位，在場景中尋找typeof()中指定類別的物件
			instance = FindObjectOfType(typeof(VehicleMoveCrl)) as VehicleMoveCrl;
			if (!instance)
			{
				// When no VehicleMoveCrl exists, null is returned after the log, and the search
				// repeats on the next call.
				Debug.LogError("VehicleMoveCrl Is Null");
			}
		}
		return instance;
	}


	//相機
	[SerializeField]
	private GameObject cameraMain;


	/// <summary>
	/// Ordered line-up of selectable vehicles. CurrentIndex indexes it and NextPos runs parallel to
	/// it. Each entry needs a child named Canvas, which the move methods toggle.
	/// </summary>
	[SerializeField]
	private GameObject[] AllVehicles;
	//通過來給移動物體賦值
	private Vector3[] NextPos;


	//HideInInspector:我们可以使用来隐藏Inspector面板上的变量，但注意它仅仅是从编辑器中隐藏，而并非阻止脚本对变量的操作。
	//一个很好的用途就是：当你修改的变量是这个类的缓存数据而并非一个设置选项时，设置Inspector隐藏的属性防止外部介入。
	//这样能避免外部更改了数值导致你的缓存不正确。
	[HideInInspector]
	public int CurrentIndex;

	//StartMove用於讓開始遊戲畫面的交通工具動起來
	[HideInInspector]
	public bool StartMove;
	[SerializeField]
	private GameObject LeftButton;
	[SerializeField]
	private GameObject RightButton;

	[SerializeField]
	private GameObject StartText;

	//判斷遊戲UI建築顯示消失
	[SerializeField]
	private GameObject LeftBox;
	[SerializeField]
	private GameObject RightBox;
	[SerializeField]
	private GameObject EnterBox;

	//按零按鍵進入遊戲的BOOL
	[HideInInspector]
	public bool GameStart;

	[HideInInspector]
	public int VehiclesIndex;


	//切換交通工具的移動物件間格
	private float MoveSpeed = 2.5f;

	//判斷選車進入遊戲開始小遊戲
	private bool isPassStart;

	//現在的Z軸物件移動距離
	private float VehicleOffSetZ;

	//現在的X軸物件移動距離
	private float VehicleOffSetX;

	//摄像机移动目标位置
	public Vector3 CarPos;

	//决定是否移动摄像机
	private bool MoveCar;

	//设定摄像机移动的时间
	private float MoveCarTime;

	//遊戲攝影機可以移動的距離
	private float CarMoveDistance = 1.3f;

	//負責判斷遊戲物件是否到底
	private bool LeftEnd;
	/// <summary>
	/// Starts true because CurrentIndex starts at 0, the right-hand end, so a right swipe is
	/// refused until a left move has happened.
	/// </summary>
	private bool RightEnd = true;


	//觸控螢幕物件切換腳本用的位置控制器
	private bool isMouseDown = false;
	//储存当鼠标按下时的坐标
	Vector2 MouseDownPos = Vector2.zero;
	//储存当鼠标释放时的坐标
	Vector2 MouseUpPos = Vector2.zero;


    //遊戲開始時初始化位置陣列
    void Start()
    {

		//陣列長度與交通工具數量相同
		NextPos = new Vector3[AllVehicles.Length];
		// Until a move sets them, the targets are where the vehicles stand, so a quick move that
		// applies them first keeps the line-up.
		for (int i = 0; i < AllVehicles.Length; i++)
		{
			NextPos[i] = AllVehicles[i].transform.position;
		}

        Vector3 temp2 = Camera.main.transform.position;
        temp2.z += CarMoveDistance;

    }

    void Update()
    {
        //選擇遊戲交通工具後按下EnterButton(Menu)，進入遊戲將加重複動作離開此遊戲場景
        if (GameStart)
        {
            // Deactivating this object stops its further Update calls, so the load is requested
            // only once even though GameStart stays true.
            gameObject.SetActive(false);
            SceneManager.LoadScene("Game");
            return;
        }
        //進入遊戲的初始動畫
        if (!isPassStart)
        {
            // A single key press is enough, because MoveCar stays true and the easing continues
            // every frame without the key held.
            if (Input.anyKeyDown)
            {
                MoveCar = true;
                if (StartText.activeSelf)
                {
                    StartText.SetActive(false);
                }
            }
            //動畫進行經過時間及讓攝影機趨近交通工具
            if (MoveCar)
            {
                // Lerp with t = deltaTime × 1.2 covers a fixed share of the remaining gap each
                // frame. At 60 fps t is 0.02, so each frame closes 2% of what is left and the
                // camera slows as it nears CarPos. The 5 s limit on MoveCarTime therefore also
                // ends the intro when the 0.01 distance has not been reached.
                MoveCarTime += Time.deltaTime;
                //將攝影機從遊戲開始畫面的位置逐漸移向交通工具
                cameraMain.transform.position = Vector3.Lerp(Camera.main.transform.position, CarPos, Time.deltaTime * 1.2f);
                //如果和交通工具的最終位置<=0.01f or(MoveCarTime)遊戲動畫經過時間>=5,過了5秒動畫會自動結束
                //於是動畫結束，攝影機直接移動到交通工具的位置；
                //同時將IsPassStart設置為true，讓上段代碼失效

                if (Vector3.Distance(cameraMain.transform.position, CarPos) <= 0.01f || MoveCarTime >= 5.0f)
                {
                    // Snapping to CarPos removes any gap left by the time limit. isPassStart then
                    // shuts off the intro branch for good, and the selection boxes appear.
                    cameraMain.transform.position = CarPos;
                    isPassStart = true;
                    LeftBox.SetActive(true);
                    RightBox.SetActive(true);
                    EnterBox.SetActive(true);
                }
            }
        }
    }

    //不可以使用Update()方法，因為物件可能會在同一幀內設變動
    //遍歷物件陣列，設置這個遊離物件的位置為下一個要到的位置	
    void LateUpdate()
    {
        if (StartMove)
        {
            //類似列表
            for (int i = 0; i < AllVehicles.Length; i++)
            {
                // The flag is read once before the loop, so clearing it inside the loop still lets
                // every vehicle receive its target. Vehicles jump straight to NextPos in one
                // frame, with no easing.
                AllVehicles[i].transform.position = NextPos[i];
                StartMove = false;
            }
        }
    }

    //方法：左移、右移
    public void AllMoveLeft()
    {
        //.SetActive函数如果传入的值为false，则游戏物件开始具有休眠状态，游戏不可见的重要方法
        AllVehicles[CurrentIndex].transform.FindChild("Canvas").gameObject.SetActive(false);

        // The old Canvas is switched off before the index changes, while its vehicle is still
        // active. HidenOtherVehicles then leaves only the new vehicle active before its Canvas is
        // turned on.
        CurrentIndex++;
        HidenOtherVehicles();
        AllVehicles[CurrentIndex].transform.FindChild("Canvas").gameObject.SetActive(true);
        //陣列物件對
        for (int i = 0; i < AllVehicles.Length; i++)
        {
            Vector3 temp2 = Vector3.zero;
            // Targets come from current positions. For example, a newly selected vehicle at (0, 0,
            // 20) gets (-12, 0, 16), four units closer. Every other vehicle, including the one
            // just left, moves 12 to the left and is set back to z = 20.
            if (i == CurrentIndex)
            {
                //相等時下一個物件的當次座標
                temp2 = AllVehicles[i].transform.position;
                temp2.x -= 12;
                temp2.z -= 4;
            }
            else
            {
                //若非則移動目標點偏移x方向距離，並移遠z軸
                temp2 = AllVehicles[i].transform.position;
                temp2.x -= 12;
                temp2.z = 20;
            }
            NextPos[i] = temp2;
        }

        //如果當前索引值為最右端時，隱藏左移按鈕
        //另一端同理
        if (CurrentIndex == AllVehicles.Length - 1)
        {
            // At the last index, LeftButton is hidden and LeftEnd is set, so swipes stop calling
            // AllMoveLeft. Any other index shows both buttons and clears both flags.
            if (LeftButton.activeSelf)
            {
                LeftButton.SetActive(false);
            }
            LeftEnd = true;
            RightEnd = false;
        }
        else
        {
            if (!LeftButton.activeSelf)
            {
                LeftButton.SetActive(true);
            }
            if (!RightButton.activeSelf)
            {
                RightButton.SetActive(true);
            }
            LeftEnd = false;
            RightEnd = false;
        }
        //讓交通工具開始移動
        StartMove = true;
    }

    /// <summary>
    /// Mirrors AllMoveLeft: the index goes down, targets shift 12 to the right, and index 0 is the
    /// end that hides RightButton and sets RightEnd.
    /// </summary>
    public void AllMoveRight()
    {
        AllVehicles[CurrentIndex].transform.FindChild("Canvas").gameObject.SetActive(false);
        CurrentIndex--;
        HidenOtherVehicles();
        AllVehicles[CurrentIndex].transform.FindChild("Canvas").gameObject.SetActive(true);
        for (int i = 0; i < AllVehicles.Length; i++)
        {
            Vector3 temp2 = Vector3.zero;
            if (i == CurrentIndex)
            {
                temp2 = AllVehicles[i].transform.position;
                temp2.x += 12;
                temp2.z -= 4;
            }
            else
            {
                temp2 = AllVehicles[i].transform.position;
                temp2.x += 12;
                temp2.z = 20;
            }
            NextPos[i] = temp2;
        }
        if (CurrentIndex == 0)
        {
            if (RightButton.activeSelf)
            {
                RightButton.SetActive(false);
            }
            RightEnd = true;
            LeftEnd = false;
        }
        else
        {
            if (!RightButton.activeSelf)
            {
                RightButton.SetActive(true);
            }
            if (!LeftButton.activeSelf)
            {
                LeftButton.SetActive(true);
            }
            RightEnd = false;
            LeftEnd = false;
        }
        StartMove = true;
    }

    //游戏开始后立刻进入左右移值情况
    public void AllMoveLeftQuick()
    {
        // Snapping every vehicle to its pending target first makes the new targets build on the
        // previous move. Two quick calls in one frame therefore shift the line-up by 24 in total.
        for (int j = 0; j < AllVehicles.Length; j++)
        {
            AllVehicles[j].transform.position = NextPos[j];
        }
        AllVehicles[CurrentIndex].transform.FindChild("Canvas").gameObject.SetActive(false);
        CurrentIndex++;
        HidenOtherVehicles();
        AllVehicles[CurrentIndex].transform.FindChild("Canvas").gameObject.SetActive(true);
        for (int i = 0; i < AllVehicles.Length; i++)
        {
            Vector3 temp2 = Vector3.zero;
            if (i == CurrentIndex)
            {
                temp2 = AllVehicles[i].transform.position;
                temp2.x -= 12;
                temp2.z -= 4;
            }
            else
            {
                temp2 = AllVehicles[i].transform.position;
                temp2.x -= 12;
                temp2.z = 20;
            }
            NextPos[i] = temp2;
        }
        if (CurrentIndex == AllVehicles.Length - 1)
        {
            if (LeftButton.activeSelf)
            {
                LeftButton.SetActive(false);
            }
            LeftEnd = true;
            RightEnd = false;
        }
        else
        {
            if (!LeftButton.activeSelf)
            {
                LeftButton.SetActive(true);
            }
            if (!RightButton.activeSelf)
            {
                RightButton.SetActive(true);
            }
            LeftEnd = false;
            RightEnd = false;
        }
        StartMove = true;
    }

    //游戏开始后立刻进入左右移值情况
    public void AllMoveRightQuick()
    {
        for (int j = 0; j < AllVehicles.Length; j++)
        {
            AllVehicles[j].transform.position = NextPos[j];
        }
        AllVehicles[CurrentIndex].transform.FindChild("Canvas").gameObject.SetActive(false);
        CurrentIndex--;
        HidenOtherVehicles();
        AllVehicles[CurrentIndex].transform.FindChild("Canvas").gameObject.SetActive(true);
        for (int i = 0; i < AllVehicles.Length; i++)
        {
            Vector3 temp2 = Vector3.zero;
            if (i == CurrentIndex)
            {
                temp2 = AllVehicles[i].transform.position;
                temp2.x += 12;
                temp2.z -= 4;
            }
            else
            {
                temp2 = AllVehicles[i].transform.position;
                temp2.x += 12;
                temp2.z = 20;
            }
            NextPos[i] = temp2;
        }
        if (CurrentIndex == 0)
        {
            if (RightButton.activeSelf)
            {
                RightButton.SetActive(false);
            }
            RightEnd = true;
            LeftEnd = false;
        }
        else
        {
            if (!RightButton.activeSelf)
            {
                RightButton.SetActive(true);
            }
            if (!LeftButton.activeSelf)
            {
                LeftButton.SetActive(true);
            }
            RightEnd = false;
            LeftEnd = false;
        }
        StartMove = true;
    }

    //只顯示目前選擇的交通工具，隱藏其他交通工具
    void HidenOtherVehicles()
    {
        // Only the entry at CurrentIndex stays active. activeSelf is checked first, so vehicles
        // already in the right state are left untouched.
        for (int a = 0; a < AllVehicles.Length; a++)
        {
            if (a == CurrentIndex)
            {
                if (!AllVehicles[a].activeSelf)
                {
                    AllVehicles[a].SetActive(true);
                }
            }
            else
            {
                if (AllVehicles[a].activeSelf)
                {
                    AllVehicles[a].SetActive(false);
                }
            }
        }
    }

    //观看交通工具时判断手指滑动的方向，决定在另一个交通工具方向的移动方向
    //遊戲的硬體邏輯在這邊，
    //為了視覺效果十分淺顯易懂但為了符合APK實機，動用全局變數
    void HardWareJudge()
    {
        //如果当前界面交通工具出现移动情况直接退出移动判断
        if (StartMove)
        {
            // StartMove is cleared in the next LateUpdate, so input is ignored only during the
            // frame in which a move was requested.
            return;
        }
        // The press position is recorded once per press. Release stores the end point and clears
        // isMouseDown, which lets the distance test below run.
        if (Input.GetMouseButtonDown(0))
        {
            if (!isMouseDown)
            {
                MouseDownPos = Input.mousePosition;
                isMouseDown = true;
            }

        }
        if (Input.GetMouseButtonUp(0))
        {
            if (isMouseDown)
            {
                MouseUpPos = Input.mousePosition;
                isMouseDown = false;
            }
        }

        //判断起点终点距离切换界面距离，起点终点相差超过200像素，并且鼠标没有按下可以切换界面
        float tempMoveDistance = Vector2.Distance(MouseDownPos, MouseUpPos);

        //当判断滑动距离大于规定移动距离，并且可以移动触控交通工具可見範圍由判斷Button輸受到決定
        if (tempMoveDistance > 200 && (!isMouseDown))
        {
            //瞬时移动交通工具
            if (MouseUpPos.x - MouseDownPos.x >= 100)
            {
                //不可以移动的状态已经包含在本函数开始的判断语句中
                if (!LeftEnd)
                {
                    // Example: press at (100, 300), release at (400, 320). The distance is about
                    // 300.7 > 200 and x grew by 300 ≥ 100, so this rightward swipe calls
                    // AllMoveLeft unless LeftEnd is set.
                    AllMoveLeft();
                }
            }
            else if (MouseDownPos.x - MouseUpPos.x >= 100)
            {
                if (!RightEnd)
                {
                    AllMoveRight();
                }
            }
            //清空变量用于下次判断清空状态
            MouseDownPos = Vector2.zero;
            // Both points are zeroed whenever the distance passed 200, even for a mostly vertical
            // swipe that matched neither x test. The zeroed points give distance 0, so later
            // frames do nothing until a new swipe.
            MouseUpPos = Vector2.zero;
        }
    }

    //切换场景函式
    public void GameEnter()
    {
        // Loads the Game scene directly, without the deactivation step Update uses for GameStart.
        SceneManager.LoadScene("Game");
    }
}
