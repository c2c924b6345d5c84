/*
 * When a Bullet-layer collider enters the trigger while the shine plays, marks achievement index
 * as got, saves it and the added gold to PlayerPrefs, and refreshes the display.
 */
using UnityEngine;

public class AchieveMentBalloon : MonoBehaviour
{
	[SerializeField]
	ParticleSystem EffectGold;
	public ParticleSystem EffectShine;
	public int index;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer ("Bullet"))
		{
			// Stopping the shine makes this check fail afterwards, so later hits pay nothing.
			if (EffectShine.isPlaying == true)
			{
				EffectShine.Stop ();
				EffectGold.gameObject.SetActive (true);
				AchievementController.GetInstacne().AchievementInfoLocalList[index].isGet = 1;

				PlayerPrefs.SetInt(AchievementController.GetInstacne().AchievementInfoLocalList[index].Name + "isGet",1);

				int temp = PlayerPrefs.GetInt("Gold");
				temp = temp + AchievementController.GetInstacne().AchievementInfoList[index].Money;
				PlayerPrefs.SetInt("Gold", temp);

				//更新显示
				LogInController.GetInstacne().TextChange();
			}
		}
	}

	public void OnCollisionEnter (Collision collision)
	{

	}
}
