/*
 * Moves the camera each physics step toward the position ZoomCameraController computes, smoothing
 * the motion with SmoothDamp. A static instance lets other code add or remove tracked transforms
 * and lock the camera to a preset position. The start of powering disables the component, which
 * stops the follow; powering completion, tank death or tank reset enables it again.
 */
using UnityEngine;

[RequireComponent (typeof (Camera))]
public class ZoomCamera : MonoBehaviour {
    
    /// <summary>
    /// Set in Awake to the most recently awakened camera; the static calls do nothing while it is
    /// null.
    /// </summary>
    private static ZoomCamera _instance = null;
    public ZoomCameraController controller;

    private Transform _myTF;
    private Vector3 _currentVelocity = Vector3.zero;

    [Tooltip("Time it takes for camera to reach the desired position, i.e. smoothness")]
    public float damping = 1f;

    void Awake() {
        _instance = this;
        _myTF = transform;
        Camera cam = GetComponent<Camera>();
        // Replaces the controller's default distance ratios with ones matching this camera's field
        // of view and aspect.
        controller.SetDistRatioZ (cam.fieldOfView, cam.aspect);

        PowerController.poweringStartedEvent += SetDisable;
        PowerController.poweringCompletedEvent += SetEnable;
        PlayerTank.myTankDiedEvent += SetEnable;
        PlayerTank.myTankResetEvent += SetEnable;
    }

    void FixedUpdate() {
        // While the component is disabled this does not run, so the camera stays where it is.
        _myTF.position = Vector3.SmoothDamp (_myTF.position, controller.GetPosition (), ref _currentVelocity, damping);
    }
    
    void OnDestroy() {
        PowerController.poweringStartedEvent -= SetDisable;
        PowerController.poweringCompletedEvent -= SetEnable;
        PlayerTank.myTankDiedEvent -= SetEnable;
        PlayerTank.myTankResetEvent -= SetEnable;
    }

    /// <summary>
    /// The float argument is discarded so these handlers fit the event signatures.
    /// </summary>
    private void SetEnable(float dump) => SetEnable();
    private void SetEnable() => enabled = true;
    private void SetDisable(float dump) => SetDisable();
    private void SetDisable() => enabled = false;

    public static void AddTransform(Transform tf) {
        if (_instance != null) {
            _instance.controller.objectsShown.Add(tf);
        }
    }

    public static void RemoveTransform(Transform tf) {
        if (_instance != null) {
            // A failure is only logged, so removal does not throw to the caller.
            try {
                _instance.controller.objectsShown.Remove(tf);
            } catch {
                Debug.LogWarning ("Could not remove " + tf.name + " from zoomcamera show object list.");
            }
        }
    }

    public static void ToggleLockCamera(bool isCameraLocked, int index = 0, bool instantMove = false) {
        if (_instance != null) {
            _instance.controller.isCameraLocked = isCameraLocked;
            if (isCameraLocked) {
                _instance.controller.lockCameraPosIndex = index;
                // Locking re-enables following even during powering, so the camera moves to the
                // locked position.
                _instance.SetEnable ();
            }
            if (instantMove) {
                // The camera jumps straight there; index must be within lockCameraPos.
                _instance._myTF.position = _instance.controller.lockCameraPos[index];
            }
        }
    }

}
