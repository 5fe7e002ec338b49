/*
 * Destroys its own GameObject delayTime seconds after Awake, reading delayTime only once.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    public float delayTime;

    void Awake()
    {
        Invoke("DestroySelf", delayTime);
    }

    void DestroySelf()
    {
        Destroy(this.gameObject);
    }
}
