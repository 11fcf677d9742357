using UnityEngine;
using System.Collections;

public class EnemyFire : MonoBehaviour {
	
	public static bool is_game_over;					// set by the level scripts on a win
}
