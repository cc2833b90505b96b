/*
 * Base for anything a snowball can hit; snowballs ignore entities that share their GroupId.
 */
using UnityEngine;

public abstract class Entity : MonoBehaviour {
	public int GroupId;
	public abstract void OnHit();
}
