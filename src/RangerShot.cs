/*
 * Switches a shot effect by driving this particle system together with the first entry of the shot
 * manager's nomalShotObj list. The particle lights module follows UseLight each frame.
 */
using UnityEngine;

public class RangerShot : MonoBehaviour
{
    [SerializeField]
    private Transform shotPos;
    [SerializeField]
    private RangerNomalShotManager shotmanager;
    [SerializeField]
    ParticleSystem ps;
    private ParticleSystem.LightsModule psLight;
    private bool useLight;
    public bool UseLight
    {
        get  {  return useLight; }
        set { useLight = value; }
    }
    private ParticleSystem bulltePs;

    void Start()
    {
        ps.Stop();
        psLight = ps.lights;
    }

    void Update()
    {
        // Writes only on change rather than every frame.
        if (psLight.enabled != useLight)
        {
            psLight.enabled = useLight;
        }
    }

    public void Shot()
    {
        // The head entry's playing state acts as the switch, so repeated Shot calls don't restart
        // a running effect.
        if (!shotmanager.nomalShotObj[0].GetComponent<ParticleSystem>().isPlaying)
        {
            ps.Play();
            shotmanager.nomalShotObj[0].SetActive(true);
            shotmanager.nomalShotObj[0].GetComponent<ParticleSystem>().Play();
        }
    }

    public void StopShot()
    {
        // The list is checked for entries before its head is read.
        if (shotmanager.nomalShotObj.Count > 0)
        {
            if (shotmanager.nomalShotObj[0].GetComponent<ParticleSystem>().isPlaying)
            {
                ps.Stop();
                shotmanager.nomalShotObj[0].SetActive(false);
                shotmanager.nomalShotObj[0].GetComponent<ParticleSystem>().Stop();
            }
        }
    }

}
