using UnityEngine;
using System.Collections;

/// <summary>
/// Muzzle and projectile effects; stopped on wake so they play only when Shot is called.
/// </summary>
public class TankShot : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem shotEffect;

    [SerializeField]
    private ParticleSystem Ammunition;

    void Awake()
    {
        shotEffect.Stop();
        Ammunition.Stop();
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Coroutine form to fit StartCoroutine; it finishes in one step.
    /// </summary>
    public IEnumerator Shot()
    {
        Ammunition.Play();
        shotEffect.Play();
        yield break;
    }
}
