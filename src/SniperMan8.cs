/*
 * Drives a sniper rifle in Unity: each frame it reads button and touch input, fires rounds at a
 * pace set by fireRate, and casts a ray from the main camera to place impact effects and message
 * nearby enemies by their scene names. Rounds used, kills and elapsed time sit in fields, some
 * static, and are copied to PlayerPrefs once killing8 reaches 4. That also stops the timer, flags
 * game over and shows Win after a second. Start must run first, since it resets the statics and
 * looks up the cameras the firing code uses.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SniperMan8 : MonoBehaviour
{
    public AudioClip soundFire;
    public AudioClip soundEmpty;

    public GameObject weaponAnim;

    public GameObject Concrete;
    public GameObject Wood;
    public GameObject Metal;
    public GameObject Dirt;
    public GameObject Blood;
    public GameObject untagged;

    /// <summary>
    /// Any mode fires on a fresh press or tap; only auto also fires on every frame the Fire button
    /// is held.
    /// </summary>
    public FireMode Mode = FireMode.auto;

    public LayerMask layerMask;

    public int damage = 50;


    public int bulletsPerMag = 50;
    /// <summary>
    /// Rounds in the magazine; Update clamps it at zero and raises zeroBullet once it is empty.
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
    /// Spread factor: it rises by inaccuracyIncreaseOverTime each frame while isFiring is set.
    /// Update then clamps it down to maximumInaccuracy and afterwards up to baseInaccuracy, so the
    /// base wins if the two cross.
    /// </summary>
    private float triggerTime = 0.05f;

    public float baseInaccuracyAIM = 0.005f;
    public float baseInaccuracyHIP = 1.5f;
    public float maxInaccuracyHIP = 5.0f;
    public float maxInaccuracyAIM = 1.0f;


		
    public Vector3 hipPosition;
    public Vector3 aimPosition;

    private bool aiming = false;
    private Vector3 curVect;
    public float aimSpeed = 0.25f;

    public float scopeTime = 0;
    private bool inScope = false;
	
	private int m_LastFrameShot = -1;
    private float nextFireTime = 0;
	private bool reloading = false;
    private GameObject weaponCamera;
    private GameObject mainCamera;
    private GameObject player;

	[HideInInspector]
    public bool selected = false;
    private bool isFiring = false;

    private bool playing = false;

    public GUITexture fire;
    
    public AudioClip die;

    public GameObject sniperScript;

    public GameObject spark;

    public GameObject[] enemy;

    /// <summary>
    /// A hit whose tag equals Etag[i] is routed to enemy[i], so this array needs at least as many
    /// entries as enemy.
    /// </summary>
    public string[] Etag = new string[] {"Enemy1", "Enemy2", "Enemy3", "Enemy4", "Enemy5", "Enemy6", "Enemy7"};
    
    private float frndDistance;
    public float frndrange = 100;

    public GameObject Win;

    /// <summary>
    /// Holds a boxed int, bulletsPerMag minus bulletsLeft, set on each shot; Update unboxes it with
    /// (int) when the level is won.
    /// </summary>
    static public object bulletUsed;

    private object madic_kit;

    /// <summary>
    /// Kill count shared through a static; Start resets it, and reaching 4 ends the level in
    /// Update.
    /// </summary>
    static public int killing8;
    public float timer = 0;
    public bool timeCounter = true;
    public float bullet_distance = 5;
    private float hitPoint;
    public bool instruction;
    static public bool zeroBullet;

    void Start()
    {
        Time.timeScale = 1;
        zeroBullet = false;
        killing8 = 0;
        GameObject.Find("FPS Player Mobile").SendMessage("stand_Rot", SendMessageOptions.DontRequireReceiver);      
        instruction = true;
        // A stored ON of 0 plays the attached audio and 1 stops it; any other value leaves it as
        // it is.
        if (PlayerPrefs.GetInt("ON") == 0)
        {
            audio.Play();
        }
        else if (PlayerPrefs.GetInt("ON") == 1)
        {
            audio.Stop();
        }
        PlayerPrefs.SetInt("bulletUsed", 0);
        PlayerPrefs.SetInt("killed", 0);
        
        weaponCamera = GameObject.FindWithTag("WeaponCamera");
        mainCamera = GameObject.FindWithTag("MainCamera");
        player = GameObject.FindWithTag("Player");
    	bulletsLeft = bulletsPerMag;
    	aiming = false;
    }
    
    void Update()
    {
        
        // Apart from Start, nothing here clears zeroBullet again.
        if (bulletsLeft <= 0)
        {
            bulletsLeft = 0;
            zeroBullet = true;
        }
        

        if(Application.platform==RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
        	Application.LoadLevel("MainMenu");
        	
        if (timeCounter)
            timer += Time.deltaTime;

        madic_kit = PlayerPrefs.GetInt("kitUsed");
        // Nothing here lowers killing8, so this block runs again on every later frame, rewriting
        // the prefs and starting another Winer each time.
        if (killing8 >= 4)
        {
            PlayerPrefs.SetInt("bulletUsed", (int)SniperMan8.bulletUsed);
            
            PlayerPrefs.SetInt("kitUsed", (int)madic_kit);
            stopTimer();
            EnemyFire.is_game_over = true;
            StartCoroutine(Winer());
            PlayerPrefs.SetInt("counterStrike", 0);
        }
        
		//Check if we have pressed the fire button
		if (Input.GetButtonDown("Fire")) fireSniper();
        
		// Each touch that begins on the fire GUITexture this frame fires, so two fingers landing
		// together call fireSniper twice.
		if (Input.touchCount>0){
			foreach (Touch tapTouch in Input.touches){
				if (tapTouch.phase==TouchPhase.Began&& fire.HitTest(tapTouch.position))
					fireSniper();
			}
		}

		
		//Fire weapon
		if (Input.GetButton("Fire") && Mode == FireMode.auto)
		{
			// On the first frame of a press fireSniper already ran above; this call fires nothing
			// more because nextFireTime now lies past Time.time.
			fireSniper();		
			
			if (bulletsLeft > 0)
				isFiring = true;
		}
		
		
		if (aiming == false)  //If we are done zooming in, but aren't holding the button,
		{
			aiming = false;
            inScope = false;
			// curVect is rebuilt every frame from the current offset, so the move below covers the
			// remaining gap times deltaTime over aimSpeed. With aimSpeed 0.25 and a 0.02 s frame
			// that is 8% of the gap. The snap to hipPosition therefore only happens on frames
			// longer than aimSpeed.
			curVect = hipPosition - transform.localPosition;
			
			Component[] rendComponents = GetComponentsInChildren(typeof(Renderer));
            foreach(Component rend in rendComponents)
            {
                if (rend.name != "muzzle_flash")
                  rend.renderer.enabled = true;
            }
		}
		
				
		//Move our weapon to wherever it should be
		if(Mathf.Abs(Vector3.Distance(transform.localPosition, hipPosition)) < ((curVect.magnitude / aimSpeed)*Time.deltaTime))
			transform.localPosition = hipPosition;
		else
			transform.localPosition += (curVect / aimSpeed) * Time.deltaTime;
	
		
		//Increase inaccuracy if we are firing our weapon
		if (isFiring == true)
			triggerTime += inaccuracyIncreaseOverTime;
		
		//If inaccuracy is more than what we can handle, then set it to the max
		if (triggerTime >= maximumInaccuracy)
			triggerTime = maximumInaccuracy;
		
		//If the accuracy is less than the base inaccuracy, set it back to the base
		if (triggerTime <= baseInaccuracy)
			triggerTime = baseInaccuracy;
		
		
		//If we are shooting but not holding the mouse button down, then stop.
		if (nextFireTime <= Time.time)
			isFiring= false;
		
    }
    
    IEnumerator Winer()
    {       
        yield return new WaitForSeconds(1);
        Win.active = true;
    }
	
		

	/// <summary>
	/// Fires every round whose scheduled time has passed. If nextFireTime is more than fireRate old
	/// it restarts one frame back, so a press on a frame shorter than fireRate fires once. After
	/// that reset, with fireRate 0.1 and a 0.25 s frame, shots fall at t-0.25, t-0.15 and t-0.05:
	/// three rounds in one call.
	/// </summary>
	void fireSniper()
	{	
		if (reloading == true || bulletsLeft <= 0)
		{
			// With reloading set and rounds left nothing happens; only an empty magazine gets the
			// dry-fire click.
			if (bulletsLeft == 0)
				StartCoroutine(OutOfAmmo());
		}
		else //We still have bullets left in our current magazine, fire away!
		{
			//Check when we last fired
			if (Time.time - fireRate > nextFireTime)
				nextFireTime = Time.time - Time.deltaTime;
			
			//Fire!
			while (nextFireTime < Time.time && bulletsLeft > 0)
			{
				StartCoroutine(fireOneBullet());
				nextFireTime += fireRate;
                // The fire sound follows the same ON setting as the music, once per round.
                if (PlayerPrefs.GetInt("ON") == 0)
                {
                    audio.PlayOneShot(soundFire);
                }
			}
        }
	}
	
	/// <summary>
	/// Spends a round and shows the spark. After a 0.01 s wait it casts a ray along the main
	/// camera's forward axis up to range, so the hit is handled at least one frame after the call.
	/// </summary>
	IEnumerator fireOneBullet()
	{

		--bulletsLeft; //1 less bullet in our magazine!
		// For example, 50 per magazine with 47 left gives 3.
		bulletUsed = bulletsPerMag-bulletsLeft;

        weaponAnim.animation.Play("SniperFireAnim");
        
        spark.active = true;
        
        yield return new WaitForSeconds (0.01f);
		
		    if (spark.active)
		    	spark.active = false;
		
		Vector3 direction = mainCamera.transform.TransformDirection(new Vector3(Random.Range(-0.05f, 0.05f) * triggerTime / 3, Random.Range(-0.05f, 0.05f) * triggerTime / 3, 1.0f) );
			
		//Raycast
	    RaycastHit hit = new RaycastHit();
	    
	    Vector3 playerPosition = transform.parent.position;
	    
        if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit, range))
        {      
            Vector3 hitPoint = hit.point;
            Quaternion hitRotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
            
            
            for (int i=0; i<enemy.Length; i++)
            {
		    	 // this.hitPoint is the float distance field, not the Vector3 local of the same
		    	 // name.
		    	 this.hitPoint = Vector3.Distance(hit.point, enemy[i].transform.position);
		    	 Debug.Log("hitPoint" + this.hitPoint);
		    	// Enemies within bullet_distance of the impact point are told to turn, even on a
		    	// miss.
		    	if (this.hitPoint < bullet_distance)
		    	{
		    		// enemy[i] is paired with the scene object named Enemy(i+1) by name, not by
		    		// reference.
		    		GameObject.Find("Enemy" + (i+1)).SendMessage("callRotate", SendMessageOptions.DontRequireReceiver);
		    	}
            }

            if (hit.transform.tag == "Untagged")
		    {
		    	GameObject untaggedHole = Instantiate(untagged, hitPoint, hitRotation) as GameObject;
		    	// Parenting the decal keeps it attached if the hit object moves.
		    	untaggedHole.transform.parent = hit.transform;
		    }

            if (hit.transform.tag == "Wall")
            {
                GameObject concreteHole = Instantiate(Concrete, hitPoint, hitRotation) as GameObject;
                concreteHole.transform.parent = hit.transform;
            }

            //hitting objects 
            GameObject hitedObject = null;

            // A slot matches when its tag equals the hit's tag; its scene object gets hitCount,
            // and blood spawns at the impact without a parent.
            for (int i = 0; i < enemy.Length; i++)
            {
                if (hit.transform.tag == Etag[i])
                {
                    hitedObject = enemy[i];

                    Debug.Log("hitedObject" + hitedObject);
                    GameObject.Find("Enemy" + (i + 1)).SendMessage("hitCount", SendMessageOptions.DontRequireReceiver);
                    
                    Instantiate(Blood, hitPoint, hitRotation);
                }
            }
            
            if (hitedObject != null)
            {
            // Enemies within frndrange of the hit enemy are told to turn, the hit enemy itself
            // included.
            for (int i=0; i<enemy.Length; i++)
            {
		    	this.frndDistance = Vector3.Distance(hitedObject.transform.position, enemy[i].transform.position);
		    	Debug.Log("frndDistance" + this.frndDistance);
		    	if (this.frndDistance < frndrange)
		    	{
		    		GameObject.Find("Enemy" + (i+1)).SendMessage("callRotate", SendMessageOptions.DontRequireReceiver);
                    Debug.Log("found");
		    	}
            }
            }
    }
	}
    
    
	
	/// <summary>
	/// Plays the empty click at most once per 0.4 s. playing blocks re-entry through both waits, so
	/// a held auto trigger on an empty gun does not stack clicks. Unlike the fire sound, it ignores
	/// ON.
	/// </summary>
	IEnumerator OutOfAmmo()
	{
		if (reloading == true || playing == true) yield break;
		
		playing = true;
		
		yield return new WaitForSeconds(0.2f);
		
		audio.PlayOneShot(soundEmpty);
		
		yield return new WaitForSeconds(0.2f);
		
		playing = false;
	}
    
	/// <summary>
	/// Refills the magazine at once; reloading is set and cleared within this same call.
	/// </summary>
	void Reload()
	{
    	if (reloading == true) return;
    	
   		reloading = true;
    	
    	bulletsLeft = bulletsPerMag;
    	
    	reloading = false;
	}
	
	public void stopTimer()
    {
        timeCounter = false;

        // The cast truncates, so 12.9 s is stored as 12.
        PlayerPrefs.SetInt("duration", (int)timer);
    }
}
