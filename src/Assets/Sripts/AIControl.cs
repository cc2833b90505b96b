/*
 * Drives a non-player entity. Move cycles through three modes: wandering at random, chasing the
 * nearest active player, and heading for the base. Each mode lasts a random 4 to 8 seconds. Fire
 * allows a shot after a random cooldown of 0.5 to 2 seconds. While chasing, the entity moves along
 * the axis with the larger gap and keeps that heading for 1 to 3 seconds, unless it lines up with
 * its target first. With no target it falls back to wandering for 3 seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Sripts {

	public class AIControl : ControlBase {

		private Entity _entity;
		private SceneController _scene;
		private Direction _direction = Direction.Up;
		private Rigidbody2D _rigidbody;
		private float _nextShot;
		private Entity _target;
		private float _timeStamp;
		private float _stateTime;
		private State _state;


		public AIControl(Entity entity, SceneController scene) {
			_entity = entity;
			_scene = scene;
			_stateTime = Time.time + UnityEngine.Random.Range(4f, 8f);
			_state = State.Random;
			_rigidbody = _entity.GetComponent<Rigidbody2D>();
		}

		public override bool Fire() {
			if (Time.time >= _nextShot) {
				_nextShot = Time.time + UnityEngine.Random.Range(0.5f, 2f);
				return true;
			}
			return false;
		}

		public override Direction? Move() {
			if (Time.time > _stateTime) {
				// The increment walks Random, Player, Base; stepping past Base, value 3, wraps
				// back to Random.
				if ((int)(++_state) > 2)
					_state = State.Random;
				_stateTime = Time.time + UnityEngine.Random.Range(4f, 8f);
			}
			switch (_state) {
			case State.Random:
				return RandomMove();
			case State.Player:
				return MoveToPlayer();
			case State.Base:
				return MoveToBase();
			}
			return null;
		}

		private Direction? RandomMove() {
			if (Time.time > _timeStamp) {
				_direction = (Direction) UnityEngine.Random.Range(0, 4);
				_timeStamp = Time.time + UnityEngine.Random.Range(1, 4);
			}
			return _direction;
		}

		private Direction? MoveToPlayer() {
			// Retargets when the target is missing, is not a player (for example the base after a
			// mode switch), or was deactivated by a hit.
			if (_target == null || !(_target is PlayerCharacter) || !_target.gameObject.activeSelf) {
				var go = GetClosestObject(_scene.Players.Select(a => a.Character.gameObject));
				_target = go != null ? go.GetComponent<Entity>() : null;
			}
			return MoveTo(_target);
		}

		private Direction? MoveToBase() {
			// If the base is gone or inactive, the old target is kept; a null target makes MoveTo
			// fall back to wandering.
			if (_target == null || !(_target is Base)) {
				if (_scene.Base != null && _scene.Base.activeSelf)
					_target = _scene.Base.GetComponent<Base>();
			}
			return MoveTo(_target);
		}

		private Direction? MoveTo(Entity target) {
			// The heading is recomputed only when its timer runs out or the entity has lined up
			// with the target. For example, when moving Right with x within 0.03 of the target, dx
			// is tiny, so the vertical axis wins and the entity turns Up or Down.
			if (Time.time > _timeStamp || OnLineWithTarget()) {
				if (target == null) {
					SetRandomState(3);
					return null;
				}

				float dx = _entity.transform.position.x - target.transform.position.x;
				float dy = _entity.transform.position.y - target.transform.position.y;
				// dx is self minus target, so a positive dx means the target lies to the left; dx
				// 0.4 and dy -0.1 give Left.
				if (Mathf.Abs(dx) > Mathf.Abs(dy)) {
					_direction = dx > 0 ? Direction.Left : Direction.Right;
				}
				else {
					_direction = dy > 0 ? Direction.Down : Direction.Up;
				}
				_timeStamp = Time.time + UnityEngine.Random.Range(1, 4);
				return _direction;
			}
			else {
				return _direction;
			}
		}

		private void SetRandomState(float time) {
			_stateTime = Time.time + time;
			_state = State.Random;
		}

		private bool OnLineWithTarget() {
			if (_target == null)
				return false;
			// True when the current heading no longer closes the gap: moving sideways while
			// already level in x, or moving vertically while already level in y.
			return (Mathf.Abs(_entity.transform.position.x - _target.transform.position.x) <= 0.03 && (_direction == Direction.Left || _direction == Direction.Right)) ||
				(Mathf.Abs(_entity.transform.position.y - _target.transform.position.y) <= 0.03 && (_direction == Direction.Up || _direction == Direction.Down));
		}

		/// <summary>
		/// Returns null when no object is active; on equal distances the first one found is kept.
		/// </summary>
		private GameObject GetClosestObject(IEnumerable<GameObject> objects) {
			float? minDistance = null;
			GameObject minimalObject = null;
			
			foreach (var obj in objects.Where(a => a.activeSelf)) {
				float dist = Vector3.Distance(obj.transform.position, _entity.transform.position);
				if (!minDistance.HasValue || dist < minDistance.Value) {
					minDistance = dist;
					minimalObject = obj;
				}
			}
			return minimalObject;
		}

		private enum State {
			Random, Player, Base
		}


	}
}
