//Indexes the house statusMessage[]: [0] and [1] are both "unavailable".
public enum StatusModelHouse
{
	Unavailable = 1,
	Used = 2,
	/// <summary>
	/// CanUse is 3, the last entry of every four-entry statusMessage array.
	/// </summary>
	CanUse = 3
}
