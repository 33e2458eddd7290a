/*
 * Reacts to a vehicle's physics events and manages its engine sound and respawn. A trigger with
 * the checkpoint tag is offered to ParkingArea. A hit on the obstacle layer plays the crash sound
 * and may show Continue, and if the obstacle carries CollisionRespawn it records where to
 * reappear. RespawnAfterContinue later consumes that record, so it only acts after such a
 * collision.
 */
using UnityEngine;

public class BaseVehicle : MonoBehaviour
{
	public float speed = 0;
	public float minParkingSpeed = 1.0f;
	
	public AudioSource engineSound;
	public AudioSource crashSound;
	
	protected bool respawnAfterContinue = false;
	protected CollisionRespawn.RespawnTypes respawnPlace = CollisionRespawn.RespawnTypes.spawnPoint;
		
	public void SoundOff()
	{	
		engineSound.mute = true;
	}
	
	public void SoundOn()
	{		
		// Unmuting restores the player's FX setting instead of forcing sound on.
		engineSound.mute = SingletonBehaviour<GameManager>.instance.settings.muteFX;
	}
	
	public void RespawnAfterContinue()
	{
		// Only an obstacle with CollisionRespawn sets this flag; for the checkpoint type the flag
		// is just cleared here and the vehicle is not moved.
		if(respawnAfterContinue)
		{
			if(respawnPlace == CollisionRespawn.RespawnTypes.spawnPoint)
			{
				Stop();
				rigidbody.MovePosition(SingletonBehaviour<VehicleManager>.instance.spawnPoint.position);
				
				// The transform is also set directly because MovePosition takes effect at the next
				// physics step and carries no rotation.
				transform.position = SingletonBehaviour<VehicleManager>.instance.spawnPoint.position;
				transform.rotation = SingletonBehaviour<VehicleManager>.instance.spawnPoint.rotation;
			}
			
			respawnAfterContinue = false;
		}
	}
	
	public void Stop()
	{
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
	}
	
	public virtual bool MostlyStopped()
	{
		return false;
	}
	
	void OnTriggerEnter (Collider other){
		if (other.tag == TagManager.checkpoint) {
			// The checkpoint is hidden only when ParkingArea accepts it, so a rejected one can
			// still be hit later.
			if (SingletonBehaviour<ParkingArea>.instance.TryToCheckPoint(other.transform)) {
				other.gameObject.SetActive(false);
			}
		}
	}

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == TagManager.obstacleLayer)
        {
            if (collision.gameObject.GetComponent<CollisionRespawn>() != null)
            {
                // Obstacles with CollisionRespawn pick where the vehicle reappears after Continue.
                respawnAfterContinue = true;
                respawnPlace = collision.gameObject.GetComponent<CollisionRespawn>().respawnType;
            }
            if (!SingletonBehaviour<GameManager>.instance.settings.muteFX)
                crashSound.Play();

            // In baby mode crashes play the sound but don't offer Continue.
            if (SingletonBehaviour<GameManager>.instance.selectedMode != GameManager.GameModes.baby)
            {
                SingletonBehaviour<GUIController>.instance.ShowContinue();
            }
        }
    }
}
