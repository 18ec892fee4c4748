using UnityEngine;

// Трафик города: полосы (общие для всех машин) и машины трафика - дочерние объекты.
public class TSTrafficSpawner : MonoBehaviour
{
	public static TSTrafficSpawner I;

	public TSLaneInfo[] lanes = new TSLaneInfo[0];

	// Сколько секунд машина может пролежать на крыше.
	public float respawnUpSideDownTime = 10f;

	private void Awake()
	{
		I = this;
	}

	public void ActiveAllCars()
	{
		ActiveAllCars(true, false);
	}

	// onlyTraffic - только машины, что едут по полосам (без погони, маршрутов и машин миссий).
	public void ActiveAllCars(bool active, bool onlyTraffic)
	{
		// Passing true includes inactive children, so cars that are switched off can be found and
		// switched on again.
		foreach (TSTrafficAI car in GetComponentsInChildren<TSTrafficAI>(true))
		{
			// Cars already in the requested state are skipped. With onlyTraffic, so are cars whose
			// TSNavigation is disabled, and every car then needs a TSNavigation.
			if (car.gameObject.activeSelf == active || (onlyTraffic && !car.GetComponent<TSNavigation>().enabled))
			{
				continue;
			}
			car.Enable(active);
		}
	}
}
