// build indexes of the scenes
public static class SceneName
{
	public const int MainScene = 2;
}
