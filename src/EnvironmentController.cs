/*
 * Keeps the ground endless by leapfrogging two pieces forward as the player passes them, with a
 * separate pair used while adrenaline mode is on. LateUpdate compares the player's z with the
 * active piece and calls RepeatGround, which moves that piece 80 units ahead, reapplies fence
 * visibility through CheckFences, and makes the other piece active. CheckGroundOnGameEnd stops
 * this loop and may pull a piece back behind a stalled player; ResumeGroundRepeat restarts the
 * loop.
 */
using UnityEngine;

namespace ZombDrive
{
	public class EnvironmentController : MonoBehaviour
	{
		public ZDGGameController zdgGameController;
		public Transform repeatingBaseGround1;
		public Transform repeatingBaseGround2;
		public Transform adreanlineLevelGround1;
		public Transform adreanlineLevelGround2;
		/// <summary>
		/// Read from the controller's player object in Start, so that object must already be
		/// assigned when Start runs.
		/// </summary>
		private Transform playerTransform;
		private Transform activeRepeatingBaseGround;
		private Transform adrenalineActiveRepeatingBaseGround;
		/// <summary>
		/// Tracks which of the two normal pieces is active; every move flips it so the pieces
		/// alternate.
		/// </summary>
		private bool firstRepeatingBaseGroundActive;
		private bool adrenalineFirstRepeatingBaseGroundActive;
		/// <summary>
		/// Half of the 80-unit jump each piece makes; both distances are set to 40 in Start, not in
		/// the inspector.
		/// </summary>
		private float groundRepeatDistance;
		private float adrenalineGroundRepeatDistance;
		public bool checkFences = true;
		/// <summary>
		/// CheckGroundOnGameEnd clears this to freeze ground repeating, and it stays cleared until
		/// ResumeGroundRepeat sets it again.
		/// </summary>
		private bool runLateUpdate = true;

		private void Start()
		{
			this.playerTransform = zdgGameController.playerObject.transform;
			this.groundRepeatDistance = 40f;
			this.adrenalineGroundRepeatDistance = 40f;
			this.activeRepeatingBaseGround = repeatingBaseGround1;
			this.adrenalineActiveRepeatingBaseGround = adreanlineLevelGround1;
			this.firstRepeatingBaseGroundActive = true;
			this.adrenalineFirstRepeatingBaseGroundActive = true;
			// The first fence check applies to repeatingBaseGround1 at its starting position.
			if (checkFences)
			{
				CheckFences();
			}
		}

		public void ResumeGroundRepeat()
		{
			this.runLateUpdate = true;
		}

		public void CheckGroundOnGameEnd()
		{
			// Repeating stays off after this call whether or not any piece is moved.
			runLateUpdate = false;
			float playerPos = playerTransform.position.z;
			// A piece is pulled back only when the player is behind the active piece and the run
			// ended through empty fuel or a failed engine.
			if (playerPos < activeRepeatingBaseGround.position.z)
			{
				if (zdgGameController.playerObject.fuel <= 0 || zdgGameController.failedEngine)
				{
					Debug.Log("move ground on end (activeRepeatingBaseGround.name): " + activeRepeatingBaseGround.name);
					Debug.Log("firstRepeatingBaseGroundActive: " + firstRepeatingBaseGroundActive);
					// Unlike RepeatGround, this swaps to the other piece first and then moves that
					// piece back 80 units. For example, with the active piece at 80 and the other
					// at 120, the other piece ends up at 40 and becomes active.
					if (this.firstRepeatingBaseGroundActive)
					{
						this.firstRepeatingBaseGroundActive = false;
						this.activeRepeatingBaseGround = repeatingBaseGround2;
					}
					else
					{
						this.firstRepeatingBaseGroundActive = true;
						this.activeRepeatingBaseGround = repeatingBaseGround1;
					}
					this.activeRepeatingBaseGround.position -= Vector3.forward * (this.groundRepeatDistance * 2f);
					if (checkFences)
					{
						CheckFences();
					}
				}
			}
		}

		/// <summary>
		/// Shows all eight fence parts and both dunes on the active piece, then hides a fixed
		/// subset for particular z positions. The comparisons use exact float equality, so a rule
		/// fires only when the piece's z lands exactly on that value; at any other z everything
		/// stays shown.
		/// </summary>
		private void CheckFences()
		{
			RepeatingBaseGroundController activeRepeatingBaseGroundController = activeRepeatingBaseGround.gameObject.GetComponent<RepeatingBaseGroundController>();
			activeRepeatingBaseGroundController.ShowLongFenceLeftPart1(true);
			activeRepeatingBaseGroundController.ShowLongFenceLeftPart2(true);
			activeRepeatingBaseGroundController.ShowLongFenceLeftPart3(true);
			activeRepeatingBaseGroundController.ShowLongFenceLeftPart4(true);
			activeRepeatingBaseGroundController.ShowLongFenceRightPart1(true);
			activeRepeatingBaseGroundController.ShowLongFenceRightPart2(true);
			activeRepeatingBaseGroundController.ShowLongFenceRightPart3(true);
			activeRepeatingBaseGroundController.ShowLongFenceRightPart4(true);
			activeRepeatingBaseGroundController.ShowDuneLeft(true);
			activeRepeatingBaseGroundController.ShowDuneRight(true);
			if (activeRepeatingBaseGround.position.z == -39f)
			{
				activeRepeatingBaseGroundController.ShowLongFenceLeftPart3(false);
				activeRepeatingBaseGroundController.ShowLongFenceLeftPart4(false);
				activeRepeatingBaseGroundController.ShowLongFenceRightPart3(false);
				activeRepeatingBaseGroundController.ShowLongFenceRightPart4(false);
			}
			if (activeRepeatingBaseGround.position.z == 1f)
			{
				activeRepeatingBaseGroundController.ShowLongFenceLeftPart1(false);
				activeRepeatingBaseGroundController.ShowLongFenceRightPart1(false);
				activeRepeatingBaseGroundController.ShowLongFenceRightPart2(false);
			}
			// At 121 every fence part is hidden, but both dunes stay visible.
			if (activeRepeatingBaseGround.position.z == 121f)
			{
				activeRepeatingBaseGroundController.ShowLongFenceLeftPart1(false);
				activeRepeatingBaseGroundController.ShowLongFenceLeftPart2(false);
				activeRepeatingBaseGroundController.ShowLongFenceLeftPart3(false);
				activeRepeatingBaseGroundController.ShowLongFenceLeftPart4(false);
				activeRepeatingBaseGroundController.ShowLongFenceRightPart1(false);
				activeRepeatingBaseGroundController.ShowLongFenceRightPart2(false);
				activeRepeatingBaseGroundController.ShowLongFenceRightPart3(false);
				activeRepeatingBaseGroundController.ShowLongFenceRightPart4(false);
			}
			if (activeRepeatingBaseGround.position.z == 641f)
			{
				activeRepeatingBaseGroundController.ShowLongFenceLeftPart3(false);
				activeRepeatingBaseGroundController.ShowLongFenceLeftPart4(false);
				activeRepeatingBaseGroundController.ShowLongFenceRightPart3(false);
				activeRepeatingBaseGroundController.ShowLongFenceRightPart4(false);
			}
			// From 681 onward, only right-side fence parts and the right dune are hidden.
			if (activeRepeatingBaseGround.position.z == 681f)
			{
				activeRepeatingBaseGroundController.ShowLongFenceRightPart4(false);
				activeRepeatingBaseGroundController.ShowDuneRight(false);
			}
			if (activeRepeatingBaseGround.position.z == 721f)
			{
				activeRepeatingBaseGroundController.ShowLongFenceRightPart1(false);
			}
			if (activeRepeatingBaseGround.position.z == 801f)
			{
				activeRepeatingBaseGroundController.ShowLongFenceRightPart3(false);
				activeRepeatingBaseGroundController.ShowLongFenceRightPart4(false);
				activeRepeatingBaseGroundController.ShowDuneRight(false);
			}
			if (activeRepeatingBaseGround.position.z == 841f)
			{
				activeRepeatingBaseGroundController.ShowLongFenceRightPart3(false);
				activeRepeatingBaseGroundController.ShowLongFenceRightPart4(false);
				activeRepeatingBaseGroundController.ShowDuneRight(false);
			}
			if (activeRepeatingBaseGround.position.z == 881f)
			{
				activeRepeatingBaseGroundController.ShowLongFenceRightPart1(false);
				activeRepeatingBaseGroundController.ShowLongFenceRightPart2(false);
				activeRepeatingBaseGroundController.ShowLongFenceRightPart3(false);
				activeRepeatingBaseGroundController.ShowLongFenceRightPart4(false);
				activeRepeatingBaseGroundController.ShowDuneRight(false);
			}
			if (activeRepeatingBaseGround.position.z == 921f)
			{
				activeRepeatingBaseGroundController.ShowLongFenceRightPart1(false);
			}
			if (activeRepeatingBaseGround.position.z == 1161f)
			{
				activeRepeatingBaseGroundController.ShowLongFenceRightPart4(false);
				activeRepeatingBaseGroundController.ShowDuneRight(false);
			}
			if (activeRepeatingBaseGround.position.z == 1201f)
			{
				activeRepeatingBaseGroundController.ShowLongFenceRightPart1(false);
				activeRepeatingBaseGroundController.ShowLongFenceRightPart2(false);
				activeRepeatingBaseGroundController.ShowLongFenceRightPart3(false);
			}
		}

		/// <summary>
		/// CheckFences runs before the swap, so it configures the piece that was just moved, not
		/// the one that becomes active.
		/// </summary>
		public void RepeatGround()
		{
			activeRepeatingBaseGround.position += Vector3.forward * (groundRepeatDistance * 2);
			if (checkFences)
			{
				CheckFences();
			}
			if (firstRepeatingBaseGroundActive)
			{
				firstRepeatingBaseGroundActive = false;
				activeRepeatingBaseGround = repeatingBaseGround2;
			}
			else
			{
				firstRepeatingBaseGroundActive = true;
				activeRepeatingBaseGround = repeatingBaseGround1;
			}
		}

		private void LateUpdate()
		{
			if (runLateUpdate)
			{
				if (!this.zdgGameController.adrenalineModeIsOn)
				{
					Vector3 playerTransformPosition = playerTransform.position;
					// Repeats once the player is 30 units past the active piece's z (40 - 10). For
					// example, a piece at 80 moves to 160 when the player passes z 110, and the
					// other piece takes over.
					if (playerTransformPosition.z > activeRepeatingBaseGround.position.z + (groundRepeatDistance - 10))
					{
						RepeatGround();
					}
				}
				else
				{
					Vector3 playerTransformPosition = playerTransform.position;
					// Adrenaline pieces use a 40-unit threshold instead of 30, get new obstacles
					// before each jump, and skip the fence check; the normal pieces are not moved
					// while this mode is on.
					if (playerTransformPosition.z > adrenalineActiveRepeatingBaseGround.position.z + adrenalineGroundRepeatDistance)
					{
						adrenalineActiveRepeatingBaseGround.gameObject.GetComponent<AdrenalineModeObstacleGenerator>().GenerateObstacles();
						adrenalineActiveRepeatingBaseGround.position += Vector3.forward * (adrenalineGroundRepeatDistance * 2);
						if (adrenalineFirstRepeatingBaseGroundActive)
						{
							this.adrenalineFirstRepeatingBaseGroundActive = false;
							this.adrenalineActiveRepeatingBaseGround = adreanlineLevelGround2;
						}
						else
						{
							this.adrenalineFirstRepeatingBaseGroundActive = true;
							this.adrenalineActiveRepeatingBaseGround = adreanlineLevelGround1;
						}
					}
				}
			}
		}
	}
}
