/*
 * Sits on one hit collider, picks its zone from the object's name at Start, and passes each hit to
 * whatever handler is assigned to TakeDmg, first counting a head shot when the zone is HEAD.
 */
using UnityEngine;
using System;

public class AIDamage : MonoBehaviour {
	public Func<int, int,Vector3,ShootType,bool> TakeDmg;
	ShootType myType;
			
		// Use this for initialization
		void Start () {
			
			if (this.name == "HandShot")
				myType = ShootType.HEAD;
			if (this.name == "BodyShot")
				myType = ShootType.BODY;
			if (this.name == "BalloonShot")
				myType = ShootType.Balloon;
				
		}

		// Update is called once per frame
		void Update () {
		
		}

		public bool TakeDamage(int damage,int bulletIndex,Vector3 forward)
		{
			//保證子彈Index是存在
			if(bulletIndex == 4)
				bulletIndex = 0;
		
			if (myType == ShootType.HEAD)
				AchievementController.GetInstacne().AddHeadShoot();
		
		return TakeDmg(damage,bulletIndex,forward,myType);
	}


}
