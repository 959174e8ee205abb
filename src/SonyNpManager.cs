/*
 * A component whose per-frame Update is empty; it holds no state and does nothing.
 */
using UnityEngine;

public class SonyNpManager : MonoBehaviour
{
	public void Update()
	{
	}
}
