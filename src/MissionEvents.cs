/*
 * Declares receiver interfaces for mission events. Each derives from IEventSystemHandler, so a
 * component can implement several of them and take part in Unity's event-system dispatch. The
 * interfaces carry only method signatures; what each call means depends on the code that sends it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// Mission events delivered by GameStatus.Execute<T> to the receivers it knows.

public interface IPauseEvent : IEventSystemHandler
{
	void OnPause(bool pause);
}

public interface IWeaponSelectedEvent : IEventSystemHandler
{
	void OnWeaponSelected(WeaponMasterRecord oldWeapon, WeaponMasterRecord newWeapon);
}

public interface IScoreChangedEvent : IEventSystemHandler
{
	void OnScoreChanged(long score);
}

public interface IComboChangedEvent : IEventSystemHandler
{
	void OnComboChanged(int combo);
	/// <summary>
	/// OnComboChanged carries only the count; this call also carries the combo level and its
	/// multiplier.
	/// </summary>
	void OnComboLevelChanged(int combo, int level, int multiply);
}

public interface IDamageEvent : IEventSystemHandler
{
	/// <summary>
	/// The two floats are the value before and after the change, so a receiver can compare them;
	/// armour recovery and energy use the same from/to pair.
	/// </summary>
	void OnDamage(float from, float to);
}

public interface IRecoverArmorEvent : IEventSystemHandler
{
	void OnRecoverArmor(float from, float to);
}

public interface IRecoverEnergyEvent : IEventSystemHandler
{
	/// <summary>
	/// Besides the before and after energy, two flags report whether this is an emergency charge
	/// and whether the charge has ended.
	/// </summary>
	void OnRecoverEnergy(float from, float to, bool emargencyCharge, bool chargeEnd);
}

public interface IConsumeEnergyEvent : IEventSystemHandler
{
	void OnConsumeEnergy(float from, float to);
}

public interface IMutekiEvent : IEventSystemHandler
{
	void OnMuteki(float time, int index);
}

public interface IMaterialChangedEvent : IEventSystemHandler
{
	void OnMaterialChanged(Material[] materials);
}

public interface IStateChangedEvent : IEventSystemHandler
{
	void OnStateChanged(GameStates oldState, GameStates newState);
}

public interface IGetItemEvent : IEventSystemHandler
{
	void OnGetItem(ItemTypes itemType, Vector3 worldPos, int param);
}

public interface IShowUIEvent : IEventSystemHandler
{
	void OnShowUI(bool show);
}

public interface IShootUpTimeEvent : IEventSystemHandler
{
	void OnStartShootUpTime();
	void OnShootUpTime(float time);
	void OnShootUpTimeKill(int killCount, int rewards);
	void OnEndShootUpTime(int killCount);
}

public interface IMissionClearEvent : IEventSystemHandler
{
	void OnMissionClear();
	void OnMissionEnd();
}

public interface IMissionFailedEvent : IEventSystemHandler
{
	void OnMissionFailed();
}
