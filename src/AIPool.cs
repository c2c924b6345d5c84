/*
 * Pre-builds pools of enemy, siege-tower and supply-box clones under this object's named child
 * roots in Awake, then hands them out in two ways. ActiveAI takes the first child under the root
 * chosen by NameToID, activates and places it, initialises its AIController or TowerAI by id, and
 * reparents it to the caller's group so it leaves that root. GetAiByName instead searches the list
 * registered under a key in AIdic for an inactive object not yet taken, and moves it from allAI to
 * usedAI; PutBack and PutBackAll move objects back. The shared fields root and templist carry
 * results between calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIPool : MonoBehaviour
{
	/// <summary>
	/// Caches the first AIPool found on an object tagged "AIPool"; returns null while no such
	/// object exists and searches again on each later call until one is found.
	/// </summary>
	public static AIPool GetInstacne() {
		if (_instance == null && GameObject.FindGameObjectWithTag ("AIPool") != null) {
			_instance = GameObject.FindGameObjectWithTag ("AIPool").GetComponent<AIPool> ();
		}
		return _instance;
	}

	/// <summary>
	/// ai Pool payload Model
	/// </summary>
	[SerializeField] GameObject arc010Model;
	/// <summary>
	/// Child root that parents the arc010 clones; every type below follows this pattern of prefab,
	/// root and list, and ActiveAI takes objects from the root by child index.
	/// </summary>
	GameObject arc010;
	/// <summary>
	/// Each clone added here is also added to allAI, and AIdic refers to this same list instance,
	/// so GetAiByName sees every clone built in Awake.
	/// </summary>
	List<GameObject> arc010list = new List<GameObject> ();

	[SerializeField] GameObject arc011Model;
	GameObject arc011;
	List<GameObject> arc011list = new List<GameObject> ();

	[SerializeField] GameObject arc015Model;
	GameObject arc015;
	List<GameObject> arc015list = new List<GameObject> ();

	[SerializeField] GameObject axe010Model;
	GameObject axe010;
	List<GameObject> axe010list = new List<GameObject> ();

	[SerializeField] GameObject axe011Model;
	GameObject axe011;
	List<GameObject> axe011list = new List<GameObject> ();

	[SerializeField] GameObject axe012Model;
	GameObject axe012;
	List<GameObject> axe012list = new List<GameObject> ();

	[SerializeField] GameObject axe013Model;
	GameObject axe013;
	List<GameObject> axe013list = new List<GameObject> ();

	[SerializeField] GameObject axe015Model;
	GameObject axe015;
	List<GameObject> axe015list = new List<GameObject> ();

	[SerializeField] GameObject mos010Model;
	GameObject mos010;
	List<GameObject> mos010list = new List<GameObject> ();

	[SerializeField] GameObject Balloon_ArcherModel;
	GameObject Balloon_Archer;
	List<GameObject> Balloon_Archerlist = new List<GameObject> ();

	[SerializeField] GameObject dragonfireModel;
	GameObject dragonfire;
	List<GameObject> dragonfirelist = new List<GameObject> ();

	[SerializeField] GameObject floatBombModel;
	GameObject floatBomb;
	List<GameObject> floatBomblist = new List<GameObject> ();

	[SerializeField] GameObject bart010Model;
	GameObject bart010;
	List<GameObject> bart010list = new List<GameObject> ();

	[SerializeField] GameObject bart011Model;
	GameObject bart011;
	List<GameObject> bart011list = new List<GameObject> ();

	[SerializeField] GameObject bart012Model;
	GameObject bart012;
	List<GameObject> bart012list = new List<GameObject> ();


	[SerializeField] GameObject bull01Model;
	GameObject bull01;
	List<GameObject> bull01list = new List<GameObject> ();

	[SerializeField] GameObject bull02Model;
	GameObject bull02;
	List<GameObject> bull02list = new List<GameObject> ();

	[SerializeField] GameObject bull03Model;
	GameObject bull03;
	List<GameObject> bull03list = new List<GameObject> ();

    [SerializeField] GameObject bull04Model;
    GameObject bull04;
    List<GameObject> bull04list = new List<GameObject>();

    [SerializeField] GameObject bull05Model;
    GameObject bull05;
    List<GameObject> bull05list = new List<GameObject>();

    /// <summary>
    /// bull06 to bull11 have no prefab of their own: Awake fills bull06 and bull09 from bull01Model
    /// and bull08 and bull11 from bull03Model, while bull07 and bull10 receive nothing in this
    /// class, so GetAiByName on those keys returns null.
    /// </summary>
    List<GameObject> bull06list = new List<GameObject> ();
	List<GameObject> bull07list = new List<GameObject> ();

	List<GameObject> bull08list = new List<GameObject> ();
	List<GameObject> bull09list = new List<GameObject> ();
	List<GameObject> bull10list = new List<GameObject> ();
	List<GameObject> bull11list = new List<GameObject> ();

	[SerializeField] GameObject monboxModel;
	GameObject monbox;
	List<GameObject> monboxlist = new List<GameObject> ();

	[SerializeField] GameObject heal01Model;
	GameObject heal01;
	List<GameObject> heal01list = new List<GameObject> ();

	[SerializeField] GameObject powderkegModel;
	GameObject powderkeg;
	List<GameObject> powderkeglist = new List<GameObject> ();

	/// <summary>
	/// Clone counts per type, set in the Inspector: AIPoolMaxNum for each enemy type,
	/// TowerPoolMaxNum for each siege tower and BulletBoxPoolMaxNum for each box kind.
	/// </summary>
	[SerializeField] int AIPoolMaxNum = 15;
	[SerializeField] int TowerPoolMaxNum = 10;
	[SerializeField] int BulletBoxPoolMaxNum = 5;

	/// <summary>
	/// Xoffset spaces parked clones along x; for example the fifth arc010 clone (i = 4) starts at
	/// (40, -500, 0).
	/// </summary>
	int Yoffset = 10;
	int Xoffset = 10;
	int Zoffset = 10;

	/// <summary>
	/// Sized to the child count in Awake and filled by slot up to index 14, so this object needs at
	/// least 15 children or the assignments throw IndexOutOfRangeException.
	/// </summary>
	GameObject [] AllRoot;
	/// <summary>
	/// Maps a type key to its pool list; the keys "monbox01" and "monbox02" both map to monboxlist.
	/// </summary>
	Dictionary<string, List<GameObject>> AIdic = new Dictionary<string, List<GameObject>>();
	List<GameObject> allAI = new List<GameObject> ();
	/// <summary>
	/// Objects handed out by GetAiByName; they are removed from allAI while listed here, and
	/// PutBack or PutBackAll moves them back.
	/// </summary>
	List<GameObject> usedAI = new List<GameObject> ();
	/// <summary>
	/// Snapshot of usedAI, refreshed only when SetAimAi runs.
	/// </summary>
	List<GameObject> AimAI = new List<GameObject> ();
	GameObject AimObj;
	static AIPool _instance;

	/// <summary>
	/// The lists are registered before they are filled, which works because AIdic stores references
	/// to the list objects, so clones added later appear under each key.
	/// </summary>
	void Awake(){
		AIdic.Add ("bart010", bart010list);
		AIdic.Add ("bart011", bart011list);
		AIdic.Add ("bart012", bart012list);
		AIdic.Add ("heal01", heal01list);
		AIdic.Add ("monbox01", monboxlist);
		AIdic.Add ("monbox02", monboxlist);
		AIdic.Add ("powderkeg", powderkeglist);
		AIdic.Add ("arc010", arc010list);
		AIdic.Add ("arc011", arc011list);
		AIdic.Add ("arc015", arc015list);
		AIdic.Add ("axe010", axe010list);
		AIdic.Add ("axe011", axe011list);
		AIdic.Add ("axe012", axe012list);
		AIdic.Add ("axe013", axe013list);
		AIdic.Add ("axe015", axe015list);
		AIdic.Add ("mos010", mos010list);

		AIdic.Add ("drag010", dragonfirelist);
		AIdic.Add ("ballarc010", Balloon_Archerlist);
		AIdic.Add ("fbomb", floatBomblist);
		AIdic.Add ("bull01", bull01list);
		AIdic.Add ("bull02", bull02list);
		AIdic.Add ("bull03", bull03list);

        AIdic.Add("bull04", bull04list);
        AIdic.Add("bull05", bull05list);


        AIdic.Add ("bull06", bull06list);
		AIdic.Add ("bull07", bull07list);
		AIdic.Add ("bull08", bull08list);
		AIdic.Add ("bull09", bull09list);
		AIdic.Add ("bull10", bull10list);
		AIdic.Add ("bull11", bull11list);
		#region 初始化bin池
		int RootCount = gameObject.transform.childCount;
		AllRoot = new GameObject[RootCount];

		//近战虫人0
		arc010 = gameObject.transform.FindChild ("arc010").gameObject;
		AllRoot [0] = arc010;

		//近战虫人1
		arc011 = gameObject.transform.FindChild ("arc011").gameObject;
		AllRoot [1] = arc011;

		//近战虫人2
		arc015 = gameObject.transform.FindChild ("arc015").gameObject;
		AllRoot [2] = arc015;

		//近战猪人3
		axe010 = gameObject.transform.FindChild ("axe010").gameObject;
		AllRoot [3] = axe010;

		//近战猪人4
		axe011 = gameObject.transform.FindChild ("axe011").gameObject;
		AllRoot [4] = axe011;

		//近战猪人5
		axe012 = gameObject.transform.FindChild ("axe012").gameObject;
		AllRoot [5] = axe012;

		//精锐猪人15
		axe013 = gameObject.transform.FindChild ("axe013").gameObject;
		AllRoot [6] = axe013;

		//近战猪人16
		axe015 = gameObject.transform.FindChild ("axe015").gameObject;
		AllRoot [7] = axe015;

		mos010 = gameObject.transform.FindChild ("mos010").gameObject; 
		dragonfire = gameObject.transform.FindChild ("dragonfire").gameObject;
		floatBomb = gameObject.transform.FindChild ("floatbomb").gameObject;
		monbox = gameObject.transform.FindChild ("monbox").gameObject;
		powderkeg = gameObject.transform.FindChild ("powderkeg").gameObject;

		Balloon_Archer = gameObject.transform.FindChild ("Balloon_Archer").gameObject;

		// Each pass adds one clone of each of the twelve enemy types, so every enemy list ends
		// with AIPoolMaxNum entries and allAI grows by twelve per pass.
		for (int i = 0; i < AIPoolMaxNum; i++) {

			// 近战虫人0
			GameObject arc010Pbj = GameObject.Instantiate (arc010Model);
			// Clone names are set to the AIdic key plus "(Clone)", e.g. the dragonfire clone is
			// named "drag010(Clone)" rather than after its prefab.
			arc010Pbj.name = "arc010(Clone)";
			arc010Pbj.transform.parent = arc010.transform;
			// Parented first, then placed in world space at a per-type y (arc010 at -500) and
			// spaced along x by i * Xoffset.
			arc010Pbj.transform.position = new Vector3 (i * Xoffset, -500, 0);
			arc010list.Add (arc010Pbj);
			allAI.Add (arc010Pbj);

			//近战虫人1
			GameObject arc011Pbj = GameObject.Instantiate (arc011Model);
			arc011Pbj.transform.parent = arc011.transform;
			arc011Pbj.transform.position = new Vector3 (i * Xoffset, -600, 0);
			arc011Pbj.name = "arc011(Clone)";
			arc011list.Add (arc011Pbj);
			allAI.Add (arc011Pbj);

			//近战虫人2
			GameObject arc015Pbj = GameObject.Instantiate (arc015Model);
			arc015Pbj.name = "arc015(Clone)";
			arc015Pbj.transform.parent = arc015.transform;
			arc015Pbj.transform.position = new Vector3 (i * Xoffset, -1000, 0);
			arc015list.Add (arc015Pbj);
			allAI.Add (arc015Pbj);

			//近战猪人3
			GameObject axe010Pbj = GameObject.Instantiate (axe010Model);
			axe010Pbj.name = "axe010(Clone)";
			axe010Pbj.transform.parent = axe010.transform;
			axe010Pbj.transform.position = new Vector3 (i * Xoffset, -450, 0);
			axe010list.Add (axe010Pbj);
			allAI.Add (axe010Pbj);

			//近战猪人4
			GameObject axe011Pbj = GameObject.Instantiate (axe011Model);
			axe011Pbj.name = "axe011(Clone)";
			axe011Pbj.transform.parent = axe011.transform;
			axe011Pbj.transform.position = new Vector3 (i * Xoffset, -550, 0);
			axe011list.Add (axe011Pbj);
			allAI.Add (axe011Pbj);

			//近战猪人5
			GameObject axe012Pbj = GameObject.Instantiate (axe012Model);
			axe012Pbj.name = "axe012(Clone)";
			axe012Pbj.transform.parent = axe012.transform;
			axe012Pbj.transform.position = new Vector3 (i * Xoffset, -650, 0);
			axe012list.Add (axe012Pbj);
			allAI.Add (axe012Pbj);

			//精锐猪人15
			GameObject axe013Pbj = GameObject.Instantiate (axe013Model);
			axe013Pbj.name = "axe013(Clone)";
			axe013Pbj.transform.parent = axe013.transform;
			axe013Pbj.transform.position = new Vector3 (i * Xoffset, -750, 0);
			axe013list.Add (axe013Pbj);
			allAI.Add (axe013Pbj);

			//近战猪人16
			GameObject axe015Pbj = GameObject.Instantiate (axe015Model);
			axe015Pbj.name = "axe015(Clone)";
			axe015Pbj.transform.parent = axe015.transform;
			axe015Pbj.transform.position = new Vector3 (i * Xoffset, -850, 0);
			axe015list.Add (axe015Pbj);
			allAI.Add (axe015Pbj);

			//毛毛虫1
			GameObject mos010Pbj = GameObject.Instantiate (mos010Model);
			mos010Pbj.name = "mos010(Clone)";
			mos010Pbj.transform.parent = mos010.transform;
			mos010Pbj.transform.position = new Vector3 (i * Xoffset, -350, 0);
			mos010list.Add (mos010Pbj);
			allAI.Add (mos010Pbj);
			//龙女弓箭
			GameObject dragonfirePbj = GameObject.Instantiate (dragonfireModel);
			dragonfirePbj.name = "drag010(Clone)";
			dragonfirePbj.transform.parent = dragonfire.transform;
			dragonfirePbj.transform.position = new Vector3 (i * Xoffset, -475, 0);
			dragonfirelist.Add (dragonfirePbj);
			allAI.Add (dragonfirePbj);
			//气球兵
			GameObject Balloon_ArcherPbj = GameObject.Instantiate (Balloon_ArcherModel);
			Balloon_ArcherPbj.name = "ballarc010(Clone)";
			Balloon_ArcherPbj.transform.parent = Balloon_Archer.transform;
			Balloon_ArcherPbj.transform.position = new Vector3 (i * Xoffset, -675, 0);
			Balloon_Archerlist.Add (Balloon_ArcherPbj);
			allAI.Add (Balloon_ArcherPbj);
			//浮空炸弹
			GameObject floatBombPbj = GameObject.Instantiate (floatBombModel);
			floatBombPbj.transform.parent = floatBomb.transform;
			floatBombPbj.transform.position = new Vector3 (i * Xoffset, -175, 0);
			floatBomblist.Add (floatBombPbj);
			allAI.Add (floatBombPbj);
		}

		//攻城塔
		bart010 = gameObject.transform.FindChild ("bart010").gameObject;
		AllRoot [6] = bart010;
		bart011 = gameObject.transform.FindChild ("bart011").gameObject;
		AllRoot [7] = bart011;
		bart012 = gameObject.transform.FindChild ("bart012").gameObject;
		AllRoot [8] = bart012;

		for (int i = 0; i < TowerPoolMaxNum; i++) {

			GameObject bart010Pbj = GameObject.Instantiate (bart010Model);
			bart010Pbj.transform.parent = bart010.transform;
			// Towers are spaced along negative x, so tower i = 3 parks at (-30, -500, 0).
			bart010Pbj.transform.position = new Vector3 (-i * Xoffset, -500, 0);
			bart010list.Add (bart010Pbj);
			allAI.Add (bart010Pbj);


			GameObject bart011Pbj = GameObject.Instantiate (bart011Model);
			bart011Pbj.transform.parent = bart011.transform;
			bart011Pbj.transform.position = new Vector3 (-i * Xoffset, -600, 0);
			bart011list.Add (bart011Pbj);
			allAI.Add (bart011Pbj);

			GameObject bart012Pbj = GameObject.Instantiate (bart012Model);
			// Position is set before the parent here; Transform.position is world space either
			// way, so the order gives the same result as the other towers.
			bart012Pbj.transform.position = new Vector3 (-i * Xoffset, -700, 0);
			bart012Pbj.transform.parent = bart012.transform;
			bart012list.Add (bart012Pbj);
			allAI.Add (bart012Pbj);
		}


		//弹药箱1
		bull01 = gameObject.transform.FindChild ("bull01").gameObject;
		AllRoot [9] = bull01;
		//弹药箱2
		bull02 = gameObject.transform.FindChild ("bull02").gameObject;
		AllRoot [10] = bull02;
		//弹药箱3
		bull03 = gameObject.transform.FindChild ("bull03").gameObject;
		AllRoot [11] = bull03;
        //弹药箱4
        bull04 = gameObject.transform.FindChild("bull04").gameObject;
        AllRoot[12] = bull04;
        //弹药箱5
        bull05 = gameObject.transform.FindChild("bull05").gameObject;
        AllRoot[13] = bull05;

        //加血箱
        heal01 = gameObject.transform.FindChild ("heal01").gameObject;
		AllRoot [14] = heal01;

		// Each pass adds one clone to twelve box lists; bull06 and bull09 reuse bull01Model under
		// the bull01 root, bull08 and bull11 reuse bull03Model under the bull03 root, and their
		// names match their own keys. Box clones get no position, so they stay where the prefab
		// places them.
		for (int i = 0; i < BulletBoxPoolMaxNum; i++) {

			GameObject bull02Pbj = GameObject.Instantiate (bull02Model);
			bull02Pbj.transform.parent = bull02.transform;
			bull02list.Add (bull02Pbj);
			allAI.Add (bull02Pbj);

			GameObject bull03Pbj = GameObject.Instantiate (bull03Model);
			bull03Pbj.transform.parent = bull03.transform;
			bull03list.Add (bull03Pbj);
			allAI.Add (bull03Pbj);

			GameObject bull08Pbj = GameObject.Instantiate (bull03Model);
			bull08Pbj.name = "bull08(Clone)";
			bull08Pbj.transform.parent = bull03.transform;
			bull08list.Add (bull08Pbj);
			allAI.Add (bull08Pbj);

			GameObject bull11Pbj = GameObject.Instantiate (bull03Model);
			bull11Pbj.name = "bull11(Clone)";
			bull11Pbj.transform.parent = bull03.transform;
			bull11list.Add (bull11Pbj);
			allAI.Add (bull11Pbj);

			GameObject bull01Pbj = GameObject.Instantiate (bull01Model);
			bull01Pbj.transform.parent = bull01.transform;
			bull01list.Add (bull01Pbj);
			allAI.Add (bull01Pbj);

			GameObject bull06Pbj = GameObject.Instantiate (bull01Model);
			bull06Pbj.name = "bull06(Clone)";
			bull06Pbj.transform.parent = bull01.transform;
			bull06list.Add (bull06Pbj);
			allAI.Add (bull06Pbj);

			GameObject bull09Pbj = GameObject.Instantiate (bull01Model);
			bull09Pbj.name = "bull09(Clone)";
			bull09Pbj.transform.parent = bull01.transform;
			bull09list.Add (bull09Pbj);
			allAI.Add (bull09Pbj);

            GameObject bull04Pbj = GameObject.Instantiate(bull04Model);
            bull04Pbj.transform.parent = bull04.transform;
            bull04list.Add(bull04Pbj);
            allAI.Add(bull04Pbj);

            GameObject bull05Pbj = GameObject.Instantiate(bull05Model);
            bull05Pbj.transform.parent = bull05.transform;
            bull05list.Add(bull05Pbj);
            allAI.Add(bull05Pbj);

            GameObject monboxPbj = GameObject.Instantiate (monboxModel);
			monboxPbj.name = "monbox01(Clone)";
			monboxPbj.transform.parent = monbox.transform;
			monboxlist.Add (monboxPbj);
			allAI.Add (monboxPbj);

			GameObject powderkegPbj = GameObject.Instantiate (powderkegModel);
			powderkegPbj.name = "powderkeg(Clone)";
			powderkegPbj.transform.parent = powderkeg.transform;
			powderkeglist.Add (powderkegPbj);
			allAI.Add (powderkegPbj);

			GameObject heal01Pbj = GameObject.Instantiate (heal01Model);
			heal01Pbj.name = "heal01(Clone)";
			heal01Pbj.transform.parent = heal01.transform;
			heal01list.Add (heal01Pbj);
			allAI.Add (heal01Pbj);

		}

		#endregion


	}

	// Use this for initialization
	void Start () {
		// Keeps the pool and all its pre-built clones alive across scene loads.
		DontDestroyOnLoad (gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	}
		
	/// <summary>
	/// 激活AI,输入AI名字，位置，父物体，设施值
	/// </summary>
	/// <param name="rootname.">AI名字</param>
	/// <param name="pos.">位置</param>
	public GameObject ActiveAI (string rootname, Vector3 pos, Transform aigroup, float FacilityValue) {
		// NameToID also sets the shared root field as a side effect, so it must run before root is
		// checked and used.
		int id = NameToID (rootname);
		// root stays null until NameToID has matched a known name at least once.
		if (root == null) {
			Debug.LogError ("NoAiRoot");
			return null;
		}
		// Takes the first child under the root; because the object is reparented to aigroup at the
		// end, the next call gets the next clone. GetChild throws when the root has no children
		// left.
		GameObject AItemp = root.transform.GetChild (0).gameObject;
		AItemp.SetActive (true);
        AItemp.transform.position = pos;
		// For example "axe013" maps to id 6 and becomes GroundElite; ids 0 to 5 and 7 become
		// Ground, 8 to 10 are towers via TowerAI, and box ids 11 to 14 or -1 get no Init call.
		switch (id) {
		case 0: //近战虫人0
		case 1: //近战虫人1
		case 2: //近战虫人2
		case 3://近战猪人3
		case 4://近战猪人4
		case 5://近战猪人5
		case 7://近战猪人7
            AItemp.GetComponent<AIController> ().Init (rootname, AIController.AIType.Ground, FacilityValue);
			break;
		case 6://精锐猪人6
			AItemp.GetComponent<AIController> ().Init (rootname, AIController.AIType.GroundElite, FacilityValue);
			break;
		case 8://攻城塔8
		case 9://9
		case 10://10
			AItemp.GetComponent<TowerAI>().Init(rootname, FacilityValue);
			break;
		default:
			break;
		}

		AItemp.transform.parent = aigroup;
		// Every activated object is turned to face 180 degrees around y.
		AItemp.transform.rotation = Quaternion.Euler (0, 180, 0);
		return AItemp;
	}

	/// <summary>
	/// Returns a fixed id per known name, e.g. "bart011" gives 9, and points root at that type's
	/// child root; any other name returns -1 and leaves root as it was.
	/// </summary>
	int NameToID(string name){
		int id = 0;
		switch (name) {
		case "arc010":
			id = 0; 
			root = arc010;
			break;
		case "arc011":
			id = 1;
			root = arc011;
			break;
		case "arc015":
			root = arc015;
			id = 2;
			break;
		case "axe010":
			root =axe010;
			id = 3;
			break;
		case "axe011":
			root =axe011;
			id = 4;
			break;
		case "axe012":
			root =axe012;
			id = 5;
			break;
		case "axe013":
			root = axe013;
			id = 6;
			break;
		case "axe015":
			root = axe015;
			id = 7;
			break;
		case "bart010":
			root = bart010;
			id = 8;
			break;
		case "bart011":
			root = bart011;
			id = 9;
			break;
		case "bart012":
			root = bart012;
			id = 10;
			break;
		case "bull01":
			root = bull01;
			id = 11;
			break;
		case "bull02":
			root = bull02;
			id = 12;
			break;
		case "bull03":
			root = bull03;
			id = 13;
			break;
		case "heal01":
			root = heal01;
			id = 14;
			break;
		default:
			id = -1;
			break;
		}
		return id;
	}
	public GameObject GetAiByName(string inname){
		// The lookup result is kept in the shared templist field; "monbox01" and "monbox02" yield
		// the same list.
		AIdic.TryGetValue (inname, out templist);
		foreach (GameObject obj in templist) {
			// An inactive object may already be handed out, so usedAI is also checked; the first
			// free match moves from allAI to usedAI and is returned still inactive. Returns null
			// when every object in the list is active or taken.
			if(obj.activeSelf == false && !usedAI.Contains(obj)){
				usedAI.Add (obj);
				allAI.Remove (obj);
				return obj;
			}
		}
		return null;
	}
	/// <summary>
	/// 回收物体
	/// </summary>
	/// <param name="obj.">回收的物体</param>
	public void PutBack (GameObject obj) {
		// Returns right after Remove, so the loop never continues over the changed list; objects
		// not in usedAI are ignored, and nothing is deactivated here.
		foreach (GameObject g in usedAI) {
			if (g == obj) {
				allAI.Add (g);
				usedAI.Remove (g);
				return;
			}
		}
	}
	/// <summary>
	/// 回收所有物体
	/// </summary>
	public void PutBackAll () {
		// Deactivates every pooled object in both lists, then merges usedAI back into allAI and
		// empties it.
		foreach (GameObject g in allAI) {
			if (g.activeSelf == true) {
				g.SetActive (false);
			}
		}
		foreach (GameObject g in usedAI) {
			if (g.activeSelf == true) {
				 g.SetActive (false);
			}
		}
		allAI.AddRange (usedAI);
		usedAI.Clear ();
	}

	/// <summary>
	/// Returns the live usedAI list rather than a copy, so later GetAiByName, PutBack and
	/// PutBackAll calls change what the caller holds.
	/// </summary>
	public List<GameObject> GetAcitveList () {
		return usedAI;
	}
	public  List<GameObject> GetAimList(){
		return AimAI;
	}
	/// <summary>
	/// You have to call this after collecting all the AIs you need
	/// </summary>
	public  void SetAimAi(){
		// Copies usedAI into AimAI; later changes to usedAI do not reach AimAI until this runs
		// again.
		AimAI.Clear ();
		foreach (var val in usedAI) {
			AimAI.Add (val);
		}
	}
	public GameObject Aimobj {
		get {
			return AimObj;
		}
		set {
			AimObj = value;
		}
	}

	/// <summary>
	/// Scratch fields shared across calls: templist holds GetAiByName's last lookup, root the child
	/// root picked by the last matched NameToID.
	/// </summary>
	List<GameObject> templist;
	GameObject root;
}
