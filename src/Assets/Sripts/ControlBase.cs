/*
 * Contract for controllers, asked every call for an optional heading and whether to shoot.
 */
namespace Assets.Sripts {
	public abstract class ControlBase {
		public abstract Direction? Move();
		public abstract bool Fire();

	}
}
