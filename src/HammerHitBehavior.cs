/*
 * Freezes and shakes a hammer when it hits something, then hides it for reuse. Start subscribes
 * LaunchHitBehavior to the collider manager's hit event. That handler records the hit position,
 * sets the shared shaking flag and schedules EndShake to clear it. The coroutine jitters the
 * hammer around the stored position until the flag clears.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Causes a hammer to deactivate upon collision and triggers a camera shake
/// </summary>
[RequireComponent(typeof(Rigidbody), typeof(Rotator), typeof(BulletColliderManager))]
public class HammerHitBehavior : MonoBehaviour {
    //variables
    bool shaking;
    Vector3 initPos;
    BulletColliderManager hammerColliderManager;
    Rigidbody hammerRigidBody;
    Rotator hammerRotator;
    CameraFX camFX;
    public float timeToDeactivate = 0.5f;
    public float timeShake = 0.5f;
    public float timeBetweenShakes = 0.1f;
    public float amplitudeShake = 0.075f;

    //functions
    void Awake () {
        useGUILayout = false;
    }
    // Use this for initialization
    void Start () {
        hammerRotator = GetComponent<Rotator>();
        hammerRigidBody = GetComponent<Rigidbody>();
        hammerColliderManager = GetComponent<BulletColliderManager>();
        hammerColliderManager.HitEvent += LaunchHitBehavior;
        camFX = Utils.FindCamera("MainCamera").GetComponent<CameraFX>();
    }

    void LaunchHitBehavior() {
        shaking = true;
        initPos = transform.position;
        // EndShake is scheduled even when the object is inactive and the coroutine is skipped.
        Invoke("EndShake", timeShake);
        if (gameObject.activeSelf) {
            StartCoroutine(HitBehavior());
        }
    }

    IEnumerator HitBehavior() {
        camFX.ShakeCamera();
        hammerRotator.enabled = false;
        // Making the body kinematic stops physics from carrying the hammer away while it shakes.
        hammerRigidBody.isKinematic = true;
        transform.position = initPos;
        while (shaking) {
            yield return new WaitForSeconds(timeBetweenShakes);
            // Each offset is taken from initPos, so jitters don't add up. With the defaults this
            // gives about five jitters, each within 0.075 units.
            transform.position = initPos + Random.insideUnitSphere * amplitudeShake;
        }
        yield return new WaitForSeconds(timeToDeactivate);
        transform.position = initPos;
        gameObject.SetActive(false);
        // The Rotator is turned back on after deactivation, so the hammer spins again when it is
        // reactivated.
        hammerRotator.enabled = true;
    }

    void EndShake() {
        shaking = false;
    }
}
