/*
 * Reacts when particles from this object's particle system hit other objects. Each hit changes the
 * system's gravity, and in one mode the hit also leaves objects at the particle positions on the
 * object that was hit. An object is handled only once, after it is recorded in hasHit. On a
 * successful stick hit with texture off, one object is created for each live particle and parented
 * to the hit object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ParticleCollisionHandler : MonoBehaviour {
    public GameObject spermPrefeb;
    [Range(0f, 1f)]
    public float probability = 0.5f;
    public float normalGravity = 0.01f;
    public float stopGravity = 0.0000001f;

    public Material mat;

    public bool texture = true;

    private List<Transform> stickedParticles = new List<Transform>();
    /// <summary>
    /// This is never cleared, not even in OnEnable, so an object recorded once stays ignored for
    /// the life of this component.
    /// </summary>
    private Dictionary<GameObject, bool> hasHit = new Dictionary<GameObject, bool>();
    public bool happened = false;

    void OnEnable() {
        happened = false;
        Debug.Log("this is on enable ");
    }

    private void OnParticleCollision(GameObject other) {

        if (hasHit.ContainsKey(other)) return;
        Debug.Log("this is onhit " + other.name);
        var particleSystem = GetComponent<ParticleSystem>();
        var main = particleSystem.main;
        float rand = Random.value;
        // Ground hits are always recorded and slow the particles. The random roll is taken on
        // every hit but only matters for stick-tagged objects; a failed roll is not recorded, so
        // the object can try again.
        if (other.CompareTag("ground")) {
            main.gravityModifier = stopGravity;
            hasHit[other] = true;
        } else if (other.CompareTag("stick") && rand < probability) {
            // A stick hit sets normal gravity first. With texture on, gravity is then set to
            // stopGravity, so only the texture-off path leaves gravity normal.
            main.gravityModifier = normalGravity;
            hasHit[other] = true;
            if (!texture) {
                // The buffer is sized to the system's maximum. GetParticles fills it with the live
                // particles and returns how many there are, and that count bounds the loop.
                ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleSystem.main.maxParticles];
                int numParticles = particleSystem.GetParticles(particles);

                for (int i = 0; i < numParticles; i++) {
                    GameObject obj = null;
                    if (spermPrefeb == null) {
                        obj = GameObject.CreatePrimitive(PrimitiveType.Cube);
                        obj.transform.position = particles[i].position;
                    } else {
                        // The clone is set active in case the prefab is stored inactive, and is
                        // then moved to the particle's position.
                        obj = GameObject.Instantiate(spermPrefeb, spermPrefeb.transform.position, spermPrefeb.transform.rotation, transform);
                        obj.SetActive(true);
                        obj.transform.position = particles[i].position;
                    }
                    obj.name = ("StickedParticle");
                    //将这个拷贝体设置为被撞对象的子级
                    obj.transform.parent = other.transform;
                    if (i == numParticles - 1) {
                        Debug.Log("this is world i = " + i + " pos = " + particles[i].position);
                    }
                    if (mat == null) {
                        mat = new Material(Shader.Find("Universal Render Pipeline/Lit"));
                    }
                    stickedParticles.Add(obj.transform);
                    Debug.Log("add new collision data=" + i);
                }
                particleSystem.SetParticles(particles, numParticles);
            } else {
                main.gravityModifier = stopGravity;
            }
        } else {
            main.gravityModifier = normalGravity;
        }
    }

    /// <summary>
    /// Pauses the given system after waitTime seconds.
    /// </summary>
    IEnumerator StopPlay(ParticleSystem ps, float waitTime) {
        yield return new WaitForSeconds(waitTime);
        ps.Pause();
    }
}
