/*
 * Shared stats for characters; AddSnowBallSpeed does nothing unless a subclass overrides it.
 */
using UnityEngine;

public abstract class Character : Entity {
	public float Height;
	public float SnowBallSpeed;
	public int BallCount;
	public int MaxBallCount;

	public virtual void AddSnowBallSpeed() { }
}
