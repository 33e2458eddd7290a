/*
 * Singleton component with no members beyond the inherited instance lookup.
 */
using UnityEngine;

public class GameCenterController : SingletonBehaviour<GameCenterController> {
}
