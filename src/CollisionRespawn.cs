/*
 * Marks an obstacle and says where a crashed vehicle reappears after Continue.
 */
using UnityEngine;

public class CollisionRespawn : MonoBehaviour 
{
	public enum RespawnTypes { spawnPoint, checkpoint }
	public RespawnTypes respawnType = RespawnTypes.spawnPoint;
}
