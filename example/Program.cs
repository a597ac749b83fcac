// The start: it plays the host engine's part, building the scene and running it on the stand-in.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static GameObject car;

	public static GameObject camera;

	public static int loads;

	// What the car can meet, laid out along the road; the first four are triggers.
	static readonly string[] contacts = { "Checkpoint1", "Checkpoint2", "plain water", "FinishPoint", "Rock", "Road", "pCube10", "pPlane8" };

	/// <summary>
	/// Builds the scene, lets it run for a second, then meets each argument in turn, printing the
	/// status one frame after the contact and again five seconds later; a name the scene lacks only
	/// prints a note.
	/// </summary>
	public static void Main(string[] args)
	{
		Begin();
		Run(1f);
		foreach (string name in args)
		{
			if (Meet(name))
			{
				Application.RunFrame(0.02f);
				Console.WriteLine(name + ", next frame: " + Status());
				Run(5f);
				Console.WriteLine(name + ", 5 s later: " + Status());
			}
		}
	}

	// Registers the scene as level 0 and loads it, as the engine does at start.
	public static void Begin()
	{
		// Reset here because Build adds one on every build of the level, reloads through LoadLevel
		// included, and Status reports the count.
		loads = 0;
		Application.levels[0] = Build;
		Application.LoadLevel(0);
		// A zero-length frame leaves Time.time where it is; at its end the pending load clears the
		// scene and the coroutines and calls Build.
		Application.RunFrame(0f);
	}

	public static void Build()
	{
		loads++;
		camera = Make("Main Camera");
		camera.AddComponent<CameraFlyScript>();
		car = Make("Car");
		car.AddComponent<Rigidbody>();
		CarCollisionDetection detection = car.AddComponent<CarCollisionDetection>();
		CarBodyCollider body = car.AddComponent<CarBodyCollider>();
		// Both scripts get the same dialog and text objects, each built inactive, so Find and
		// Status see them only once something shows them.
		detection.gameOverDialog = body.gameOverDialog = Make("Game Over Dialog", null, false);
		detection.gameCompleteDialog = body.gameCompleteDialog = Make("Game Complete Dialog", null, false);
		detection.checkPointText = body.checkPointText = Make("Checkpoint Text", null, false);
		detection.Body1 = Make("Body1", car);
		detection.Body2 = Make("Body2", car, false);
		Make("Bottom03", car).AddComponent<Renderer>();
		Make("Flames", car);
		for (int i = 1; i <= 4; i++)
		{
			Make("Wheel" + i, car).AddComponent<WheelCollider>();
		}
		Make("Banner", Make("Level Complete Animation"), false);
		Make("Water Jump Sound").AddComponent<AudioSource>();
		Make("Ding").AddComponent<AudioSource>();
		for (int i = 0; i < contacts.Length; i++)
		{
			GameObject contact = Make(contacts[i]);
			// Contacts sit 10 units apart, from z 10 for Checkpoint1 to z 80 for pPlane8, away
			// from the car at the origin until Meet moves one.
			contact.transform.position = Vector3.forward * (10f * i + 10f);
			// Only Rock and Road are tagged; every other contact, the named meshes included, stays
			// Untagged.
			contact.tag = contacts[i] == "Rock" ? "Hurdle" : contacts[i] == "Road" ? "Ground" : "Untagged";
			contact.AddComponent<Collider>().isTrigger = i < 4;
		}
	}

	static GameObject Make(string name, GameObject parent = null, bool active = true)
	{
		GameObject made = new GameObject(name);
		// Object's implicit bool: a null parent leaves the object at the top of the scene.
		if (parent)
		{
			made.transform.SetParent(parent.transform);
		}
		made.SetActive(active);
		return made;
	}

	// A trigger gets OnTriggerEnter on the car's scripts; any other collider is set against the
	// car's roof, within its 0.1 ray, and gets OnCollisionEnter.
	public static bool Meet(string name)
	{
		// Find sees only active objects still in the scene, so a contact that has been removed or
		// hidden gives false.
		GameObject other = GameObject.Find(name);
		Collider collider = other ? other.GetComponent<Collider>() : null;
		if (!collider)
		{
			Console.WriteLine("The scene has no " + name + " for the car to meet.");
		}
		else if (collider.isTrigger)
		{
			car.SendMessage("OnTriggerEnter", collider);
		}
		else
		{
			other.transform.position = car.transform.position + Vector3.up * 0.55f;
			car.SendMessage("OnCollisionEnter", new Collision { gameObject = other });
		}
		// True only when the contact was found with a collider and a message was sent.
		return collider;
	}

	public static void Run(float seconds)
	{
		// Fixed 0.02 s frames, 50 to the second: Run(1f) gives 50 frames, and a count that is not
		// whole rounds up.
		for (int i = 0; i < seconds * 50f; i++)
		{
			Application.RunFrame(0.02f);
		}
	}

	// What the player would see.
	public static string Status()
	{
		// The shown list keeps this order and holds only the names Find sees, that is, active
		// objects in the scene.
		string[] watched = { "Body1", "Body2", "explosion(Clone)", "Flames", "Banner", "Checkpoint Text", "Game Over Dialog", "Game Complete Dialog" };
		// Null as built; once something assigns a material, its shader and texture names are
		// shown.
		Material bottom = GameObject.Find("Bottom03").GetComponent<Renderer>().material;
		return "checkpoint " + PlayerPrefs.GetInt("Checkpoint", 0) + "; level loads: " + loads
			+ "; shown: " + string.Join(", ", watched.Where(shown => GameObject.Find(shown)))
			+ "; sounds: " + string.Join(", ", new[] { "Ding", "Water Jump Sound" }.Where(sound => GameObject.Find(sound).GetComponent<AudioSource>().isPlaying))
			+ "; wheels on: " + car.GetComponentsInChildren(typeof(WheelCollider)).Count(wheel => ((Collider)wheel).enabled)
			+ "; Bottom03: " + (bottom == null ? "as built" : bottom.shader.name + " " + bottom.mainTexture.name)
			+ "; camera z: " + camera.transform.position.z.ToString("0.##");
	}
}
