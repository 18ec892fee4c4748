/*
 * Tracks current HP and armor, clamped to 0..Health and 0..Armor, and raises change events for
 * each. The isLived flag flips only when HP crosses into or out of zero, so OnDeath fires once per
 * death and OnResurrection once per revival. TakeDamage lets armor absorb damage first and passes
 * the rest to HP unless armor is ignored. GlobalOnDeath receives one InfoAboutDeathUnit per unit,
 * created in Awake and reused with its Killer updated.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class HealthController : MonoBehaviour
{
	public int Health;
	public int Armor;
    public bool isLived;
	public bool isInvulnerable;
	public bool Immortal;
	ParticleSystem Blood;
	GameObject bloodGo;
	InfoAboutDeathUnit infoDeath;
	GameObject lastDmgSource;
	public bool isWoman;

	#region Public Delegates
	public event Action<GameObject> OnDeath;
	public event Action OnResurrection;
	public static event Action<InfoAboutDeathUnit> GlobalOnDeath;
	public static event Action<float> GlobalTakeDamage;
	public event Action<HealthController> CommonChange;
	public event Action<int, int> OnChangeArmor;
	public event Action<int, int> OnChangeHealth;
	public event Action<int> TakenDamage;
	#endregion

	/// <summary>
	/// Setting HP to 0 while alive raises OnDeath, then GlobalOnDeath. A positive HP while isLived
	/// is false raises OnResurrection, including the first time HP is set on a unit that starts
	/// with isLived false.
	/// </summary>
	void OnCheckedDeath()
	{
		if (_healthPoints == 0)
		{
			if (isLived)
			{
				isLived = false;
				if (OnDeath != null)
					OnDeath(this.gameObject);
				if (GlobalOnDeath != null)
				{
					// Killer is the source of the last TakeDamage call and may be null.
					infoDeath.Killer = lastDmgSource;
					GlobalOnDeath(infoDeath);
				}
			}
		}
		else 
		{
			if (!isLived)
			{
				isLived = true;
				if (OnResurrection != null)
					OnResurrection();
			}
		}
	}

	#region PublicProperties
	int _healthPoints = 0;
	/// <summary>
	/// Out-of-range values are clamped, for example -5 to 0 and 120 to 100 when Health is 100.
	/// Setting the current value again raises no event.
	/// </summary>
	void OnHP(int value)
	{
		if (value < 0)
		{
			value = 0;
		}
		else if (value > Health)
		{
			value = Health;
		}
		if (value != _healthPoints)
		{
			_healthPoints = value;
			if (OnChangeHealth != null)
				OnChangeHealth(_healthPoints, Health);
			if (CommonChange != null)
				CommonChange (this);
		}
	}
	
	public int HP
	{
		get
		{
			return _healthPoints;
		}
		set
		{
			OnHP(value);
			OnCheckedDeath();
		}
	}

	int _armorPoints = 0;
	void OnArmor(int value)
	{
		if (value < 0)
		{
			value = 0;
		}
		else if (value > Armor)
		{
			value = Armor;
		}
		if (value != _armorPoints)
		{
			_armorPoints = value;
			if (OnChangeArmor != null)
				OnChangeArmor(_armorPoints, Armor);
			if (CommonChange != null)
				CommonChange (this);
		}
	}
	
	/// <summary>
	/// Not call CheckOnDeath!
	/// </summary>
	public int ARMOR
	{
		get
		{
			return _armorPoints;
		}
		set
		{
			OnArmor(value);
		}
	}
	#endregion
	//{ Monobehaviour
	void Awake()
	{
            Blood = transform.GetComponentInChildren<ParticleSystem>(true);
		SetBloodColor ();
		if (Blood)
		{
			bloodGo = Blood.gameObject;
			bloodGo.SetActive(false);
		}
		infoDeath = new InfoAboutDeathUnit() { Victim = gameObject, Killer = null };
	}

	void Start()
	{
		if (Blood)
			Blood.startColor = Color.blue;
	}

	void SetBloodColor()
	{
		if (Blood)
			Blood.startColor = Color.blue;
	}
    //} Monobehaviour

    public void SetMaxHP()
    {
        HP = Health;
    }

    public void SetMaxARMOR()
    {
        ARMOR = Armor;
    }

    void OnEnable()
	{
		if (Blood)
		{
			bloodGo.SetActive(false);
		}
	}

	/// <summary>
	/// Устанавливает начальное значение хп-армора в игре.
	/// </summary>
    public void Set_Health_Armor(int hp=-1, int armor=-1)
	{
		// Any hp of 0 or below, including the default -1, means full Health. The default armor of
		// -1 clamps to 0.
		HP = hp > 0 ? hp : Health;
		ARMOR = armor;
	}

	public void TakeDamage(int dmg, bool ignoreArmor = false, GameObject dmgSource = null)
	{
		// Invulnerable or dead units ignore damage entirely. Immortal units still go through the
		// call with the damage zeroed, so TakenDamage fires with 0.
		if (isInvulnerable || !isLived) return;
		dmg = !Immortal ? dmg : 0;
		lastDmgSource = dmgSource;
		// GlobalTakeDamage reports only damage whose source is tagged "Player".
		if (GlobalTakeDamage != null && dmgSource != null && dmgSource.tag == "Player")
			GlobalTakeDamage(dmg);
		if (ignoreArmor)
		{
			OnHP(_healthPoints - dmg);
			if (TakenDamage != null)
				TakenDamage(dmg);
			OnCheckedDeath();
		}
		else 
		{
			int armorBefore = _armorPoints;
			OnArmor(_armorPoints - dmg);
			// With 20 armor, 100 HP and 30 damage, armor drops to 0 and HP to 90. With 10 damage,
			// armor drops to 10 and HP is untouched.
			if (dmg > armorBefore)
			{
				OnHP(_healthPoints - (dmg - armorBefore));
			}
			if (TakenDamage != null)
				TakenDamage(dmg);
			OnCheckedDeath();
		}
		if (Blood)
		{
			bloodGo.SetActive(false);
		}
	}

    public void TakeDamage(int dmg, bool ignoreArmor, Vector3 location)
	{
		// The null source clears lastDmgSource and never raises GlobalTakeDamage. The blood effect
		// is then moved to the hit point.
		TakeDamage (dmg, ignoreArmor, null);
		if (Blood) {
			Blood.transform.position = location;
        }
	}
}
