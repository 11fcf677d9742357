using UnityEngine;
using System.Collections;

public class Enemy_On_Car : MonoBehaviour {
	
	public static bool hit_on_car;						// read by level 5 as its win
	
	// Static fields keep their values across scene loads, so each mission start resets them.
	public virtual void Start(){
		hit_on_car = false;
	}
	
	public virtual void hitCount(){
		hit_on_car = true;
	}
}
