using UnityEngine;

namespace ZombDrive {
	/// <summary>	
	/// This is the player class. It is used to controll the player and its health.
	/// Also this class is used to handle the wear of the tires, the engine and the fuel.
	/// </summary>
	public class ZDGPlayer : MonoBehaviour {

		[HideInInspector]
		public float adrenaline = 0;

		[HideInInspector] public float healthMax;
		[HideInInspector] public float engineMax;
		[HideInInspector] public float tiresMax;
		[HideInInspector] public float fuelMax;

		public float health = 100;
		
		public float engine = 100;

		public float tires = 100;

		[Tooltip("The fuel of the player. If this reaches 0, the game ends")]
		public float fuel = 100;
		
		[Tooltip("The speed of the player, how fast it moves player")]
		public float speed = 10;

		public float adrenalineModeSpeed = 25;

		[Tooltip("How quickly the player changes direction from left to right and back")]
		public float turnSpeed = 100;

		[Tooltip("The maximum angle to which the player can turn. This is both for right and left directions")]
		public float turnRange = 30.0f;

		// Death
		public GameObject explosionEffect;
		public GameObject lights;
		[HideInInspector]
		public GameObject deathInstance;
		public GameObject engineFire;

		public ZDGGameController zdgGameController;
		public PlaySoundInPlayersPlace playSoundInPlayersPlace;
		public HeliCamController heliCamController;

		public GameObject activeCamera;
		public Animation cameraAimation;

		public GameObject tireCamera;
		public GameObject engineCamera;
		public GameObject armorCamera;
		public GameObject fuelCamera;

		// Zombie vans
		public GameObject car1;
		public GameObject car1DeathEffect;
		public GameObject car2;
		public GameObject car2DeathEffect;
		public GameObject car3;
		public GameObject car3DeathEffect;
		public GameObject car4;
		public GameObject car4DeathEffect;
		public GameObject car5;
		public GameObject car5DeathEffect;
		public GameObject car6;
		public GameObject car6DeathEffect;

		[HideInInspector]
		public bool useSpecialDeathCamera = true;

		/// <summary>
		/// Distance thresholds for the next wear step; each starts at one wear interval and moves
		/// up by one interval after every step.
		/// </summary>
		int tireWearDistanceCounter;
		int engineWearDistanceCounter;

		void Start () {

			// The collider center is shared by every car; only its size is set per car below.
			GetComponent<BoxCollider>().center = new Vector3(0, 0.3664895f, 0.08254623f);
			// Unknown ids fall back to car1's model and collider, matching the car1 fallback in
			// Die.
			switch (GameController.instance.selectedCarId)
			{
				case "car1":
				// Spawns the model as a child placed by its local offset from the player rather
				// than its world position.
				Instantiate(car1, this.transform, false);
				GetComponent<BoxCollider>().size = new Vector3(0.9f, 0.8550909f, 1.765087f);
				break;
				case "car2":
				GetComponent<BoxCollider>().size = new Vector3(0.9f, 0.8550909f, 1.765087f);
				Instantiate(car2, this.transform, false);
				break;
				case "car3":
				GetComponent<BoxCollider>().size = new Vector3(0.8f, 0.8550909f, 1.765087f);
				Instantiate(car3, this.transform, false);
				break;
				case "car4":
				GetComponent<BoxCollider>().size = new Vector3(1, 0.8550909f, 2.4f);
				Instantiate(car4, this.transform, false);
				break;
				case "car5":
				GetComponent<BoxCollider>().size = new Vector3(1.3f, 0.8550909f, 2.8f);
				Instantiate(car5, this.transform, false);
				break;
				case "car6":
				GetComponent<BoxCollider>().size = new Vector3(1.5f, 0.8550909f, 3.3f);
				Instantiate(car6, this.transform, false);
				break;
				default:
				GetComponent<BoxCollider>().size = new Vector3(0.9f, 0.8550909f, 1.765087f);
				Instantiate(car1, this.transform, false);
				break;
			}

			// Player plays the engine sound
			zdgGameController.gameplayMusic.PlayCarMotorSound();

			// Setting the distance counters
			tireWearDistanceCounter = GameController.instance.tireWearDistance;
			engineWearDistanceCounter = GameController.instance.engineWearDistance;

			// Starting car failures events
			CarFailures();
		}

		/// <summary>
		/// Subtract from the tires and the engine depending on the upgrades
		/// </summary>
		public void CarFailures ()
		{
			if (!GameController.instance.isChapterMode)
			{
				// Checks every half second, starting at once; chapter mode gets no wear or fuel
				// loss.
				InvokeRepeating("CarFailuresInvoke", 0, 0.5f);
			}
		}

		/// <summary>
		/// This is the invoked method, that reduces tires, engine and fuel
		/// </summary>
		void CarFailuresInvoke ()
		{
			// Nothing wears or burns fuel while stopped or in adrenaline mode.
			if (zdgGameController.moveForward && !zdgGameController.adrenalineModeIsOn)
			{
				// Half the consumption per half-second tick, so the consumption is a per-second
				// rate: with 4, fuel drops 2 per tick and 4 per second.
				fuel -= GameController.instance.GetFuelConsumption() / 2.0f;

				// Only one wear step per tick; if distance passes several intervals at once, the
				// counter catches up by one interval each half second.
				if (zdgGameController.drivenDistance >= tireWearDistanceCounter)
				{
					tires -= GameController.instance.GetTireConsumption();
					tireWearDistanceCounter += GameController.instance.tireWearDistance;
				}

				if (zdgGameController.drivenDistance >= engineWearDistanceCounter)
				{
					engine -= GameController.instance.GetEngineConsumption();
					engineWearDistanceCounter += GameController.instance.engineWearDistance;
				}

				// Only one failure fires, checked in the order fuel, engine, tires; each handler
				// cancels this repeat, so no further checks run after it.
				if (health > 0)
				{
					if (fuel <= 0)
					{
						OutOFFuel();
					}
					else if (engine <= 0)
					{
						FailedEngine();
					}
					else if (tires <= 0)
					{
						BlowTires();
					}
				}
			}
		}

		/// <summary>
		/// Deactivates the player and creates the required effects.
		/// </summary>
		public void Die ()
		{
			// Stops the wear checks so no failure camera can start after death.
			CancelInvoke("CarFailuresInvoke");
			zdgGameController.gameplayMusic.StopMusic();

			// If the level is from the view of the helicopter
			if (zdgGameController.isHeliView)
			{
				heliCamController.GetComponent<UnityStandardAssets.ImageEffects.Grayscale>().enabled = true;
				heliCamController.movementSpeed = 1;

				// Play regular ambient sounds and music
				zdgGameController.gameplayMusic.PlayRegularSounds();
			}

			// Stop the player audio source
			zdgGameController.gameplayMusic.StopPlayerAudioSource();
			switch (GameController.instance.selectedCarId)
			{
				case "car1":
				deathInstance = Instantiate(car1DeathEffect, this.transform.position, this.transform.rotation);
				break;
				case "car2":
				deathInstance = Instantiate(car2DeathEffect, this.transform.position, this.transform.rotation);
				break;
				case "car3":
				deathInstance = Instantiate(car3DeathEffect, this.transform.position, this.transform.rotation);
				break;
				case "car4":
                deathInstance = Instantiate(car4DeathEffect, this.transform.position, this.transform.rotation);
				break;
				case "car5":
				deathInstance = Instantiate(car5DeathEffect, this.transform.position, this.transform.rotation);
				break;
				case "car6":
				deathInstance = Instantiate(car6DeathEffect, this.transform.position, this.transform.rotation);
				break;
				default:
				deathInstance = Instantiate(car1DeathEffect, this.transform.position, this.transform.rotation);
				break;
			}

			// The effects are created before the player is deactivated, at its last position and
			// rotation.
			Instantiate(explosionEffect, this.transform.position, this.transform.rotation);
			this.gameObject.SetActive(false);

			// The WASTED shot plays only when no special death camera has taken over and the level
			// is not in heli view.
			if (!zdgGameController.specialDeathCamera)
			{
				if (!zdgGameController.isHeliView)
				{
	 				zdgGameController.mainCameraTransform.GetComponent<UnityStandardAssets.ImageEffects.Grayscale>().enabled = true;
 					cameraAimation.Play("WASTED");
				}
			}
		}
	
		public void LightsEnabled (bool areEnabled)
		{
			lights.SetActive(areEnabled);
		}

		/// <summary>
		/// Changes the turn speed and turn range since the tires are broken. Also plays the needed sounds.
		/// It activates the blow tires camera
		/// </summary>
		public void BlowTires ()
		{
			CancelInvoke("CarFailuresInvoke");
			zdgGameController.gameplayMusic.StopMusic();
			zdgGameController.gameplayMusic.PlayFlatTireClip();
			// A wider range with much slower turning makes steering sluggish after the tires blow.
			turnRange = 50;
			turnSpeed = 7;
			zdgGameController.tiresBlowed = true;
			zdgGameController.TireBlowEffects();

			// Switch cameras to the tire blow camera
			activeCamera.SetActive(false);
			tireCamera.SetActive(true);
			cameraAimation.Play("TYRE-UPGRADE");

			if (GameController.instance.tireUpgradeLevel == 1 && !GameController.instance.HasToShowUpgradeTip("tires"))
			{
				GameController.instance.AddShownUpgradeTip("tires");
			}
		}

		/// <summary>
		/// Sets the fuel to 0. Also plays the needed sounds.
		/// It activates the out of fuel camera
		/// </summary>
		public void OutOFFuel () {
			CancelInvoke("CarFailuresInvoke");
			zdgGameController.gameplayMusic.StopMusic();
			zdgGameController.gameplayMusic.PlayOutOfFuelClip();
			// The last tick can leave fuel below zero, so it is set to exactly 0 here.
			fuel = 0;

			// Switch cameras to the out of fuel camera
			activeCamera.SetActive(false);
			fuelCamera.SetActive(true);
			cameraAimation.Play("FUEL-STAGE-1");

			if (GameController.instance.fuelTankUpgradeLevel == 1 && !GameController.instance.HasToShowUpgradeTip("fuelTank"))
			{
				GameController.instance.AddShownUpgradeTip("fuelTank");
			}
		}

		/// <summary>
		/// Marks the engine as failed and starts the engine fire after a delay. Also plays the needed sounds.
		/// It activates the failed engine camera.
		/// </summary>
		public void FailedEngine () {
			CancelInvoke("CarFailuresInvoke");
			zdgGameController.gameplayMusic.StopMusic();
			zdgGameController.gameplayMusic.PlayFailedEngineClip();
			// The fire appears five seconds after the failure, not at once.
			Invoke("StartEngineFire", 5);
			zdgGameController.failedEngine = true;
			zdgGameController.FailedEngineEffects();

			// Switch cameras to the failed engine camera
			activeCamera.SetActive(false);
			engineCamera.SetActive(true);
			cameraAimation.Play("ENGINE-UPGRADE");

			if (GameController.instance.engineUpgradeLevel == 1 && !GameController.instance.HasToShowUpgradeTip("engine"))
			{
				GameController.instance.AddShownUpgradeTip("engine");
			}
		}

		/// <summary>
		/// Handles a failed armor: activates the armor failed camera and applies the maximum damage
		/// </summary>
		public void FailArmor () {
			CancelInvoke("CarFailuresInvoke");
			zdgGameController.gameplayMusic.StopMusic();

			// Switch cameras to the armor failed camera
			if (!zdgGameController.isHeliView )
			{
				// The armor camera runs only outside heli view and when useSpecialDeathCamera is
				// set; setting specialDeathCamera keeps Die from playing the WASTED shot.
				if (useSpecialDeathCamera)
				{
					zdgGameController.specialDeathCamera = true;
					activeCamera.SetActive(false);
					armorCamera.SetActive(true);
					cameraAimation.Play("SPECIAL-EVENT-1");
				}
			}

			// Damage comes after the camera switch, so the special camera flag is already set if
			// this damage ends the run.
			zdgGameController.ChangeHealth(ZDGTouchable.ObjectType.MaxDamage);
			if (GameController.instance.shieldUpgradeLevel == 1 && !GameController.instance.HasToShowUpgradeTip("shield"))
			{
				GameController.instance.AddShownUpgradeTip("shield");
			}
		}

		void StartEngineFire () {
			engineFire.SetActive(true);
		}
	}
}
