/*
 * Four headings; the AI casts the integers 0 to 3 straight into this enum.
 */
namespace Assets.Sripts {
	public enum Direction { Left, Up, Down, Right }
}
