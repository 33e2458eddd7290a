/*
 * Holds tag-name constants and resolves the Obstacle layer index. NameToLayer returns -1 when that
 * layer is undefined.
 */
using UnityEngine;

public class TagManager {
	public static readonly string spawnArea = "SpawnArea";
	public static readonly string parkingArea = "ParkingArea";
	public static readonly string checkpoint = "checkpoint";

	private static readonly string obstacleLayerName = "Obstacle";
	public static int obstacleLayer {
		get {
			return LayerMask.NameToLayer(obstacleLayerName);
		}
	}
}
