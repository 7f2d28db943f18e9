using UnityEngine;

/// <summary>
/// The arrow's impact flash on its "Impacto" child: Init rewinds its particles, Play shows them
/// and the child hides itself again after duration seconds.
/// </summary>
public class HitAnimation : MonoBehaviour
{
	public float duration = 0.5f;

	private ParticleSystem[] particles;
	private float currentTime;
	private bool playing;

	void Awake()
	{
		useGUILayout = false;
	}

	public void Init()
	{
		particles = GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem p in particles) {
			p.Stop();
			p.Clear();
		}
		currentTime = 0f;
		playing = false;
	}

	public void Play()
	{
		if (particles == null) {
			Init();
		}
		foreach (ParticleSystem p in particles) {
			p.Play();
		}
		currentTime = 0f;
		playing = true;
	}

	void Update()
	{
		if (playing) {
			currentTime += Time.deltaTime;
			if (currentTime >= duration) {
				playing = false;
				gameObject.SetActive(false);
			}
		}
	}
}
