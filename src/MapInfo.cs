/*
 * Converts between integer grid cells and world positions and lists the player and enemy spawn
 * cells. Each cell is CellWidth/100 by CellHeight/100 world units, and cell (11, 11) sits near the
 * origin, offset by the two shifts. Z grows with the row, so rows higher on the map get a larger
 * z.
 */
using UnityEngine;

public class MapInfo {
	public int CellHeight = 15;
	public int CellWidth = 20;
	public int MapHeight = 18;
	public int MapWidth = 24;
	public int CenterX = 11;
	public int CenterY = 11;

	private float _xShift = -0.1005f;
	private float _yShift = -0.075f;

	public Point[] PlayerSpawns;

	public Point[] EnemySpawns;

	public MapInfo() {
		PlayerSpawns = new Point[] {
			new Point(12, 0),
			new Point(16, 0)

		};
		EnemySpawns = new Point[] {
			new Point(0, MapHeight - 1),
			new Point(MapWidth / 2, MapHeight - 1),
			new Point(MapWidth - 1, MapHeight - 1)
		};

	}

	public Vector3 ToScreenPosition(int x, int y) {
		return ToScreenPosition(x, y, 0, 0f);
	}

	public Vector3 ToScreenPosition(int x, int y, int shift, float zShift) {
		// Example: cell (11, 11) gives (-0.1005, -0.075, 0.03), and cell (12, 11) adds 0.2 to x.
		var newX = ((float)CellWidth / 100 * (x - CenterX)) + _xShift;
		var newY = ((float)CellHeight / 100 * (y - CenterY + shift)) + _yShift;
		var newZ = ((float)CellHeight / 100 * (y - CenterY + zShift)) + 0.03f;
		return new Vector3(newX, newY, newZ);
	}

	public void ToMapPosition(float x, float y, out int mapX, out int mapY) {
		// Inverse of ToScreenPosition, rounding to the nearest cell.
		mapX = Mathf.RoundToInt((x - _xShift) / ((float)CellWidth / 100) + CenterX);
		mapY = Mathf.RoundToInt((y - _yShift) / ((float)CellHeight / 100) + CenterY);
	}

	public Vector3 ToScreenPositionDoubled(int x, int y) {
		// Doubled cell x lands at normal-grid position 2x+0.5, between cells 2x and 2x+1; z is
		// fixed at 10.
		var newX = ((float)CellWidth / 100 * (x * 2 - CenterX + 0.5f)) + _xShift;
		var newY = ((float)CellHeight / 100 * (y * 2 - CenterY + 0.5f)) + _yShift;
		var newZ = 10f;
		return new Vector3(newX, newY, newZ);
	}
}

public class Point {
	public int X;
	public int Y;

	public Point(int x, int y) {
		X = x;
		Y = y;
	}
}
