using UnityEngine;
using System.Collections;

public class EnemyFire : MonoBehaviour {
	
	public static bool is_game_over;					// set by the level scripts on a win
	bool dead = false;									// one sniper hit kills
	
	// A kill counts once, however often the body is hit again; each level reads its own counter.
	public virtual void hitCount(){
		if(dead) return;
		dead = true;
		SniperMan4.killing4++;
		SniperMan5.killing5++;
		SniperMan6.killing6++;
		SniperMan7.killing7++;
		SniperMan8.killing8++;
		PlayerPrefs.SetInt("killed", PlayerPrefs.GetInt("killed") + 1);
	}
	
	// alerted by a shot nearby or a hit teammate, the enemy turns to face the player
	public virtual void callRotate(){
		transform.LookAt(GameObject.FindWithTag("Player").transform.position);
	}
}
