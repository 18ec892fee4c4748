/// <summary>
/// Plain holder of car control inputs for one update.
/// </summary>
public class InputCar
{
	public float throttle;
	public float brake;
	public float steer;
	public bool isUpDown;
}
