// The engine stand-in's box physics, tested on its own (issue: engine stand-in physics) only because
// the runner that uses it is not in the build yet; kept minimal: landing, triggers, rays, the camera.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class PhysicsTests : IDisposable
{
	private class Recorder : MonoBehaviour
	{
		public List<string> Log = new List<string>();
		public List<Vector3> Normals = new List<Vector3>();

		void OnTriggerEnter(Collider other) { Log.Add("TriggerEnter " + other.name); }
		void OnTriggerStay(Collider other) { Log.Add("TriggerStay " + other.name); }
		void OnTriggerExit(Collider other) { Log.Add("TriggerExit " + other.name); }
		void OnCollisionEnter(Collision collision) { Log.Add("CollisionEnter " + collision.gameObject.name); }

		void OnCollisionStay(Collision collision)
		{
			Log.Add("CollisionStay " + collision.gameObject.name);
			Normals.Add(collision.contacts[0].normal);
		}
	}

	public PhysicsTests()
	{
		EngineHost.Reset(Path.Combine(Path.GetTempPath(), "physicstest-none"), null);
		Screen.SetResolution(960, 640, false);
	}

	public void Dispose()
	{
		EngineHost.Reset(Path.Combine(Path.GetTempPath(), "physicstest-none"), null);
	}

	private static GameObject Box(string name, Vector3 position, int layer)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.layer = layer;
		go.AddComponent<BoxCollider>();
		return go;
	}

	private static void Run(float seconds)
	{
		for (float t = 0f; t < seconds; t += EngineHost.FrameStep)
			EngineHost.Step();
	}

	private static int Count(Recorder recorder, string entry)
	{
		return recorder.Log.FindAll(e => e == entry).Count;
	}

	[Fact]
	public void BodyFallsUnderGravityAndStopsOnTopOfTheGround()
	{
		GameObject ground = Box("Ground", Vector3.zero, 17);
		ground.GetComponent<BoxCollider>().size = new Vector3(10f, 1f, 1f);
		GameObject player = new GameObject("Player");
		player.transform.position = new Vector3(0f, 3f, 0f);
		player.AddComponent<CapsuleCollider>();
		Rigidbody body = player.AddComponent<Rigidbody>();
		Recorder recorder = player.AddComponent<Recorder>();

		Run(0.3f);
		Assert.InRange(player.transform.position.y, 2f, 2.9f);
		Assert.True(body.velocity.y < -1f);
		Assert.Empty(recorder.Log);

		Run(1.5f);
		Assert.Equal(1.5f, player.transform.position.y, 3);
		Assert.Equal(0f, body.velocity.y);
		Assert.Equal(1, Count(recorder, "CollisionEnter Ground"));
		Assert.True(Count(recorder, "CollisionStay Ground") > 10);
		Assert.All(recorder.Normals, n => Assert.Equal(Vector3.up, n));
		Assert.True(Physics.Raycast(player.transform.position, -Vector3.up, 1.1f, 1 << 17));
	}

	[Fact]
	public void TriggerOverlapSendsEnterStayAndExitOnceThrough()
	{
		Box("Item", new Vector3(5f, 0f, 0f), 18).GetComponent<BoxCollider>().isTrigger = true;
		Recorder item = GameObject.Find("Item").AddComponent<Recorder>();
		GameObject runner = Box("Runner", Vector3.zero, 0);
		Rigidbody body = runner.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.velocity = new Vector3(10f, 0f, 0f);
		Recorder recorder = runner.AddComponent<Recorder>();

		Run(1f);
		Assert.Equal(10f, body.velocity.x);
		Assert.Equal(1, Count(recorder, "TriggerEnter Item"));
		Assert.InRange(Count(recorder, "TriggerStay Item"), 5, 11);
		Assert.Equal(1, Count(recorder, "TriggerExit Item"));
		Assert.Equal("TriggerExit Item", recorder.Log[recorder.Log.Count - 1]);
		Assert.Equal(1, Count(item, "TriggerEnter Runner"));
		Assert.Equal(1, Count(item, "TriggerExit Runner"));
	}

	[Fact]
	public void RaycastFindsTheNearestBoxOnTheMaskLayers()
	{
		Box("Item", new Vector3(2f, 0f, 0f), 18);
		Box("Near", new Vector3(3f, 0f, 0f), 17);
		Box("Far", new Vector3(6f, 0f, 0f), 17);

		RaycastHit hit;
		Assert.True(Physics.Raycast(new Ray(Vector3.zero, Vector3.right), out hit, 10f, 1 << 17));
		Assert.Equal("Near", hit.collider.name);
		Assert.Equal(2.5f, hit.distance, 4);
		Assert.Equal(new Vector3(2.5f, 0f, 0f), hit.point);
		Assert.Equal(-Vector3.right, hit.normal);
		RaycastHit[] all = Physics.RaycastAll(new Ray(Vector3.zero, Vector3.right), 10f, (1 << 17) | (1 << 18));
		Assert.Equal(new[] { "Item", "Near", "Far" }, Array.ConvertAll(all, h => h.collider.name));
		Assert.False(Physics.Raycast(Vector3.zero, Vector3.right, 2f, 1 << 17));
	}

	[Fact]
	public void CameraConversionsRoundTripAndScreenRaysHitWhatIsShown()
	{
		Camera camera = new GameObject("Camera").AddComponent<Camera>();
		camera.transform.position = new Vector3(0f, 0f, -10f);
		Box("Target", new Vector3(1f, 2f, 0f), 22);

		Vector3 screen = camera.WorldToScreenPoint(new Vector3(1f, 2f, 0f));
		Assert.Equal(10f, screen.z, 4);
		Vector3 back = camera.ScreenToWorldPoint(screen);
		Assert.Equal(1f, back.x, 4);
		Assert.Equal(2f, back.y, 4);
		Assert.Equal(new Vector3(480f, 320f, 10f), camera.WorldToScreenPoint(Vector3.zero));
		RaycastHit hit;
		Assert.True(Physics.Raycast(camera.ScreenPointToRay(screen), out hit, 100f, 1 << 22));
		Assert.Equal("Target", hit.collider.name);

		camera.orthographic = true;
		Assert.Equal(new Vector3(960f, 640f, 10f), camera.WorldToScreenPoint(new Vector3(7.5f, 5f, 0f)));
		Assert.Equal(new Vector3(7.5f, 5f, 0f), camera.ViewportToWorldPoint(new Vector3(1f, 1f, 10f)));
		Assert.Equal(new Vector3(0.5f, 0.5f, 10f), camera.WorldToViewportPoint(Vector3.zero));
	}
}
