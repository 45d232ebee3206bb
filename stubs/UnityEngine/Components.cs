// Stand-in for Unity's built-in components (UnityEngine): Camera, Collider2D and BoxCollider2D (world bounds),
// Renderer and MeshRenderer, AudioClip and AudioSource (no sound device: a source plays until its clip's length has
// passed, unless it loops).
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		/// <summary>Orthographic, one world unit a pixel, the screen's centre at the camera's position.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 at = transform.position;
			return new Vector3(position.x - Screen.width / 2f + at.x, position.y - Screen.height / 2f + at.y, position.z);
		}
	}

	public class Collider2D : Behaviour
	{
		public bool OverlapPoint(Vector2 point) { return isActiveAndEnabled && Contains(point); }

		internal virtual bool Contains(Vector2 point) { return false; }
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;

		internal override bool Contains(Vector2 point)
		{
			Vector3 scale = transform.lossyScale;
			Vector3 centre = transform.position + Vector3.Scale(offset, scale);
			return System.Math.Abs(point.x - centre.x) <= System.Math.Abs(size.x * scale.x) / 2
				&& System.Math.Abs(point.y - centre.y) <= System.Math.Abs(size.y * scale.y) / 2;
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MeshRenderer : Renderer { }

	public sealed class AudioClip : Object
	{
		internal AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; }
	}

	public sealed class AudioSource : Behaviour
	{
		private bool playing;
		private float startTime;

		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public float pitch = 1;
		public bool mute;

		public void Play()
		{
			playing = true;
			startTime = Time.unscaledTime;
		}

		public void Stop() { playing = false; }

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Time.unscaledTime - startTime < clip.length); }
		}
	}
}
