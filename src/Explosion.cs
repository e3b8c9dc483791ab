/*
 * Plays the explosion sound on spawn and removes the explosion object after three seconds.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    private void Start()
    {
       Destroy(gameObject, 3f);
       GameObject.Find("AudioManager").GetComponent<AudioManager>().PlayExplosionAudio();
    }

    private void Update()
    {
    }
}
