/*
 * Samples the frame rate every frequency seconds in a coroutine. Each GUI pass draws the latest
 * value and a smoothed average on screen.
 */
using UnityEngine;
using System.Collections;

public class FPSCounter : MonoBehaviour
{
    public float frequency = 0.5f;
    /// <summary>
    /// Holds -1 until the first sample arrives. After that, each new sample is averaged with it, so
    /// 60 followed by 40 gives 50.
    /// </summary>
    public float media = -1;

    public int FramesPerSec { get; protected set; }

    void Start()
    {
        StartCoroutine(FPS());
    }

    private IEnumerator FPS()
    {
        while(true)
        {
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;
            yield return new WaitForSeconds(frequency);
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;

            FramesPerSec = Mathf.RoundToInt(frameCount / timeSpan);
            if (media == -1)
            {
                media = FramesPerSec;
            }
            else
            {
                media = (media + FramesPerSec)/2f;
            }
        }
    }

    void OnGUI()
    {
        GUI.color = Color.magenta;
        GUILayout.Label(FramesPerSec.ToString() + " fps, media: " + media);
    }
}
