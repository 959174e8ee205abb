/*
 * Test listener that records the latest score, combo and armor change from its event interfaces.
 * Damage and recovery share fromA and toA, so the last event wins, and combo-level changes are
 * ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TestGamsStatusReciever : MonoBehaviour,IScoreChangedEvent ,IComboChangedEvent,IDamageEvent,IRecoverArmorEvent
{
	public long score;
	public int combo;
	public float fromA;
	public float toA;

	public void OnScoreChanged(long score)
	{
		this.score = score;
    }

    public void OnComboChanged(int combo)
    {
		this.combo = combo;
    }

	public void OnComboLevelChanged(int combo, int level, int scoreMultiply)
	{
	}

	public void OnDamage(float from, float to)
    {
		fromA = from;
		toA   = to;
    }

    public void OnRecoverArmor(float from, float to)
    {
		fromA = from;
		toA = to;
    }
}
