using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[System.Serializable]
public class SniperMan5 : MonoBehaviour {
	
	public FireMode Mode = FireMode.auto;				// creates a field for the fire mode
	public AudioClip soundFire;							// an audio clip for the fire sound
	public AudioClip soundEmpty;						// an audio clip for the empty fire sound
	public GameObject weaponAnim;						// a refference to the weapons animation
	// the tags are the different textures for the bullet hole
	public GameObject Concrete;
	public GameObject Wood;
	public GameObject Metal;
	public GameObject Dirt;
	public GameObject Blood;
	public GameObject untagged;
	public LayerMask layerMask;							// changes what the bullets can and cant hit

	public int bulletsPerMag = 50;							// the ammount of bullets per magazine
	int bulletsLeft;									// how many bullets are left in player inventory

	// the weapon fire rates - how many bullets are shot per second
	public float fireRate = 0.1f;						
	
	public float range = 1000;							// bullet range, how far away the bullet can hit
	public float force = 500;							// how much force to apply to an object upon being shot
	
	float baseInaccuracy;								// the default inaccuracy of the recoil - effected by movement
	public float inaccuracyIncreaseOverTime = 0.01f;	// how quickly the percision changes (the recoil increaces)
	public float inaccuracyDecreaseOverTime = 0.5f;		// how quickly the percision resets
	float maximumInaccuracy;							// the current recoil
	float triggerTime = 0.05f;							// the timer for recoil
	
	public float baseInaccuracyAIM = 0.005f;			// the default base inaccuracy
	public float baseInaccuracyHIP = 1.5f;				// the current base inaccuracy - effected by movement
	public float maxInaccuracyHIP = 5f;					// the maximum inaccuracy allowed for this weapon
	public float maxInaccuracyAIM = 1f;					// the maximum inaccuracy allowed for this weapon
	
	public Vector3 hipPosition;							// the position the weapon when not aiming (for lerp)
	public Vector3 aimPosition;							// the position the weapon when aiming (for lerp)

	bool aiming = false;								// checking if the weapon is aiming
	Vector3 curVect;									// vector of aim/hip position
	public float aimSpeed = 0.25f;						// the speed that the aiming will occur
	
	bool inScope = false;								// has the weapon been scoped in

	int m_LastFrameShot = -1;							// check that one bullet is fired per frame
	float nextFireTime;									

	bool reloading = false;								// is the gun currently relodaing
	bool draw = false;									// is the weapon currently being drawn from holsters
	
	GameObject weaponCamera;							// a refference to the weapon camera
	GameObject mainCamera;								// a refference to the FPS main camera
	GameObject player;									// a refference to the local player
	[HideInInspector] // if not hidden this would be serched as a tag and cause issues
	public bool selected = false;						// is this weapon selected

	bool isFiring = false;
	bool playing = false;

	float adjustMaxCroshairSize = 6f;							// amount to increase or decrease maximum crosshair size
	
	public GUITexture fire;
	public GameObject sniperScript;
	public GameObject spark;
	public GameObject[] enemy;
	public string[] Etag = {"Enemy1", "Enemy2", "Enemy3", "Enemy4", "Enemy5", "Enemy6", "Enemy7"};
	float frndDistance;
	public float frndrange = 100;
	
	public GameObject Win;
	/// <summary>
	/// Holds a boxed int set in Start and fireOneBullet; the victory block unboxes it with an int cast.
	/// </summary>
	public static object bulletUsed;
	public  float timer= 0;
	public  bool timeCounter = true;
	public static  int killing5;

	public float bullet_distance=5;
	private float hitPoint;
	private object madic_kit;
	public static bool zeroBullet;
	public bool instruction = false;
	// Use this for initialization
	public virtual void Start () {
		// Static fields survive scene loads and are reset here; timer and timeCounter are instance
		// fields and start from their serialized values.
		zeroBullet = false;
		killing5 = 0;
		bulletUsed = 0;
		GameObject.Find("FPS Player Mobile").SendMessage("stand_Rot", SendMessageOptions.DontRequireReceiver);
		instruction = true;
		// A missing "ON" key reads as 0, so music plays by default.
		if(PlayerPrefs.GetInt("ON")==0){
			this.audio.Play();
		}else if(PlayerPrefs.GetInt("ON")==1){	
			this.audio.Stop();
		}
		weaponCamera = GameObject.FindWithTag("WeaponCamera");
		mainCamera = GameObject.FindWithTag("MainCamera");
		player = GameObject.FindWithTag("Player");
		bulletsLeft = bulletsPerMag;
		PlayerPrefs.SetInt("bulletUsed", 0);
		PlayerPrefs.SetInt("killed", 0);
		aiming = false;
		
	}
	
	// Update is called once per frame
	public virtual void Update () {
		// The count is kept at zero here and the empty flag is set.
		if (bulletsLeft <= 0){
			bulletsLeft = 0;
			zeroBullet = true;
		}
		if(timeCounter){
			// The timer counts up here, so the saved duration is elapsed time.
			timer += Time.deltaTime;	
		}
		if(Application.platform == RuntimePlatform.Android && Input.GetKey (KeyCode.Escape)){
			Application.LoadLevel("MainMenu");
		}
		madic_kit = PlayerPrefs.GetInt("kitUsed");
		if(Enemy_On_Car.hit_on_car){
			PlayerPrefs.SetInt("bulletUsed",((int)(bulletUsed)));
			PlayerPrefs.SetInt("kitUsed",((int)(madic_kit)));
			stopTimer();
			EnemyFire.is_game_over = true;
			Debug.Log("EnemyFire"+ EnemyFire.is_game_over);
			StartCoroutine(	Winer());
			PlayerPrefs.SetInt("counterStrike", 5);
			// Only raises the unlock level, so a later level already reached stays unlocked.
			if(PlayerPrefs.GetInt("unlocked") < 5){
				PlayerPrefs.SetInt("unlocked", 5);
			}
		}	
		if(Input.GetButtonDown("Fire")) {
			fireSniper();
		}
		if(Input.touchCount > 0)
		{
			foreach (Touch touch in Input.touches)
			{
				if (touch.phase == TouchPhase.Began)
				{
					if(fire.HitTest(touch.position))
					{
						fireSniper();
		
					}
				}
			}
		}
		// On the first frame of a press this second call fires nothing, as nextFireTime is already
		// past Time.time.
		if(Input.GetButton("Fire") && Mode == FireMode.auto)						// if the fire button is held down and the mode is not single shot
		{
			fireSniper();		// fire the sniper scope
			if (bulletsLeft > 0){
				isFiring = true;
			}
		}

		if(aiming) {																			// if aiming
			aiming = false;																
			inScope = false;																
			curVect = hipPosition - transform.localPosition;                      				// calculate the vector movement to the aim position
			foreach(Renderer child in GetComponentsInChildren(typeof(Renderer))) {				// for each Renderer in the weapon
				if(child.name != "muzzle_flash") child.renderer.enabled = true ;				// enable the renderer unless the muzzle flash
			}																					
		}																						
																								// vector lerp to the position off aim
		if ((Mathf.Abs(Vector3.Distance(transform.localPosition, hipPosition) ) >= (curVect.magnitude / aimSpeed) * Time.deltaTime)){
			transform.localPosition = hipPosition;
		}
		else
		{
			transform.localPosition = transform.localPosition + curVect / aimSpeed * Time.deltaTime;// changes size to match target
		}
		
		if (isFiring){																// if the weapon is firing apply recoil
			triggerTime += (inaccuracyIncreaseOverTime);							// the timer increases for recoil
		}
		if (triggerTime >= maximumInaccuracy){										// if not at the midimum recoil
			triggerTime = maximumInaccuracy;										// set to maximum recoil
		}
		if (triggerTime <= baseInaccuracy){											// if not at the minimum recoil
			triggerTime = baseInaccuracy;											// set to minimum recoil
		}
		if (nextFireTime <= Time.time){												// if the weapon has served out its fire rate
			isFiring = false;														// the weapon is not firing
		}
	}
	
	public virtual IEnumerator Winer(){
		yield return new WaitForSeconds(1);
		this.Win.active = true;
	}

	public virtual void fireSniper()
	{
		if (!(reloading) && !(bulletsLeft <= 0))
		{
			// A stale schedule is pulled back one frame so a fresh press fires at once; when
			// deltaTime exceeds fireRate the loop below sends several bullets while bullets
			// last, e.g. 0.25 against 0.1 fires three.
			if ((Time.time - fireRate) > nextFireTime){
				nextFireTime = (Time.time - Time.deltaTime);
			}
			while (nextFireTime < Time.time && bulletsLeft > 0){										// while the timer is less than the next fire time
				StartCoroutine(this.fireOneBullet());									// fires one bullet at a time
				nextFireTime += fireRate;											// increments the fire time for the next bullet
				if(PlayerPrefs.GetInt("ON")==0){
					this.audio.PlayOneShot(soundFire);								// Play the gun shot sound
				}
			}
		}
		else if(bulletsLeft == 0)												// if 0 bullets are left play the empty sound
		{
			StartCoroutine(OutOfAmmo());
		}
	}

	/// <summary>
	/// Everything before the first yield runs inside StartCoroutine, so the count and animation
	/// change in the calling frame; the ray is cast after the 0.01 s wait, along wherever the
	/// camera points then.
	/// </summary>
	public virtual IEnumerator fireOneBullet(){									// coroutine to fire one bullet. Coroutines are used as animations require a unity timer to play, so it is not
		// possible to require a number of frames to delay between shots, only means to wait an ammount of time based 
		// on the games inbuilt timer. Coroutines can be told to delay a number of seconds(using an inbuilt timer) and then continue running
		bulletsLeft--;                                                      // decrement the bullets left
		// Shots since the last refill; 50 per magazine with 47 left gives 3.
		bulletUsed = bulletsPerMag - bulletsLeft;	
		//play the fire animation for the gun
		weaponAnim.animation.Play("SniperFireAnim");

		   	spark.active = true;
	   			yield return new WaitForSeconds(0.01f);             // wait for 0.01f
				if(spark.active){
					spark.active = false;
		    	}
		
	    Vector3 relativePos = mainCamera.transform.TransformDirection(new Vector3((UnityEngine.Random.Range(-0.05f, 0.05f) * (triggerTime / 3)), (UnityEngine.Random.Range(-0.05f, 0.05f) * (triggerTime / 3)), 1));
		
		RaycastHit hit = new RaycastHit();													// create the raycast - this is used as the bullets
		Vector3 shootpoint=transform.parent.position;
		if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit, range)){// Fire a ray in the direction the camera is facing. This is used rather then the gun sight as Raycast must(?) start inside the camera
			Vector3 spawnpoint = hit.point;
			Quaternion rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
			 // enemy[i] must be the object named "Enemy" + (i + 1), because distance is measured
			 // on the array entry while the alert is sent by name.
			 for(int count=0; count< enemy.Length; count++){
         		hitPoint= Vector3.Distance(hit.point, enemy[count].transform.position);
				Debug.Log("hitPoint"+hitPoint);
				if(hitPoint < bullet_distance){
					GameObject.Find("Enemy"+(count+1)).SendMessage("callRotate", SendMessageOptions.DontRequireReceiver);
					if(instruction==true && PlayerPrefs.GetInt("ON")==0){
						instruction = false;
					}
				}
			}
			if(hit.transform.tag == "Untagged"){																			// if the object hit is untagged
																// load the appropriate bullet hole decal
				var hole = (GameObject) Instantiate(untagged, spawnpoint, rotation);					// instantiate the bullet hole
				hole.transform.parent = hit.transform;											// parent it to the object hit so it can travel with it
			}
			// Walls get the Concrete decal, parented so it moves with the wall.
			if(hit.transform.tag == "Wall"){																				// if the object hit has the tag wall
        													// load the appropriate bullet hole decal
				 var hole = (GameObject) Instantiate(Concrete, spawnpoint, rotation);					// instantiate the bullet hole
				 hole.transform.parent = hit.transform;				// parent it to the object hit so it can
																		// travel with it
			}
	        GameObject hitedObject= null;
			for(int count=0; count< enemy.Length; count++){
				// Etag[i] pairs with enemy[i], so Etag needs at least as many entries as enemy or
				// the index throws.
				if(hit.transform.tag == Etag[count]) {                          										// if the object hit has the enemy tag
					hitedObject= enemy[count];
					Debug.Log("hitedObject"+hitedObject);
					GameObject.Find("Enemy"+(count+1)).SendMessage("hitCount", SendMessageOptions.DontRequireReceiver);
	   			 	Instantiate(Blood, spawnpoint, rotation); // instantiate the blood effect
				}
			}
			if(hitedObject != null){
			for(int count=0; count< enemy.Length; count++){
		         		frndDistance= Vector3.Distance(hitedObject.transform.position, enemy[count].transform.position);
						Debug.Log("frndDistance"+frndDistance);
						// The hit enemy is at distance 0 from itself, so it gets callRotate as
						// well as hitCount.
						if(frndDistance < frndrange){
							GameObject.Find("Enemy"+(count+1)).SendMessage("callRotate", SendMessageOptions.DontRequireReceiver);
							Debug.Log("found");
						}
			        }
			}
		}
		
		yield return 0;		
	}
	
	public virtual IEnumerator OutOfAmmo(){													// coroutine to play the out of ammo sound
		// The playing flag limits the empty sound to one per 0.4 s.
		if(reloading || playing) yield break;											// if the gun is reloading or playing exit the function
		playing = true;																	// the gun is not reloading or playing yet, start playing
		
		yield return new WaitForSeconds(0.2f);											// wait for 0.2f seconds
		this.audio.PlayOneShot(soundEmpty);												// play the out of ammo sound clip		
		
		
		yield return new WaitForSeconds(0.2f);											// wait for 0.2f seconds
		
		playing = false;																// the weapon is finished playing
	}
	
	public virtual void Reload()																// the reload function
	{	
		if (reloading){																// if already reloading
			return;																	// exit the function
		}
		reloading = true;															// the weapon is currently reloading
		bulletsLeft = bulletsPerMag;                            							// there are bulletsPerMag more bullets to use
		reloading = false;
	}
	
	public virtual void stopTimer(){
		timeCounter= false;
		// Truncated to whole seconds: 83.7 saves 83.
		PlayerPrefs.SetInt("duration", ((int)(timer)));
	}
}
