/*
 * Builds the brick level in Start from the text layout, one GameObject with a box collider for
 * each '#', and keeps them in Map by grid cell so that HitBlock can destroy one brick and clear
 * its cell.
 */
using UnityEngine;

public class BlockController : MonoBehaviour {
	public GameObject[,] Map;
	private MapInfo _mapInfo;

	// The level, top row first: '#' is a brick.
	private string[] _layout = {
		"........................",
		"........................",
		".##..##..##..##..##..##.",
		".##..##..##..##..##..##.",
		".##..##..##..##..##..##.",
		"........................",
		"...######......######...",
		"........................",
		"##..##..##....##..##..##",
		"##..##..##....##..##..##",
		"........................",
		"....####........####....",
		"........................",
		".##..##..##..##..##..##.",
		".##..##..##..##..##..##.",
		"........................",
		"..........####..........",
		"..........#..#..........",
	};

	void Start() {
		_mapInfo = new MapInfo();
		Map = new GameObject[_mapInfo.MapWidth, _mapInfo.MapHeight];
		for (int y = 0; y < _mapInfo.MapHeight; y++) {
			for (int x = 0; x < _mapInfo.MapWidth; x++) {
				// Rows are flipped so that y = 0 is the bottom row: with a MapHeight of 18, y = 0
				// reads the last string of the layout.
				if (_layout[_mapInfo.MapHeight - 1 - y][x] != '#')
					continue;
				var go = new GameObject();
				go.transform.parent = transform;
				go.transform.position = _mapInfo.ToScreenPosition(x, y, 2, 0f);
				go.AddComponent<SpriteRenderer>();
				var collider = go.AddComponent<BoxCollider2D>();
				// Each collider is 2 smaller than the cell on both axes before the division by
				// 100, which leaves a gap between neighbouring bricks.
				collider.size = new Vector2((_mapInfo.CellWidth - 2) / 100f, (_mapInfo.CellHeight - 2) / 100f);
				collider.offset = new Vector2(0f, -2 * _mapInfo.CellHeight / 100f);
				Map[x, y] = go;
			}
		}
	}

	/// <summary>
	/// An empty cell is ignored, so a second hit on the same brick does nothing.
	/// </summary>
	public void HitBlock(int x, int y) {
		if (Map[x, y] == null)
			return;
		Destroy(Map[x, y]);
		Map[x, y] = null;
	}
}
