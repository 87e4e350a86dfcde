/// <summary>
/// Layer numbers the scripts switch on: Player is the racers' own collider (the bird hits layer
/// 15), DetectAction the racer's ground collider that takes SendCaller.
/// </summary>
public static class GameObjectLayers
{
	public const int Player = 15;
	public const int DetectAction = 16;
}
