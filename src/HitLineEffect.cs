/*
 * Pooled particle effect that is moved to a point, played, tinted, and recycled once its particle
 * system stops.
 */
using UnityEngine;

[RequireComponent(typeof(HitLineEffect))]

public class HitLineEffect : MonoObjectPoolAble
{
    ParticleSystem ps;
    private void Awake()
    {
        ps = GetComponent<ParticleSystem>();
    }
    public void PlayEffect(Vector3 position, Color color)
    {
        transform.position = position;
        ps.Play();
        gameObject.SetActive(true);
        // The main module writes through to the particle system, so setting startColor on this
        // local changes the effect.
        ParticleSystem.MainModule main = ps.main;
        main.startColor =  color;
    }

    // Update is called once per frame
    void Update()
    {
        if (ps.isStopped)
        {
            Recycle();
        }
    }
}
