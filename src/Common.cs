/// <summary>
/// Game-wide setting; SceneController spawns a second player only when it equals 2.
/// </summary>
public static class Common {

	public static int PlayersCount = 1;

}
