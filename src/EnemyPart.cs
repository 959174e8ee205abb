/*
 * Runs a detached enemy part that counts down a randomized lifetime and then removes itself with
 * effects. Awake stores the first child's starting local position, and Reset later restores it so
 * the part can be reused. Reset must run before Update because Update needs the manager and camera
 * that Reset sets. When the timer ends or the part is off screen, Update plays its particles and
 * sound, hands the part back to the manager through DestroyPart, and shakes the camera.
 */
using UnityEngine;

public class EnemyPart : MonoBehaviour
{
   // Base time until the part disappears.
   private const float disappearTime = 3.0f;

   [SerializeField]
	private UnityEngine.ParticleSystem particle;

	[SerializeField]
	private int particleEmitSoundID;
	
	// Particles.
	[SerializeField]
	private UnityEngine.ParticleSystem[] particles = new UnityEngine.ParticleSystem[0];
	
	[SerializeField]
	private UnityEngine.Transform[] particlePoints= new UnityEngine.Transform[0];

    [SerializeField]
    private bool doNotChangeMaterial;

    // Timer.
	private float time;

   // Left-time of camera vibration.
   private float cameraVibration;
   
   // Initial local position of the child.
   private Vector3 pos;

   // Manager.
   private EnemyPartsManager manager;

   // Main camera.
   private ShootingEngine.CameraObject cameraObject;

    public bool DoNotChangeMaterial
    {
        get
        {
            return doNotChangeMaterial;
        }
    }

    public void Init()
    {
        gameObject.SetActive(false);
    }

    void Awake()
    {
        // Reset needs at least one child, and the first child must not have moved yet when this
        // runs.
        this.pos = transform.GetChild(0).localPosition;
    }

    public void Reset(EnemyPartsManager manager, float cameraVibration)
    {
        this.manager = manager;
        this.cameraVibration = cameraVibration;
        // First child transform.
        Transform child = this.transform.GetChild(0);

        // It is reset by the localPosition. 
        child.localPosition = pos;
        // The rotation goes back to identity so a reused part starts upright.
        child.localRotation = Quaternion.identity;

        // Initialize the timer. (random)
        this.time = disappearTime + UnityEngine.Random.Range(0.0f, 2.0f);

        // The lifetime is 3 to 5 seconds, for example 3.0 + 1.2 = 4.2 seconds.
        this.cameraObject = UiUtil.Find("MissionCommon:EnemyTimeManager/Camera").GetComponent<ShootingEngine.CameraObject>();
    }

    void Start()
    {
    }

    void Update()
    {
        this.time -= UnityEngine.Time.deltaTime;

        // Time has elapsed, or it has become invisible.
        if (this.time < 0.0f || !GetComponentInChildren<Renderer>().isVisible)
        {
            // This also fires as soon as no child renderer is visible, even if time is left.
            bool emited = false;
            
            if (particle != null)
            {
                particle.transform.position = transform.GetChild(0).position;
                particle.transform.localScale = Vector3.one;
                particle.Play();
                emited = true;
            }

            // Particle of delete.
			if(particles != null) {

                for (int i = 0; i < particles.Length; i++)
                {
                    particles[i].transform.position = particlePoints[i].position;
                    particles[i].transform.localScale = particlePoints[i].localScale;
                    particles[i].Play();
                    emited = true;
                }
			}

            if (emited == true)
            {
                // A sound ID of 0 means no sound, and the sound plays only when at least one
                // particle system started.
                if (this.particleEmitSoundID != 0)
                    SoundManager.Instance.Play(this.particleEmitSoundID);
            }

            // Destroyed.
            manager.DestroyPart(this);

            // Camera vibration.
            if (this.cameraVibration > 0.0f)
            {
               // The same amount goes in as the first argument and as every axis of the vector.
               this.cameraObject.ShakeCamera(this.cameraVibration, Vector3.one * this.cameraVibration);
            }
        }
    }
}
