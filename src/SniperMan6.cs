/*
 * Handles one sniper weapon together with a level's countdown and win check, all from one Unity
 * component. Start resets the static flags and stored PlayerPrefs counters and fills the magazine.
 * Update then runs every frame: it checks the win condition, ticks the countdown, reads mouse and
 * touch fire input and eases the weapon back to its hip position. Fire input goes through
 * fireSniper, which limits the rate of fire and starts one fireOneBullet coroutine per shot; that
 * coroutine raycasts from the main camera and reacts to the hit object's tag. Static fields such
 * as killing6, time_End and zeroBullet are reachable from other classes through the class name.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SniperMan6 : MonoBehaviour {
	
	public FireMode Mode = FireMode.auto;
	
	public AudioClip soundFire, soundEmpty;
	public GameObject weaponAnim;
	public GameObject Concrete, Wood, Metal, Dirt, Blood;
	public GameObject untagged;
	
	public LayerMask layerMask;
	public int damage = 50;
	public int bulletsPerMag = 50;
	/// <summary>
	/// Rounds still in the magazine. fireOneBullet lowers it by one per shot, Update clamps it at 0
	/// and Reload refills it to bulletsPerMag.
	/// </summary>
	private int bulletsLeft;
	public float fireRate = 0.1f;
	public float range = 1000;
	public float force = 500;
	
	private float baseInaccuracy;
	public float inaccuracyIncreaseOverTime = 0.01f;
	public float inaccuracyDecreaseOverTime = 0.5f;
	private float maximumInaccuracy;
	/// <summary>
	/// Current spread factor. It grows by inaccuracyIncreaseOverTime each frame while isFiring is
	/// set, is clamped in Update, and scales the random offset in fireOneBullet.
	/// </summary>
	private float triggerTime = 0.05f;
	
	public float baseInaccuracyAIM = 0.005f, baseInaccuracyHIP = 1.5f;
	public float maxInaccuracyHIP = 5, maxInaccuracyAIM = 1;
	

	public Vector3 hipPosition;
	public Vector3 aimPosition;
	private bool aiming;
	private Vector3 curVect;
	public float aimSpeed = 0.25f;
	
	private bool inScope;
	
	private int m_LastFrameShot = -1;
	
	/// <summary>
	/// Time.time at or after which the next shot may fire; fireSniper advances it by fireRate for
	/// each shot.
	/// </summary>
	private float nextFireTime;
	private bool reloading;
	
	private bool draw;
	
	private GameObject weaponCamera;
	private GameObject mainCamera;
	private GameObject player;
	[HideInInspector]
	public bool selected;
	
	private bool isFiring;
	private bool playing;
	
	private float adjustMaxCroshairSize = 6;
	
	public GUITexture fire;
	
	public GameObject sniperScript;
	public GameObject spark;
	public GameObject[] enemy;
	public string[] Etag = new string[7]{"Enemy1","Enemy2","Enemy3","Enemy4","Enemy5","Enemy6","Enemy7"};
	private float frndDistance;
	public float frndrange = 100;
	public GameObject Win;
	
	/// <summary>
	/// Shots fired from this magazine, held boxed in an object and unboxed with an int cast when it
	/// is written to PlayerPrefs on a win.
	/// </summary>
	static public object bulletUsed;
	object madic_kit;
	
	/// <summary>
	/// Win counter; Update treats 3 or more as a won level. Start sets it back to 0 because a
	/// static field keeps its value between scene loads.
	/// </summary>
	static public int killing6 = 0;
	
	//time mode wala----------
	public float timer;
	public bool timeCounter;
	static public bool time_End = false;
	public GUIText countDownTime;
	//----------------------
	
	public float bullet_distance = 5;
	float hitPoint;
	
	public bool instruction = false;
	/// <summary>
	/// Raised by Update once the magazine is empty, and reset only in Start.
	/// </summary>
	static public bool zeroBullet = false;
	
	/// <summary>
	/// A PlayerPrefs "ON" value of 0 starts this object's audio source and 1 stops it; any other
	/// value leaves the audio as it is.
	/// </summary>
	public virtual void  Start (){
		time_End = false;
		timeCounter = true;
		zeroBullet = false;
		killing6 = 0;
		GameObject.Find("FPS Player Mobile").SendMessage("stand_Rot",SendMessageOptions.DontRequireReceiver);
		instruction = true;
		
		if(PlayerPrefs.GetInt("ON") == 0)
				audio.Play();
		else if(PlayerPrefs.GetInt("ON") == 1)
				audio.Stop();
		
		PlayerPrefs.SetInt ("bulletUsed", 0);
		PlayerPrefs.SetInt ("killed", 0);
		
		weaponCamera = GameObject.FindWithTag("WeaponCamera");
		mainCamera = GameObject.FindWithTag("MainCamera");
		player = GameObject.FindWithTag("Player");
		
		bulletsLeft = bulletsPerMag;
		aiming = false;
	}
	
	public virtual void  Update (){
		
		// Clamps a negative count to 0 and raises zeroBullet; this repeats on every frame while
		// the magazine is empty.
		if (bulletsLeft <= 0) {
					bulletsLeft = 0;
					zeroBullet = true;
				}
		
		if(Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
			Application.LoadLevel("MainMenu");
		
		madic_kit = PlayerPrefs.GetInt("kitUsed");
			
			// This block runs on every frame while killing6 stays at 3 or more, so the PlayerPrefs
			// writes repeat and a new Winer coroutine starts each frame. The unlock value only
			// rises: a stored "unlocked" of 7 is left unchanged.
			if(killing6>=3){	// Win game
				PlayerPrefs.SetInt("bulletUsed", (int)bulletUsed);
				PlayerPrefs.SetInt("kitUsed", (int)madic_kit);
				stopTimer();
				EnemyFire.is_game_over = true;
				Debug.Log("EnemyFire"+EnemyFire.is_game_over);
				StartCoroutine(Winer());
				PlayerPrefs.SetInt("counterStrike", 6);
				///unlock weapon
				if(PlayerPrefs.GetInt("unlocked") < 6)
					PlayerPrefs.SetInt("unlocked", 6);
			}
		
		if(timeCounter)	// time On condition
		{	//---------time mode--------------
			// Counts down in seconds. The label shows the rounded value, so 12.6 seconds left
			// displays as 13.
			timer -= Time.deltaTime;
			countDownTime.text = string.Empty + Mathf.RoundToInt(timer);
		}
		
		
		// Checked even while the countdown is stopped, so a timer already at or below 0 sets
		// time_End on the first Update.
		if(timer <= 0)
			{
				time_End = true;
				timeCounter = false;
			}
		
		// fire button touch !!

		if(Input.GetButtonDown("Fire"))
			fireSniper();
		
		
		// Each touch that begins inside the fire GUITexture calls fireSniper once; keeping that
		// touch held fires nothing more.
		if (Input.touchCount > 0) {
		for(int i=0; i<Input.touches.Length; i++){
			Touch touch = Input.touches[i];
				
				if(touch.phase == TouchPhase.Began && fire.HitTest(touch.position)){
					fireSniper();
				}
			
       			}		
			}
		
		// In auto mode a held Fire button calls fireSniper every frame, and the nextFireTime check
		// inside it sets the real rate of fire.
		if (Input.GetButton("Fire") && Mode == FireMode.auto) {	// auto fire vai
			fireSniper();
			if(bulletsLeft > 0) // Not to set this switch on if magazine clip empty
				isFiring = true;
		}
		
		
		if(aiming)
		{
		}else
		{
			// Leaving the scope turns the child renderers back on, except the muzzle flash, and
			// stores in curVect the offset back to hipPosition for the movement below.
			if(inScope)
			{
				aiming = false;
				inScope = false;
				
				curVect = hipPosition - transform.localPosition;
				
				Component[] meshes = GetComponentsInChildren(typeof(Renderer));
				
				foreach(Renderer ren in meshes)
				{
					if(ren.name != "muzzle_flash") ren.renderer.enabled = true;
				}
			}
		}
		
		// Moves the weapon toward hipPosition at curVect/aimSpeed units per second and snaps onto
		// it once the remaining distance is under one frame's step. Example: a curVect of length
		// 0.5 with aimSpeed 0.25 gives 2 units per second, which is 0.04 per frame at 0.02
		// seconds.
		if(Mathf.Abs(Vector3.Distance(transform.localPosition, hipPosition)) < curVect.magnitude/aimSpeed*Time.deltaTime) transform.localPosition = hipPosition;
		else transform.localPosition = transform.localPosition + (curVect/aimSpeed) * Time.deltaTime;
		
		
		
		if(isFiring) triggerTime += inaccuracyIncreaseOverTime;
		
		// The upper clamp runs first, so when baseInaccuracy exceeds maximumInaccuracy the value
		// ends at baseInaccuracy.
		if(triggerTime >= maximumInaccuracy) triggerTime = maximumInaccuracy;
		if(triggerTime <= baseInaccuracy) triggerTime = baseInaccuracy;
		
		// isFiring clears once the fire-rate window has passed, which stops the spread growth
		// above.
		if(nextFireTime <= Time.time) isFiring = false;
	}
	
	
	/// <summary>
	/// Shows the Win object one second after it starts.
	/// </summary>
	public virtual IEnumerator  Winer (){
		yield return new WaitForSeconds(1);
		Win.active = true;
	}
	
	
	public virtual void  fireSniper (){
		// No shot fires while reloading or with an empty magazine. The empty sound starts only
		// when the count is exactly 0.
		if(reloading || bulletsLeft <= 0) {
			if(bulletsLeft == 0)
				StartCoroutine(OutOfAmmo());
		}else {
	
			// After a pause longer than fireRate, nextFireTime is pulled to just before now, so
			// the loop fires one shot instead of catching up. Example: with fireRate 0.1,
			// Time.time 5.0 and nextFireTime 4.5, a 0.02 frame sets it to 4.98; one shot fires and
			// the next becomes allowed at 5.08.
			if (Time.time - fireRate > nextFireTime)
				nextFireTime = Time.time - Time.deltaTime;
			
			// Starts one shot for each fireRate interval that has passed, so several start in one
			// frame when fireRate is shorter than the frame time.
			while( nextFireTime < Time.time && bulletsLeft > 0) {
				
				StartCoroutine(fireOneBullet());
				nextFireTime += fireRate;
				
				if(PlayerPrefs.GetInt("ON") == 0)
					audio.PlayOneShot(soundFire);
			
			}
		}
	}
	
	public virtual IEnumerator  fireOneBullet (){
		 
		//---------------
		bulletsLeft -= 1;
		// Example: a 50-round magazine with 47 left stores 3.
		bulletUsed = bulletsPerMag - bulletsLeft;
		
		// replace from first prefab script
		
		weaponAnim.animation.Play("SniperFireAnim");
		spark.active=true;
		yield return new WaitForSeconds (0.01f);
		if(spark.active==true)
			spark.active =false;
		
		
		// Random spread of up to 0.05 on each axis in camera space, scaled by triggerTime/3.
		Vector3 direction = mainCamera.transform.TransformDirection(new Vector3(Random.Range(-0.05f, 0.05f) * (triggerTime/3), Random.Range(-0.05f, 0.05f) * (triggerTime/3), 1));
		
		//Raycast
		RaycastHit hit = new RaycastHit();
		Vector3 hittedPoint;
		Vector3 startVect = transform.parent.position;
		
		if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit, range)){
			
					hittedPoint = hit.point;
					// Rotation that turns an effect's up axis onto the surface normal; every
					// effect spawned below uses it.
					Quaternion q = Quaternion.FromToRotation(Vector3.up, hit.normal);
					
					
					
					// Sends callRotate to every enemy within bullet_distance of the impact point,
					// whatever was hit. enemy[i] is reached by the name Enemy(i+1), so the array
					// order has to follow those names.
					for(int i=0; i < enemy.Length; i++)
						{
							hitPoint = Vector3.Distance(hit.point, enemy[i].transform.position);
							Debug.Log("hitPoint"+hitPoint);
							if(hitPoint < bullet_distance)
								{
									GameObject.Find("Enemy"+(i+1)).SendMessage("callRotate", SendMessageOptions.DontRequireReceiver);
									
									if(instruction == true && PlayerPrefs.GetInt("ON") == 0)
										instruction = false;
								}
							
						}
					
			// The effect is parented to the hit object so that it moves with that object.
			if(hit.transform.tag == "Untagged")
						{
						GameObject origEffect;
						origEffect = Instantiate(untagged, hittedPoint, q) as GameObject;
						// replace bullethole while collide object
						origEffect.transform.parent = hit.transform;
						 
						} 
					
					
					// Any Barrel hit enables the Explosion_Effect on the object named OilBarrels,
					// whichever barrel took the shot.
					if(hit.transform.tag == "Barrel"){
					((Explosion_Effect)GameObject.Find("OilBarrels").GetComponent(typeof(Explosion_Effect))).enabled = true;
					Debug.Log("Barrel");
					}
					
					// Blood effect
					GameObject hitedObject = null;
					
					// A tag of Enemy1 up to Enemy(enemy.Length) sends hitCount to that enemy and
					// spawns Blood at the impact.
					for(int i=0; i < enemy.Length; i++)
						{
							if(hit.transform.tag == "Enemy"+(i+1))
								{
									hitedObject = enemy[i];
									Debug.Log("hitedObject"+hitedObject);
									
									GameObject.Find("Enemy"+(i+1)).SendMessage("hitCount", SendMessageOptions.DontRequireReceiver);
									
									Instantiate(Blood, hittedPoint, q);
									// replace blood while enemy hit
									
								}
						}
					
					
					// Alerts every enemy within frndrange of the one that was hit. hitedObject is
					// set only when the tag index is inside enemy.Length.
					for(int i=0; i < 7; i++)
						{
							if(hit.transform.tag == "Enemy"+(i+1))
								{
									//stop enemy if my teammate hitten by shooter
									for(int j=0; j < enemy.Length; j++){
											frndDistance = Vector3.Distance(hitedObject.transform.position, enemy[j].transform.position);
											
											Debug.Log("frndDistance"+frndDistance);
										
									
											//callRotate presets
											if(frndDistance < frndrange)
											{
												GameObject.Find("Enemy"+(j+1)).SendMessage("callRotate", SendMessageOptions.DontRequireReceiver);
												
												Debug.Log("found");
											}
										}
								}
						}

		}
		yield return new WaitForSeconds (0.15f);
	}
	
	/// <summary>
	/// The playing flag keeps calls on consecutive frames from stacking. The empty click plays 0.2
	/// seconds in, and further calls are ignored for 0.4 seconds.
	/// </summary>
	public virtual IEnumerator  OutOfAmmo (){
		if(reloading || playing) yield break;
		playing = true;
		yield return new WaitForSeconds (0.2f);
		audio.PlayOneShot(soundEmpty);
		yield return new WaitForSeconds (0.2f);
		playing = false;
	}
	
	/// <summary>
	/// Refills the magazine at once. reloading is set and cleared within the same call.
	/// </summary>
	public virtual void  Reload (){
		if(reloading) return;
		reloading = true; 
		
		bulletsLeft = bulletsPerMag;
	
		reloading = false;
	}
	
	/// <summary>
	/// Stops the countdown and stores the time left, cut to whole seconds, so 12.9 is saved as 12.
	/// </summary>
	public virtual void  stopTimer (){
		timeCounter = false;
		PlayerPrefs.SetInt("duration", (int)timer);
	}
}
