/// <summary>
/// Empty interface implemented by BuildingTutorial.
/// </summary>
public interface ITutorialScheme {
}
