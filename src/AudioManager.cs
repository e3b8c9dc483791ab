/*
 * Holds three audio sources assigned in the scene and plays one on request, so other scripts can
 * trigger laser, explosion and power-up sounds by method call.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
   [SerializeField] private AudioSource laserAudio;
   [SerializeField] private AudioSource explosionAudio;
   [SerializeField] private AudioSource powerUpAudio;
   private void Start()
   {
      
   }
   
   private void Update()
   {
      
   }
   
   public void PlayLaserShotAudio()
   {
      laserAudio.Play();
 }
   
   public void PlayExplosionAudio()
   {
      explosionAudio.Play();
   }
   
   public void PlayPowerUpAudio()
   {
      powerUpAudio.Play();
   }
}
