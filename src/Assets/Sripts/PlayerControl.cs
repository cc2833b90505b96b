/*
 * Turns input axes into a heading and a fire signal. An axis counts only past 0.5 in magnitude,
 * and the stronger axis wins. Fire is reported once per press, on the call where the fire axis
 * turns positive.
 */
using System;
using UnityEngine;

namespace Assets.Sripts {
	public class PlayerControl : ControlBase {
		private bool _firePressed;

		public string HAxisButton = "Horizontal";
		public string VAxisButton = "Vertical";
		public string FireButton = "Fire1";
		public override bool Fire() {
			var res = Input.GetAxis(FireButton) > 0f;
			// The latch clears only once the axis drops back to zero or below, so holding the
			// button fires a single shot.
			if (!_firePressed && res) {
				_firePressed = true;
				return true;
			}
			else if (_firePressed && !res) {
				_firePressed = false;
			}
			return false;
		}

		public override Direction? Move() {
			var vAxis = Input.GetAxis(VAxisButton);
			var hAxis = Input.GetAxis(HAxisButton);
			var upMove = vAxis > 0.5;
			var downMove = vAxis < -0.5;
			var leftMove = hAxis < -0.5;
			var rightMove = hAxis > 0.5;

			if (Math.Abs(hAxis) > Math.Abs(vAxis)) {
				if (leftMove)
					return Direction.Left;
				if (rightMove)
					return Direction.Right;
			}
			else {
				if (downMove) {
					return Direction.Down;
				}
				else if (upMove) {
					return Direction.Up;
				}
			}
			return null;
		}
	}
}
