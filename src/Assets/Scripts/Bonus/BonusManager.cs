/*
 * Holds a fixed list of bonuses, each pairing a sprite with an action on a Character, and hands
 * out one picked uniformly at random.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Bonus {
	public class BonusManager {
		private List<BonusInfo> Bonuses;

		public BonusManager(Sprite[] sprites) {
			// Needs at least two sprites: sprite 0 raises snowball speed and sprite 1 adds one to
			// the ball limit.
			Bonuses = new List<BonusInfo>{
				new BonusInfo(sprites[0], a => {
					a.AddSnowBallSpeed();
				}),
				new BonusInfo(sprites[1], a => {
					a.MaxBallCount++;
				})
			};
		}

		public BonusInfo GetBonus() {
			return Bonuses[UnityEngine.Random.Range(0, Bonuses.Count)];
		}
	}

	public class BonusInfo {
		public Sprite Sprite { get; private set; }
		public Action<Character> Act;

		public BonusInfo(Sprite sprite, Action<Character> act) {
			Sprite = sprite;
			Act = act;
		}
	}
}
