/*
 * A radiation zone that feeds ScreenGlitch.power while a collider stays in its trigger. Particles
 * play on enter and stop on exit. hit is set by particle collisions and cleared every LateUpdate.
 * While hit is set, the glitch eases toward strength times power and a pop repeats faster nearer
 * the centre. Otherwise the glitch eases toward a fifth of that value.
 */
using UnityEngine;

public class Radiation : MonoBehaviour
{
    private Transform thisTrans;
    private SphereCollider thisCollider;
    private BoxCollider thisBox;
    [SerializeField]
    private float power;
    [SerializeField]
    private AudioSource pop;
    private ParticleSystem thisParticle;
    public bool hit;
    private float nT;
    private float cPower;
    void Start()
    {
        thisTrans = transform;
        thisCollider = GetComponent<SphereCollider>();
        thisBox = GetComponent<BoxCollider>();
        thisParticle = GetComponent<ParticleSystem>();
        thisParticle.Stop();
    }

    // Update is called once per frame
    void Update()
    {
        cPower = Mathf.Lerp(cPower, 0, Time.deltaTime);
    }
    private void OnTriggerEnter(Collider other)
    {
        thisParticle.Play();
    }
    private void OnTriggerExit(Collider other)
    {
        thisParticle.Stop();
    }
    private void OnTriggerStay(Collider other)
    {
        float d = Vector3.Distance(thisTrans.position, other.transform.position);
        float strength = 0;
        if (thisCollider != null)
        {
            // Strength falls from 1 at the centre to 0 at the scaled radius, 0 beyond. For example,
            // radius 5 at distance 2 gives 0.6. A box collider always gives full strength.
            strength = Mathf.Max(0, 1 - d / (thisCollider.radius * Mathf.Max(thisTrans.lossyScale.x, thisTrans.lossyScale.y, thisTrans.lossyScale.z)));
        } else
        {
            strength = 1;
        }
        if (hit)
        {
            cPower = Mathf.Lerp(cPower, power, Time.deltaTime);
            ScreenGlitch.power = Mathf.Lerp(ScreenGlitch.power, strength * power, Time.deltaTime * 10f);

            if (Time.time > nT)
            {
                // The interval shrinks with strength. With power 1, full strength gives 0.02 to
                // 0.2 seconds and zero strength gives 1.02 to 1.2 seconds.
                nT = Time.time + Random.Range(power + 0.02f, power + 0.2f) - strength * power;
                pop.PlayOneShot(pop.clip);
            }
        } else
        {
            ScreenGlitch.power = Mathf.Lerp(ScreenGlitch.power, strength * power * 0.2f, Time.deltaTime);
        }
    }
    void OnParticleCollision(GameObject other)
    {
        hit = true;
    }
    private void LateUpdate()
    {
        hit = false;
    }
}
