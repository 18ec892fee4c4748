using UnityEngine;

/// <summary>
/// A stopwatch on Time.time: SetTime marks the start, and GetdDeltaTime returns the seconds elapsed
/// since then.
/// </summary>
public static class TestTimeThisMission  {

	static private float time;
	static public void SetTime ()  {
		time = Time.time;
	}

	static public float GetdDeltaTime ()  {
		return Time.time-time;
	}

}
