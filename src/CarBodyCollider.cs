/*
 * Wrecks the car once, either when a short ray cast along the body's up axis hits one of five
 * named objects or when the body collides with "pCube10". Both paths share the carDestroyed flag,
 * so only the first detection acts. Each disables the wheels, parents an explosion prefab to the
 * car, swaps Bottom03's material for a Diffuse one with the "Destroy" texture and hides Flames.
 * After three seconds it reloads the scene if a positive "Checkpoint" value is stored in
 * PlayerPrefs, and otherwise shows the game-over dialog.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class CarBodyCollider : MonoBehaviour
{
	public GameObject gameOverDialog;

	public GameObject gameCompleteDialog;

	public GameObject checkPointText;

	/// <summary>
	/// Set once and never cleared here; reloading the scene creates a new instance with the flag
	/// false again.
	/// </summary>
	public bool carDestroyed;

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		RaycastHit raycastHit = default(RaycastHit);
		Debug.DrawRay(transform.position, transform.up * 0.1f);
		// The ray is only 0.1 units long along the body's up axis, so it reaches these surfaces
		// only when that axis points at them from very close, for example with the car upside down
		// on them.
		if (Physics.Raycast(transform.position, transform.up, out raycastHit, 0.1f) && !carDestroyed && (raycastHit.transform.name.Equals("pCube10") || raycastHit.transform.name.Equals("final 2 gud") || raycastHit.transform.name.Equals("final 2 height") || raycastHit.transform.name.Equals("pCube11") || raycastHit.transform.name.Equals("pPlane8")))
		{
			carDestroyed = true;
			// Disabling every child WheelCollider stops the wheels from driving or gripping the
			// wrecked car.
			foreach (WheelCollider wheelCollider in GetComponentsInChildren(typeof(WheelCollider)))
			{
				wheelCollider.enabled = false;
			}
			// The explosion is parented to the car so it moves with the body.
			GameObject gameObject = Object.Instantiate(Resources.Load("Prefab/explosion", typeof(GameObject))) as GameObject;
			gameObject.transform.position = transform.position;
			gameObject.transform.SetParent(transform);
			Transform bottom = GameObject.Find("Bottom03").transform;
			// The new material replaces the renderer's own, and the texture is then set on that
			// replacement.
			Material material = new Material(Shader.Find("Diffuse"));
			bottom.GetComponent<Renderer>().material = material;
			bottom.GetComponent<Renderer>().material.mainTexture = Object.Instantiate(Resources.Load("Destroy", typeof(Texture))) as Texture;
			if (GameObject.Find("Flames"))
			{
				GameObject.Find("Flames").SetActive(false);
			}
			// With no stored checkpoint the default is 0, so the game ends; any positive value
			// leads to a respawn by scene reload.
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

	public virtual void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.name.Equals("pCube10") && !carDestroyed)
		{
			// Resetting the rotation and freezing all Rigidbody constraints pins the car upright
			// where it hit.
			transform.localEulerAngles = Vector3.zero;
			GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
			carDestroyed = true;
			foreach (WheelCollider wheelCollider in GetComponentsInChildren(typeof(WheelCollider)))
			{
				wheelCollider.enabled = false;
			}
			GameObject gameObject = Object.Instantiate(Resources.Load("Prefab/explosion", typeof(GameObject))) as GameObject;
			gameObject.transform.position = transform.position;
			gameObject.transform.SetParent(transform);
			Transform bottom = GameObject.Find("Bottom03").transform;
			Material material = new Material(Shader.Find("Diffuse"));
			bottom.GetComponent<Renderer>().material = material;
			bottom.GetComponent<Renderer>().material.mainTexture = Object.Instantiate(Resources.Load("Destroy", typeof(Texture))) as Texture;
			if (GameObject.Find("Flames"))
			{
				GameObject.Find("Flames").SetActive(false);
			}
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

	/// <summary>
	/// PlayerPrefs outlives the scene reload, so the stored checkpoint is still there after the
	/// level restarts.
	/// </summary>
	public virtual IEnumerator RespawnCar(float delay)
	{
		yield return new WaitForSeconds(delay);
		// The root Rigidbody is made kinematic so the wreck stops moving during the last frame
		// before the reload.
		transform.root.GetComponent<Rigidbody>().isKinematic = true;
		Application.LoadLevel(Application.loadedLevel);
	}

	public virtual IEnumerator ShowGameOverDialog(float delay)
	{
		yield return new WaitForSeconds(delay);
		gameOverDialog.SetActive(true);
	}

	public virtual IEnumerator ShowGameCompleteDialog(float delay)
	{
		yield return new WaitForSeconds(delay);
		transform.root.GetComponent<Rigidbody>().isKinematic = true;
		gameCompleteDialog.SetActive(true);
	}

	public virtual IEnumerator HideCheckPointText(float delay)
	{
		yield return new WaitForSeconds(delay);
		checkPointText.SetActive(false);
	}
}
