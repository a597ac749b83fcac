/*
 * Handles crash, water, checkpoint and finish events for the car. A collision with a "Hurdle" or
 * "Ground" tagged object swaps Body1 for Body2, disables the wheels and spawns an explosion.
 * Entering water plays a sound. Either way, a stored positive "Checkpoint" pref leads to a scene
 * reload, and otherwise the game-over dialog is shown. Checkpoint triggers save their number and
 * are then destroyed. FinishPoint freezes the car and shows the level-complete dialog after four
 * seconds.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Object = UnityEngine.Object;

[Serializable]
public class CarCollisionDetection : MonoBehaviour
{
	public GameObject gameOverDialog;

	public GameObject gameCompleteDialog;

	public GameObject checkPointText;

	/// <summary>
	/// Shared by the crash and water paths so only the first of them starts a respawn or game-over
	/// coroutine.
	/// </summary>
	public bool carDestroyed;

	public float startY;

	public GameObject Body1;

	public GameObject Body2;

	public virtual void Start()
	{
	}

	public virtual void OnCollisionEnter(Collision collision)
	{
		// Collisions with objects carrying any other tag are ignored.
		if (!collision.gameObject.tag.Equals("Hurdle") && !collision.gameObject.tag.Equals("Ground"))
		{
			return;
		}
		if (!carDestroyed)
		{
			carDestroyed = true;
			// Body1 is hidden and Body2 shown, swapping the intact model for the wrecked one.
			Body1.SetActive(false);
			Body2.SetActive(true);
			foreach (WheelCollider wheelCollider in GetComponentsInChildren(typeof(WheelCollider)))
			{
				wheelCollider.enabled = false;
			}
			GameObject gameObject = Object.Instantiate(Resources.Load("Prefab/explosion", typeof(GameObject))) as GameObject;
			gameObject.transform.position = transform.position;
			gameObject.transform.SetParent(transform);
			if (PlayerPrefs.GetInt("Checkpoint", 0) > 0)
			{
				StartCoroutine(RespawnCar(3f));
			}
			else
			{
				StartCoroutine(ShowGameOverDialog(3f));
			}
		}
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		// These three checks are independent, not else-if, and the finish check does not look at
		// carDestroyed.
		if (other.transform.name.Equals("FinishPoint"))
		{
			GetComponent<Rigidbody>().isKinematic = true;
			GameObject.Find("Level Complete Animation").transform.GetChild(0).gameObject.SetActive(true);
			StartCoroutine(ShowGameCompleteDialog(4f));
		}
		if (other.gameObject.name.Equals("plain water") && !carDestroyed)
		{
			carDestroyed = true;
			GameObject.Find("Water Jump Sound").GetComponent<AudioSource>().Play();
			if (PlayerPrefs.GetInt("Checkpoint", 0) > 0)
			{
				// Water uses a one-second delay where a crash uses three.
				StartCoroutine(RespawnCar(1f));
			}
			else
			{
				StartCoroutine(ShowGameOverDialog(1f));
			}
		}
		if (other.gameObject.name.Contains("Checkpoint"))
		{
			GameObject.Find("Ding").GetComponent<AudioSource>().Play();
			checkPointText.SetActive(true);
			StartCoroutine(HideCheckPointText(1.15f));
			// The checkpoint number is the last character of the trigger's name, so "Checkpoint3"
			// stores 3.
			int checkpoint = UnityBuiltins.parseInt(other.gameObject.name.Substring(other.gameObject.name.Length - 1));
			PlayerPrefs.SetInt("Checkpoint", checkpoint);
			// Destroying the trigger stops it from firing again in this run.
			Object.Destroy(other.gameObject);
		}
	}

	public virtual IEnumerator RespawnCar(float delay)
	{
		yield return new WaitForSeconds(delay);
		if (GameObject.Find("Flames"))
		{
			GameObject.Find("Flames").SetActive(false);
		}
		GetComponent<Rigidbody>().isKinematic = true;
		Application.LoadLevel(Application.loadedLevel);
	}

	public virtual IEnumerator ShowGameOverDialog(float delay)
	{
		yield return new WaitForSeconds(delay);
		if (GameObject.Find("Flames"))
		{
			MonoBehaviour.print("collide hu rha haiiiiiiii");
			GameObject.Find("Flames").SetActive(false);
		}
		gameOverDialog.SetActive(true);
	}

	public virtual IEnumerator ShowGameCompleteDialog(float delay)
	{
		yield return new WaitForSeconds(delay);
		// Making the Rigidbody kinematic keeps the car still behind the dialog.
		GetComponent<Rigidbody>().isKinematic = true;
		gameCompleteDialog.SetActive(true);
	}

	public virtual IEnumerator HideCheckPointText(float delay)
	{
		yield return new WaitForSeconds(delay);
		checkPointText.SetActive(false);
	}
}
