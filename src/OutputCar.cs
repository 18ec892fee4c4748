/// <summary>
/// Empty struct that declares no fields or members.
/// </summary>
public struct OutputCar
{
}
