using UnityEngine;
using System.Collections;

public class Enemy_On_Car : MonoBehaviour {
	
	public static bool hit_on_car;						// read by level 5 as its win
}
