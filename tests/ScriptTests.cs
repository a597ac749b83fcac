/*
 * Drives the car's scripts through Program's Meet, Run and Status on the stub engine and checks
 * what the player would see. The constructor builds level 0 afresh and then empties PlayerPrefs,
 * so no stored checkpoint carries into a test. Most checks match a slice of the Status text, whose
 * shown list keeps a fixed order. Timings are checked by running just short of a moment and then
 * just past it, as at 3.9 s and 4.1 s for the finish dialog.
 */
using UnityEngine;
using Xunit;

// The stand-in's state is static: the tests share one class, run one at a time, and each starts anew.
public class ScriptTests
{
	public ScriptTests()
	{
		Program.Begin();
		PlayerPrefs.DeleteAll();
	}

	static void Sees(string part) => Assert.Contains(part, Program.Status());

	/// <summary>
	/// Instantiate names every copy with "(Clone)", so a single match proves one explosion was
	/// made.
	/// </summary>
	static void OneExplosion() => Assert.Single(GameObject.scene, o => o.name == "explosion(Clone)");

	[Fact]
	public void CameraFliesTwoUnitsASecondWhateverTheFrameLength()
	{
		Program.Run(1f);
		// 50 frames of 0.02 s give z 2; two half-second frames add 2 more, so the distance follows
		// deltaTime, not the count of frames.
		Assert.Equal(2f, Program.camera.transform.position.z, 3);
		Application.RunFrame(0.5f);
		Application.RunFrame(0.5f);
		Assert.Equal(4f, Program.camera.transform.position.z, 3);
	}

	[Fact]
	public void RoofRayOnANamedMeshWrecksTheCarOnce()
	{
		Program.Meet("pPlane8");
		Program.Run(1f);
		// One second after the contact the flames are hidden, no wheel collider is enabled,
		// Bottom03 has a Diffuse material and no dialog is shown yet; by 3.1 s the Game Over
		// Dialog is shown.
		Sees("shown: Body1, explosion(Clone); sounds: ; wheels on: 0; Bottom03: Diffuse Destroy(Clone)");
		Assert.Equal(Program.car.transform, GameObject.Find("explosion(Clone)").transform.parent);
		OneExplosion();
		Program.Run(2.1f);
		Sees("shown: Body1, explosion(Clone), Game Over Dialog;");
	}

	[Fact]
	public void RoofRayIgnoresAMeshOutOfReachAndOtherNames()
	{
		// A unit box at 0.61 has its lower face 0.11 above the car, where one put at 0.55 by Meet
		// has it at 0.05.
		GameObject.Find("pPlane8").transform.position = Vector3.up * 0.61f;
		Program.Run(0.1f);
		GameObject.Find("Road").transform.position = Vector3.up * 0.55f;
		Program.Run(0.1f);
		Sees("shown: Body1, Flames; sounds: ; wheels on: 4");
	}

	[Fact]
	public void BodyCrashOnPCube10FreezesTheCarAndWrecksIt()
	{
		// A nonzero rotation first, so the assert proves that the crash resets it.
		Program.car.transform.localEulerAngles = Vector3.up;
		Program.Meet("pCube10");
		Assert.Equal(Vector3.zero, Program.car.transform.localEulerAngles);
		Assert.Equal(RigidbodyConstraints.FreezeAll, Program.car.GetComponent<Rigidbody>().constraints);
		Program.Run(3.1f);
		Sees("shown: Body1, explosion(Clone), Game Over Dialog; sounds: ; wheels on: 0; Bottom03: Diffuse Destroy(Clone)");
	}

	[Fact]
	public void CrashOnAHurdleSwapsTheBodies()
	{
		Program.Meet("Rock");
		Program.Run(3.1f);
		Sees("shown: Body2, explosion(Clone), Game Over Dialog; sounds: ; wheels on: 0");
	}

	[Fact]
	public void UntaggedContactAndSecondCrashAreIgnored()
	{
		Program.Meet("pPlane8");
		Sees("shown: Body1, Flames; sounds: ; wheels on: 4");
		Program.Meet("Road");
		Program.Meet("Rock");
		OneExplosion();
	}

	[Fact]
	public void FinishShowsTheAnimationThenTheDialog()
	{
		Program.Meet("FinishPoint");
		Assert.True(Program.car.GetComponent<Rigidbody>().isKinematic);
		Program.Run(3.9f);
		Sees("shown: Body1, Flames, Banner;");
		Program.Run(0.2f);
		Sees("shown: Body1, Flames, Banner, Game Complete Dialog;");
	}

	[Fact]
	public void WaterPlaysItsSoundThenEndsTheGameAfterASecond()
	{
		Program.Meet("plain water");
		Program.Meet("Road");
		Program.Run(1.1f);
		Sees("shown: Body1, Game Over Dialog; sounds: Water Jump Sound;");
	}

	[Fact]
	public void CheckpointDingsShowsItsTextStoresItsDigitAndGoes()
	{
		Program.Meet("Checkpoint2");
		// The first meeting takes Checkpoint2 out of what Find sees, so Meet gives false.
		Assert.False(Program.Meet("Checkpoint2"));
		Program.Run(1.1f);
		Sees("checkpoint 2; level loads: 1; shown: Body1, Flames, Checkpoint Text; sounds: Ding;");
		Program.Run(0.1f);
		Sees("shown: Body1, Flames;");
	}

	[Fact]
	public void BodyColliderCoroutinesCompleteTheGameAndHideTheText()
	{
		CarBodyCollider body = Program.car.GetComponent<CarBodyCollider>();
		body.checkPointText.SetActive(true);
		body.StartCoroutine(body.HideCheckPointText(1f));
		body.StartCoroutine(body.ShowGameCompleteDialog(2f));
		Program.Run(0.9f);
		Sees("shown: Body1, Flames, Checkpoint Text;");
		Program.Run(1.2f);
		Sees("shown: Body1, Flames, Game Complete Dialog;");
		Assert.True(Program.car.GetComponent<Rigidbody>().isKinematic);
	}

	[Theory]
	[InlineData("Rock")]
	[InlineData("pCube10")]
	[InlineData("plain water")]
	public void StoredCheckpointReloadsTheLevelInsteadOfGameOver(string contact)
	{
		Program.Meet("Checkpoint1");
		// Taken before the reload: the rebuilt level has a new car, which Status reads, while this
		// old Rigidbody keeps isKinematic true.
		Rigidbody body = Program.car.GetComponent<Rigidbody>();
		Program.Meet(contact);
		Program.Run(3.1f);
		Assert.True(body.isKinematic);
		// "level loads: 2" shows a second build in place of the Game Over Dialog, and checkpoint 1
		// outlives it because PlayerPrefs is not cleared with the scene.
		Sees("checkpoint 1; level loads: 2; shown: Body1, Flames; sounds: ;");
	}
}
