/*
 * Blows an NPC apart and then clears away the debris. On the first Update it schedules the
 * explosion 0.2 s later and disables itself. explode then frees the rigidbodies, shows the
 * renderers, and re-enables Update. From then on, each frame randomly destroys remaining parts,
 * with a chance that grows over time, and the whole object is destroyed once every part is gone.
 */
using UnityEngine;
using System.Collections;

internal class NPCExplosion : MonoBehaviour {

    public Rigidbody[] explodingParts;
    public Renderer[] visualParts;
    public float cleanUpAcceleration = 1f;

    private bool doExplode = true;
    private int partsCount;
    private bool[] partsExisting;

    private int destroyedCount;
    private bool cleanUpExplosion = false;
    private float explosionStartTime;

    private float explosionDelay = 0.2f;

    internal void Awake() {
        // All parts start as existing; the flags stop a destroyed part from being counted twice.
        partsCount = explodingParts.Length;

        partsExisting = new bool[partsCount];
        for (int i = 0; i < partsCount; i++) {
            partsExisting[i] = true;
        }
    }

    internal void Update() {
        if (doExplode) {
            StartCoroutine(timeExplosion());
            doExplode = false;
            // Disabling stops Update until explode turns it back on, while the coroutine keeps
            // running.
            enabled = false;
        }


        if (cleanUpExplosion) {
            // A part goes when 8*rand + t/4 > 8.5, where t is the elapsed time times
            // cleanUpAcceleration. Nothing can go before t = 2. At t = 6 a part needs rand >
            // 0.875, and above t = 34 every part goes at once.
            float cleanUpTime = (Time.time - explosionStartTime) * cleanUpAcceleration;

            for (int i = 0; i < partsCount; i++) {

                if (partsExisting[i]) {
                    float cleanUpChance = 8f * UnityEngine.Random.value + cleanUpTime/4f; 

                    if (cleanUpChance > 8.5f) {

                        Destroy(explodingParts[i].gameObject);

                        partsExisting[i] = false;
                        destroyedCount++;
                        if (destroyedCount == partsCount) {
                            Destroy(this.gameObject);
                        }
                    }


                }

            }
        }

    }

    internal IEnumerator timeExplosion() {
        yield return new WaitForSeconds(explosionDelay);
        explode();
    }

    private void explode() {

        //	Resume physics

        foreach (var part in explodingParts) {
            // The parts start without physics, so only this step lets them fall apart.
            part.isKinematic = false;
            part.useGravity = true;
        }

        foreach (var part in visualParts) {
            part.enabled = true;
        }


        explosionStartTime = Time.time;
        cleanUpExplosion = true;
        enabled = true;

    }
}
