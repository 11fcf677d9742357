/*
 * Handles one sniper weapon together with a level's countdown and win check, all from one Unity
 * component. Start resets the static flags and stored counters and leaves the countdown stopped;
 * the first touch on the fire button, or a held Fire button in auto mode, starts it. Each frame,
 * Update checks the win condition, ticks the timer, reads fire input and eases the weapon back to
 * hip position. fireSniper limits the rate of fire and starts one fireOneBullet coroutine per
 * shot, which raycasts from the main camera and reacts to the hit object's tag. Statics such as
 * killing7, time_End and zeroBullet can be reached from other classes through the class name.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SniperMan7 : MonoBehaviour {
	
	public FireMode Mode = FireMode.auto;
	
	public AudioClip soundFire, soundEmpty;
	public GameObject weaponAnim;
	public GameObject Concrete, Wood, Metal, Dirt, Blood;
	public GameObject untagged;
	
	public int bulletsPerMag = 50;
	/// <summary>
	/// Magazine count. fireOneBullet takes one per shot, Update clamps it at 0 and Reload sets it
	/// back to bulletsPerMag.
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
	/// Spread factor. It rises by inaccuracyIncreaseOverTime per frame while isFiring is set, is
	/// clamped in Update, and scales the aim offset in fireOneBullet.
	/// </summary>
	private float triggerTime = 0.05f;
	
	public float baseInaccuracyAIM = 0.005f, baseInaccuracyHIP = 1.5f;
	public float maxInaccuracyHIP = 5, maxInaccuracyAIM = 1;
	

	public Vector3 hipPosition;
	public Vector3 aimPosition;
	private bool aiming;
	private Vector3 curVect;
	public float aimSpeed = 0.25f;
	
	public float scopeTime;
	
	
	private bool inScope;
	
	private int m_LastFrameShot = -1;
	
	/// <summary>
	/// Earliest Time.time for the next shot; each shot moves it on by fireRate.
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
	public AudioClip die;
	
	public GameObject sniperScript;
	public GameObject spark;
	public GameObject[] enemy;
	public string[] Etag = new string[7]{"Enemy1","Enemy2","Enemy3","Enemy4","Enemy5","Enemy6","Enemy7"};
	private float frndDistance;
	public float frndrange = 100;
	public GameObject Win;
	
	/// <summary>
	/// Shot count for this magazine, kept boxed in an object and cast back to int when a win saves
	/// it.
	/// </summary>
	static public object bulletUsed;
	object madic_kit;
	
	/// <summary>
	/// Three or more counts as a win in Update. Start zeroes it because statics persist between
	/// scene loads.
	/// </summary>
	static public int killing7 = 0;
	
	//time mode wala----------
	public float timer;
	public bool timeCounter;
	static public bool time_End = false;
	public GUIText countDownTime;
	//----------------------
	
	public float bullet_distance = 5;
	float hitPoint;
	
	public bool instruction = false;
	static public bool zeroBullet = false;
	
	/// <summary>
	/// Clears the shared statics before play and sets the audio source from PlayerPrefs "ON": 0
	/// plays, 1 stops, anything else leaves it unchanged.
	/// </summary>
	public virtual void  Start (){
		time_End = false;
		// The countdown stays off until fire input in Update turns it on.
		timeCounter = false;
		zeroBullet = false;
		killing7 = 0;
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
		
		// Holds the count at 0 and keeps zeroBullet raised on every frame while the magazine is
		// empty.
		if (bulletsLeft <= 0) {
					bulletsLeft = 0;
					zeroBullet = true;
				}
		
		
		if(Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
			Application.LoadLevel("MainMenu");
		
		
		madic_kit = PlayerPrefs.GetInt("kitUsed");
			
			// Repeats on every frame while killing7 is at 3 or more, restarting Winer each time.
			// "unlocked" is raised to 7 but never lowered.
			if(killing7>=3){	// Win game
				PlayerPrefs.SetInt("bulletUsed", (int)bulletUsed);
				PlayerPrefs.SetInt("kitUsed", (int)madic_kit);
				stopTimer();
				EnemyFire.is_game_over = true;
				Debug.Log("EnemyFire"+EnemyFire.is_game_over);
				StartCoroutine(Winer());
				
				PlayerPrefs.SetInt("counterStrike", 7);
				// unlock weapon
				if(PlayerPrefs.GetInt("unlocked") < 7)
					PlayerPrefs.SetInt("unlocked", 7);
			}
		
		if(timeCounter)	// time On condition
		{	//---------time mode--------------
			// The label shows the rounded seconds, for example 4.4 shows as 4.
			timer -= Time.deltaTime;
			countDownTime.text = string.Empty + Mathf.RoundToInt(timer);
		}
		
		
		// Also checked while the countdown is off, so a timer at or below 0 marks time_End right
		// away.
		if(timer <= 0)
			{
				time_End = true;
				timeCounter = false;
			}
		
		// fire button touch !!
		
		if (Input.touchCount > 0) {
		// A touch fires only in the frame it begins inside the fire GUITexture.
		for(int i=0; i<Input.touches.Length; i++){
			Touch touch = Input.touches[i];
				
				if(touch.phase == TouchPhase.Began && fire.HitTest(touch.position)){
					fireSniper();
					// Any touch on the fire button starts the countdown, even with an empty
					// magazine, unless time is already up.
					timeCounter = !time_End;
				}
			
       			}		
			}
		
		// Held Fire restarts the countdown each frame until time is up, so it also undoes a stop
		// from stopTimer while held.
		if (Input.GetButton("Fire") && Mode == FireMode.auto) {	// auto fire vai
			fireSniper();
			
			timeCounter = !time_End;
			
			if(bulletsLeft > 0) // Not to set this switch on if magazine clip empty
				isFiring = true;
		}
		
		
		if(aiming)
		{
		}else
		{
			// On leaving the scope, every child renderer except muzzle_flash is shown again, and
			// curVect takes the offset back to hipPosition.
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
		
		// Steps toward hipPosition at curVect/aimSpeed per second and snaps there when less than
		// one step remains. Example: a curVect length of 1 with aimSpeed 0.25 moves 4 units per
		// second, which is 0.08 per frame at 0.02 seconds.
		if(Mathf.Abs(Vector3.Distance(transform.localPosition, hipPosition)) < curVect.magnitude/aimSpeed*Time.deltaTime) transform.localPosition = hipPosition;
		else transform.localPosition = transform.localPosition + (curVect/aimSpeed) * Time.deltaTime;
		
		
		
		if(isFiring) triggerTime += inaccuracyIncreaseOverTime;
		
		// Because the maximum is applied first, baseInaccuracy wins if the two bounds cross.
		if(triggerTime >= maximumInaccuracy) triggerTime = maximumInaccuracy;
		if(triggerTime <= baseInaccuracy) triggerTime = baseInaccuracy;
		
		// Clearing isFiring here ends the spread growth once no shot is due.
		if(nextFireTime <= Time.time) isFiring = false;
	}
	
	/// <summary>
	/// Activates Win after a one-second delay.
	/// </summary>
	public virtual IEnumerator  Winer (){
		
		yield return new WaitForSeconds(1);
		
		Win.active = true;
		
	}
	
	
	public virtual void  fireSniper (){
		// Empty or reloading means no shot. OutOfAmmo runs only when the count is exactly 0.
		if(reloading || bulletsLeft <= 0) {
			if(bulletsLeft == 0)
				StartCoroutine(OutOfAmmo());
		}else {
	
			// After an idle gap longer than fireRate, nextFireTime restarts just before now, so
			// exactly one shot fires instead of a burst. Example: with fireRate 0.1, a time of
			// 8.0, an old value of 7.0 and a 0.02 frame, it becomes 7.98, one shot fires and the
			// value ends at 8.08.
			if (Time.time - fireRate > nextFireTime)
				nextFireTime = Time.time - Time.deltaTime;
			
			// One shot per elapsed fireRate interval; a fireRate below the frame time gives more
			// than one shot per frame.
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
		// Example: 50 per magazine with 44 left stores 6.
		bulletUsed = bulletsPerMag - bulletsLeft;
		
		// replace from first prefab script
		
		weaponAnim.animation.Play("SniperFireAnim");
		spark.active=true;
		yield return new WaitForSeconds (0.01f);
		if(spark.active==true)
			spark.active =false;
		
		
		// Offset of up to 0.05 on x and y, scaled by triggerTime/3, turned into world space by the
		// main camera.
		Vector3 direction = mainCamera.transform.TransformDirection(new Vector3(Random.Range(-0.05f, 0.05f) * (triggerTime/3), Random.Range(-0.05f, 0.05f) * (triggerTime/3), 1));
		
		//Raycast
		RaycastHit hit = new RaycastHit();
		Vector3 hittedPoint;
		Vector3 startVect = transform.parent.position;
		
		if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit, range)){
			
					hittedPoint = hit.point;
					// Turns an effect's up axis to the hit surface's normal; all the effects below
					// spawn with it.
					Quaternion q = Quaternion.FromToRotation(Vector3.up, hit.normal);
					
					
					
					// Sends callRotate to each enemy within bullet_distance of the impact;
					// enemy[i] is looked up by the name Enemy(i+1).
					for(int i=0; i < enemy.Length; i++)
						{
							hitPoint = Vector3.Distance(hit.point, enemy[i].transform.position);
							Debug.Log("hitPoint"+hitPoint);
							if(hitPoint < bullet_distance)
								{
									GameObject.Find("Enemy"+(i+1)).SendMessage("callRotate", SendMessageOptions.DontRequireReceiver);
									
								}
						}
					
			// Parenting keeps the spawned effect attached to the object that was hit.
			if(hit.transform.tag == "Untagged")
						{
						GameObject origEffect;
						origEffect = Instantiate(untagged, hittedPoint, q) as GameObject;
						// replace bullethole while collide object
						origEffect.transform.parent = hit.transform;
						} 
					
					// Wall hits spawn the Concrete effect, parented to the wall.
					if(hit.transform.tag == "Wall"){
						GameObject origEffect;
						origEffect = Instantiate(Concrete, hittedPoint, q) as GameObject;
						// replace bullethole while collide object
						origEffect.transform.parent = hit.transform;
						} 
					
					
					// Blood effect
					GameObject hitedObject = null;
					
					for(int i=0; i < enemy.Length; i++)
						{
							// The tag is matched against Etag, whose default entries are Enemy1 to
							// Enemy7, while hitCount still goes to the object named Enemy(i+1).
							if(hit.transform.tag == Etag[i])
								{
									hitedObject = enemy[i];
									Debug.Log("hitedObject"+hitedObject);
									
									GameObject.Find("Enemy"+(i+1)).SendMessage("hitCount", SendMessageOptions.DontRequireReceiver);
									
									Instantiate(Blood, hittedPoint, q);
									// replace blood while enemy hit
								}
						}
					
					
					
					// Enemies within frndrange of the hit one are turned; hitedObject comes from the
					// loop above.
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
	/// playing blocks overlapping calls: the empty sound plays after 0.2 seconds, and new calls are
	/// dropped for 0.4 seconds in all.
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
	/// The magazine refills instantly, and the reloading flag is already cleared by the time the
	/// call returns.
	/// </summary>
	public virtual void  Reload (){
		if(reloading) return;
		reloading = true; 
		
		bulletsLeft = bulletsPerMag;
	
		reloading = false;
	}
	
	/// <summary>
	/// Saves the remaining time, truncated, so 7.8 seconds is stored as 7.
	/// </summary>
	public virtual void  stopTimer (){
		
		timeCounter = false;
		PlayerPrefs.SetInt("duration", (int)timer);
		
	}
}
