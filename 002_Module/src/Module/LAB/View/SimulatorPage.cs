/*
 * Runs a simulated robot car in a scene seen through a "VirtualCamera" whose render texture is
 * shown in a UI image, with top-bar buttons for back, reset, run or stop, and a view switch. Awake
 * wires the UI and, if the camera exists, sizes the render texture and records the car and camera
 * start poses. Each enable respawns the car and restores the camera. FixedUpdate orbits and zooms
 * the free camera from touch or mouse input, except while the settings panel is open, in
 * third-person view, or during a view change. The eye toggle runs a coroutine that moves the
 * camera between that orbit view and a perspective view attached to the car.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Virtual;
using COMMON;
using BRIREREL.Foundations;
using Base.TOOL;
using Module.LAB.Virtual;

namespace Module.LAB.View
{
public class SimulatorPage : MonoBehaviour
{
    /// <summary>
    /// The car now in the scene; IResetSimulator destroys it and stores a fresh instance here on
    /// each reset.
    /// </summary>
    private GameObject mSimuCar;

    /// <summary>
    /// Car pose captured in InitSimulator; each reset respawns the car at this pose.
    /// </summary>
    private Vector3 mStartCarPosition;
    private Quaternion mStartCarRotate;

    /// <summary>
    /// Camera pose and orthographic size from InitSimulator, restored by ResetCameraView.
    /// </summary>
    private Vector3 mStartCameraPosition;
    private Quaternion mStartCameraRotate;
    private float mStartCameraSize;

    private Camera mVirtualCamera;
    /// <summary>
    /// The camera is reparented back to this transform when it leaves third-person view.
    /// </summary>
    private Transform mCameraRoot; //parent of camera 

    private Image RenderImage;

    private Button BackButton;
    private Button ResetButton;
    private Toggle EyeToggle;
    private Toggle RunOrStopToggle;
    /// <summary>
    /// Read from the toggle in InitUI, before any toggling, so the Run look can be restored after
    /// Stop.
    /// </summary>
    private Color runButtonColor;
    private string runButtonString;
    private Color stopButtonColor = Color.red;
    private string stopButtonString = "Stop";

    /// <summary>
    /// Set when this page opens the settings panel and cleared by that panel's close event; while
    /// set, CameraViewControl ignores input.
    /// </summary>
    bool isRMConnectionPanelOpen = false;

    bool isCameraRotate = false;
    /// <summary>
    /// Camera position relative to the car; the follow lerp aims at car position plus this, and
    /// orbit input rewrites it. oldOffsetCarToCamera keeps the first value for resets.
    /// </summary>
    Vector3 offsetCarToCamera = Vector3.zero;
    Vector3 oldOffsetCarToCamera = Vector3.zero;
    /// <summary>
    /// Scale factors: rotation input is multiplied by 0.2 and zoom steps by 0.01 before use.
    /// </summary>
    float rotateSpeed_X = 0.2f, rotateSpeed_Y = 0.2f;
    float enlargeSpeed = 0.01f;
    /// <summary>
    /// Touch positions kept from the previous pinch step so isEnlarge can tell whether the fingers
    /// moved apart or together.
    /// </summary>
    Vector2 oldPos1, oldPos2, newPos1, newPos2, deltaDist1, deltaDist2;
    /// <summary>
    /// Orthographic size bounds enforced by EnalrgeVirtualCameraView.
    /// </summary>
    float minCamSize = 1.2f, maxCamSize = 4.6f;
    /// <summary>
    /// Last pinch sign from isEnlarge: 1 when fingers moved closer, -1 when apart, 0 when
    /// unchanged.
    /// </summary>
    int isEnlargeFlag = -1;

    /// <summary>
    /// Set at the start of CameraChange to the requested direction, so it is true while the camera
    /// is in or moving into the car-attached view.
    /// </summary>
    [HideInInspector]
    public bool isTPV = false;
    /// <summary>
    /// isTPVBegin records the direction of the latest eye-toggle request; a running CameraChange
    /// loop breaks when it stops matching. isCameraViewChange is set by the toggle and cleared when
    /// CameraChange finishes, blocking orbit control meanwhile.
    /// </summary>
    bool isTPVBegin = false;
    bool isCameraViewChange = false;

    /// <summary>
    /// Camera pose, offset and size saved when entering third-person view; leaving returns toward
    /// them.
    /// </summary>
    Quaternion originQuaternion;
    Vector3 originPosition;
    Vector3 originOffset;
    float originSize;
    /// <summary>
    /// Target local pose under the car's Gimbal/Node; TPVCameraSize is applied as fieldOfView in
    /// degrees, not as an orthographic size.
    /// </summary>
    Quaternion TPVCamRotation = Quaternion.Euler(23, 0, 0);
    Vector3 TPVCamPosition = new Vector3(0f, 3.6f, -2.9f);
    float TPVCameraSize = 78;

    /// <summary>
    /// Multiplied by Time.deltaTime to give each interpolation fraction, e.g. 7 × 0.016 = 0.112 of
    /// the remaining gap per frame.
    /// </summary>
    float lerpSpeed = 7f;
    /// <summary>
    /// Kept so a new toggle or ResetCameraView can stop the running transition first.
    /// </summary>
    private IEnumerator cameraChangeCoroutine;
    #region private methods
    private void Awake()
    {
        // InitUI must come first: InitSimulator reads RenderImage's rect.
        InitUI();
        InitSimulator();
    }

    private void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the follow and
        // rotation fractions depend on that step.
        CameraViewControl();
    }

    private void OnEnable()
    {
        EventMachine.Register(VirtualControlEvent.Complete, OnCodeComplete);
        EventMachine.Register(CommonEventID.Event_UIView_Close, OnCloseRMSettingpanel);

        // Each enable respawns the car, restores the camera and unlocks the eye toggle, so state
        // from the previous visit is not carried over.
        ResetSimulator();
        ResetCameraView();
        ResetEyeToogle();
    }

    private void OnDisable()
    {
        EventMachine.Unregister(VirtualControlEvent.Complete, OnCodeComplete);
        EventMachine.Unregister(CommonEventID.Event_UIView_Close, OnCloseRMSettingpanel);
    }

    private void InitUI()
    {
        //get component
        RenderImage = transform.Find("RenderImage").GetComponent<Image>();
        // Paths are relative to this object; a missing child makes GetComponent throw here in
        // Awake.
        BackButton = transform.Find("TopBar/BackButton").GetComponent<Button>();
        ResetButton = transform.Find("TopBar/TopButtons/ResetButton").GetComponent<Button>();
        RunOrStopToggle = transform.Find("TopBar/TopButtons/RunOrStopToggle").GetComponent<Toggle>();
        EyeToggle = transform.Find("TopBar/TopButtons/EyeToggle").GetComponent<Toggle>();

        //add button event
        BackButton.onClick.AddListener(OnBackButtonClick);
        ResetButton.onClick.AddListener(OnResetButtonClick);
        RunOrStopToggle.onValueChanged.AddListener(OnRunOrStopToggleClick);

        // Only the toggle's value change is used; OnEyeToogleChange picks the direction from
        // isTPV, not from this value.
        EyeToggle.onValueChanged.AddListener(OnEyeToogleChange);

        runButtonColor = RunOrStopToggle.GetComponent<Image>().color;
        runButtonString = RunOrStopToggle.GetComponentInChildren<Text>().text;
    }

    private void InitSimulator()
    {
        // Looks once for a camera tagged "VirtualCamera"; without one the simulator is left
        // uninitialised.
        GameObject cameraObject = GameObject.FindGameObjectWithTag("VirtualCamera");//not every time enter the sence ,"VirtualCamera" can find
        if (cameraObject != null)
            mVirtualCamera = cameraObject.GetComponent<Camera>();
        if (mVirtualCamera == null) return;
        mCameraRoot = mVirtualCamera.transform.parent;

        RenderTexture rtt = Resources.Load<RenderTexture>("GameRenderTexture");
        // The shared render texture is released first so its width and height can be changed to
        // the image's rect in pixels.
        rtt.Release();
        Rect rect = RenderImage.GetComponent<RectTransform>().rect;
        rtt.width = (int)rect.width;
        rtt.height = (int)rect.height;
        mVirtualCamera.targetTexture = rtt;
        Debuger.Log("log_ver1.0", "rtt.IsCreated()" + rtt.IsCreated().ToString());
        Debuger.Log("log_ver1.0", "rtt.GetNativeTexturePtr(): " + rtt.GetNativeTexturePtr());
        // Wraps the texture's native pointer in a Texture2D so it can back a Sprite; the material
        // is read before and reassigned after setting the sprite.
        Texture2D rttTexture = Texture2D.CreateExternalTexture(rtt.width, rtt.height, TextureFormat.RGBA32, false, false, rtt.GetNativeTexturePtr());
        var newMaterial = RenderImage.material;
        RenderImage.sprite = Sprite.Create(rttTexture, new Rect(0, 0, rttTexture.width, rttTexture.height), new Vector2(0, 0));
        RenderImage.material = newMaterial;

        // The car is looked up by name and must exist whenever the camera was found.
        mSimuCar = GameObject.Find("VirtualRobot");
        mVirtualCamera.transform.LookAt(mSimuCar.transform);
        // Taken after aiming the camera at the car; the copy in oldOffsetCarToCamera is what
        // ResetCameraView restores.
        offsetCarToCamera = mVirtualCamera.transform.position - mSimuCar.transform.position;
        oldOffsetCarToCamera = offsetCarToCamera;

        mStartCarPosition = mSimuCar.transform.position;
        mStartCarRotate = mSimuCar.transform.rotation;

        mStartCameraPosition = mVirtualCamera.transform.position;
        mStartCameraRotate = mVirtualCamera.transform.rotation;
        mStartCameraSize = mVirtualCamera.orthographicSize;
    }
    private void ResetSimulator()
    {
        // mSimuCar is still null when no camera was found in Awake, so in that case nothing is
        // reset.
        if (mSimuCar != null)
        {
            StartCoroutine(IResetSimulator());
        }
    }

    /// <summary>
    /// Clears the car's drawn path, destroys it and waits a frame so the destroy has taken effect
    /// before a replacement with the same name is spawned. The new car gets the saved start pose
    /// and the old parent, then the control manager's Connect is called in UnReal mode.
    /// </summary>
    IEnumerator IResetSimulator()
    {
        U3DSingleton<PathDrawer>.Instance.ClearPath(mSimuCar.transform);
        Transform prt = mSimuCar.transform.parent;
        Destroy(mSimuCar);
        yield return true;

        GameObject robot = Resources.Load<GameObject>("VirtualRobot");
        mSimuCar = Instantiate(robot);
        mSimuCar.name = "VirtualRobot";
        mSimuCar.transform.position = mStartCarPosition;
        mSimuCar.transform.rotation = mStartCarRotate;
        mSimuCar.transform.parent = prt;

        U3DSingleton<VirtualControlManager>.Instance.Connect(Base.CONTROL.ConnectMode.UnReal, "none");
        yield return true;
    }
    private void ResetCameraView()
    {
        if (mVirtualCamera != null)
        {
            // Stops any view transition first, so it cannot keep moving the camera after the
            // reset.
            if (cameraChangeCoroutine != null)
            {
                StopCoroutine(cameraChangeCoroutine);
            }
            if (isTPV)
            {
                // Undoes what CameraChange sets for third-person view: root parent, orthographic
                // projection and the flags.
                mVirtualCamera.transform.parent = mCameraRoot;
                mVirtualCamera.orthographic = true;
                mVirtualCamera.nearClipPlane = -100;
                isTPV = false;
                isTPVBegin = false;
            }
            offsetCarToCamera = oldOffsetCarToCamera;
            mVirtualCamera.transform.position = mStartCameraPosition;
            mVirtualCamera.transform.rotation = mStartCameraRotate;
            mVirtualCamera.orthographicSize = mStartCameraSize;
        }
    }
    private void OnBackButtonClick()
    {
        // Turning the run toggle off through OnCodeComplete also restores its Run look and shows
        // Reset.
        OnCodeComplete();
        ResetCameraView();
        //仿真界面返回LAB主界面，Reset按钮重新显示，摄像机状态初始显示
        ResetButton.gameObject.SetActive(true);
        // Cleared here because ResetCameraView may have stopped the coroutine that would otherwise
        // clear it.
        isCameraViewChange = false;

        EventMachine.SendEvent(LABEventID.Event_UICloseSimulatorPage);
    }
    private void OnResetButtonClick()
    {
        Debuger.Log("log_ver1.0", "Reset the Car");
        ResetSimulator();
        ResetCameraView();
    }
    private void OnRunOrStopToggleClick(bool isRun)
    {
        // While running, the toggle shows Stop in red and Reset is hidden; turning it off restores
        // the captured colour and label.
        if (isRun)
        {
            Debuger.Log("log_ver1.0", "RUN the code on simulator car");
            RunOrStopToggle.GetComponent<Image>().color = stopButtonColor;
            RunOrStopToggle.GetComponentInChildren<Text>().text = stopButtonString;
            ResetButton.gameObject.SetActive(false);
        }
        else
        {
            Debuger.Log("log_ver1.0", "STOP the code on simulator car");
            RunOrStopToggle.GetComponent<Image>().color = runButtonColor;
            RunOrStopToggle.GetComponentInChildren<Text>().text = runButtonString;
            ResetButton.gameObject.SetActive(true);
        }
    }

    private void OnCodeComplete(params object[] args)
    {
        Debuger.Log("log_ver1.0", "Complete the code");
        // Setting isOn to false fires onValueChanged only if it was on, which runs
        // OnRunOrStopToggleClick(false).
        RunOrStopToggle.isOn = false;
    }

    #endregion
    public void OnClickRMConnectionButton()
    {
        // Makes CameraViewControl idle until the settings panel's close event arrives.
        isRMConnectionPanelOpen = true;
        EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_Setting);
    }

    private void OnCloseRMSettingpanel(params object[] args)
    {
        // Only a close event carrying exactly one argument equal to MT_Setting clears the flag;
        // other close events are ignored.
        if (args.Length == 1 && (ModuleType)args[0] == ModuleType.MT_Setting)
        {
            isRMConnectionPanelOpen = false;
        }
    }

    void CameraViewControl()
    {
        // All camera input is skipped in these states, so the eye-toggle coroutine and the
        // settings panel never compete with it.
        if (isRMConnectionPanelOpen || mVirtualCamera == null || mSimuCar == null || isTPV||isCameraViewChange) return;
        mVirtualCamera.transform.LookAt(mSimuCar.transform);
        // isCameraRotate still holds the previous step's value, so the follow lerp is skipped on
        // the step after any orbit input. Otherwise the camera moves deltaTime × 2 of the gap,
        // e.g. 0.02 × 2 = 4% per step.
        if (!isCameraRotate)
        {
            mVirtualCamera.transform.position = Vector3.Lerp(mVirtualCamera.transform.position,
                offsetCarToCamera + mSimuCar.transform.position, Time.deltaTime * 2.0f);
        }
        isCameraRotate = false;

        #region mouse control
        if (Input.touchCount == 1)
        {
            // A one-finger drag orbits the camera; the offset is then re-read so the follow lerp
            // keeps the new angle.
            if (Input.touches[0].phase == TouchPhase.Moved)
            {
                isCameraRotate = true;
                RotateVirtualCamera(Input.touches[0].deltaPosition.x, -Input.touches[0].deltaPosition.y);
                offsetCarToCamera = mVirtualCamera.transform.position - mSimuCar.transform.position;
            }

        }
        else if (Input.touchCount == 2)
        {
            // A pinch reads both touches in order and zooms once the second one is read; an ended
            // touch stops the loop without zooming.
            for (int i = 0; i < 2; i++)
            {
                Touch touch = Input.touches[i];
                if (touch.phase == TouchPhase.Ended)
                {
                    break;
                }
                if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                {
                    if (i == 0)
                    {
                        newPos1 = touch.position;
                        deltaDist1 = touch.deltaPosition;
                    }
                    else
                    {
                        newPos2 = touch.position;
                        deltaDist2 = touch.deltaPosition;
                        // The old positions come from the previous step, so the sign reflects
                        // change since then. Example: deltas (3,1) and (2,-1) give |5| + |0| = 5;
                        // closing fingers make the sign 1, so the size grows by 5 × 0.01 = 0.05.
                        isEnlargeFlag = isEnlarge(oldPos1, oldPos2, newPos1, newPos2);
                        oldPos1 = newPos1;
                        oldPos2 = newPos2;
                        // Zoom amount is the sum of both touches' movement, signed by pinch direction;
                        // runs once per step, after both touches are read.
                        EnalrgeVirtualCameraView((Mathf.Abs(deltaDist2.x + deltaDist1.x)
                            + Mathf.Abs(deltaDist1.y + deltaDist2.y)) * isEnlargeFlag);
                    }
                }
            }
        }
        // Right-button drag uses the same orbit path, with mouse axes scaled by 20.
        if (Input.GetMouseButton(1))
        {
            isCameraRotate = true;
            RotateVirtualCamera(Input.GetAxis("Mouse X") * 20, -Input.GetAxis("Mouse Y") * 20);
            offsetCarToCamera = mVirtualCamera.transform.position - mSimuCar.transform.position;
        }
        // One scroll notch changes the size by 10 × 0.01 = 0.1: scrolling down enlarges it and
        // scrolling up shrinks it.
        if (Input.GetAxis("Mouse ScrollWheel") < 0)
            EnalrgeVirtualCameraView(10);
        if (Input.GetAxis("Mouse ScrollWheel") > 0)
            EnalrgeVirtualCameraView(-10);
        #endregion
    }

    void RotateVirtualCamera(float X_Angel, float Y_Angel)
    {
        // Deltas under 1 are zeroed before scaling by 0.2.
        if (Math.Abs(X_Angel) < 1.0f) X_Angel = 0f;
        if (Math.Abs(Y_Angel) < 1.0f) Y_Angel = 0f;
        X_Angel *= rotateSpeed_X;
        Y_Angel *= rotateSpeed_Y;
        // The vertical step is tried on a copy with RotateRound and applied only if the resulting
        // offset stays 20 to 88 degrees from the car's up axis, keeping the camera above the car
        // and short of overhead.
        Vector3 tempPos = RotateRound(mVirtualCamera.transform.position, mSimuCar.transform.position,
            mVirtualCamera.transform.right, Mathf.Lerp(Y_Angel / 3.0f, Y_Angel, Time.deltaTime * rotateSpeed_Y)) - mSimuCar.transform.position;
        float angle = Vector3.Angle(mSimuCar.transform.up, tempPos);
        if (angle >= 20.0f && angle <= 88.0f)
            mVirtualCamera.transform.RotateAround(mSimuCar.transform.position,
                mVirtualCamera.transform.right, Mathf.Lerp(Y_Angel / 3.0f, Y_Angel, Time.deltaTime * rotateSpeed_Y));
        // The horizontal step always applies, around the car's up axis. Lerp(a/3, a, small t)
        // stays near a/3: a 10-pixel drag gives 2, then Lerp(0.667, 2, 0.004) ≈ 0.672 degrees.
        mVirtualCamera.transform.RotateAround(mSimuCar.transform.position,
            mSimuCar.transform.up, Mathf.Lerp(X_Angel / 3.0f, X_Angel, Time.deltaTime * rotateSpeed_X));
    }

    void EnalrgeVirtualCameraView(float deltaSize)
    {
        // Scaled, then clamped, e.g. size 4.55 + 0.1 is held at 4.6.
        deltaSize *= enlargeSpeed;
        mVirtualCamera.orthographicSize = Mathf.Clamp(
            mVirtualCamera.orthographicSize + deltaSize, minCamSize, maxCamSize);
    }

    int isEnlarge(Vector2 oP1, Vector2 oP2, Vector2 nP1, Vector2 nP2)
    {
        // Compares squared distances, which order the same way as the distances, so no square root
        // is needed.
        float lengthbefore = (oP1.x - oP2.x) * (oP1.x - oP2.x) +
            (oP1.y - oP2.y) * (oP1.y - oP2.y);
        float lengthafter = (nP1.x - nP2.x) * (nP1.x - nP2.x) +
           (nP1.y - nP2.y) * (nP1.y - nP2.y);

        if (lengthbefore > lengthafter) return 1;
        if (lengthbefore < lengthafter) return -1;
        return 0;
    }

    /// <summary>
    /// Only computes the rotated point without moving anything; RotateVirtualCamera uses it to test
    /// a rotation before applying it.
    /// </summary>
    public Vector3 RotateRound(Vector3 position, Vector3 center, Vector3 axis, float angle)
    {
        Vector3 point = Quaternion.AngleAxis(angle, axis)
            * (position - center);
        return center + point;
    }

    public void OnEyeToogleChange(bool enable)
    {
        // Changes while the page is inactive are ignored.
        if (!isActiveAndEnabled) return;
        if (cameraChangeCoroutine != null) StopCoroutine(cameraChangeCoroutine);
        isCameraViewChange = true;
        // The direction comes from isTPV: entering saves the current pose, offset and size, and
        // leaving heads back to that saved pose.
        if (!isTPV)
        {
            isTPVBegin = true;
            originQuaternion = mVirtualCamera.transform.rotation;
            originPosition = mVirtualCamera.transform.position;
            originOffset = originPosition - mSimuCar.transform.position;
            originSize = mVirtualCamera.GetComponent<Camera>().orthographicSize;
            cameraChangeCoroutine = CameraChange(true, TPVCamRotation,TPVCamPosition);
            StartCoroutine(cameraChangeCoroutine);
        }
        else
        {
            isTPVBegin = false;
            Quaternion r = Quaternion.Euler(mSimuCar.transform.worldToLocalMatrix * mStartCameraRotate.eulerAngles);
            Vector3 v = mSimuCar.transform.worldToLocalMatrix * mStartCameraPosition;
            cameraChangeCoroutine = CameraChange(false, originQuaternion, originPosition);
            StartCoroutine(cameraChangeCoroutine);
        }
    }

    /// <summary>
    /// Dims and locks the eye toggle and hides Reset for the whole transition. Entering switches to
    /// perspective under the car's Gimbal/Node and eases the local pose. Leaving switches to
    /// orthographic under mCameraRoot and eases rotation, position and size. Each loop stops when
    /// the next interpolation step is within tolerance, not exactly at the target, and breaks early
    /// if isTPVBegin flips.
    /// </summary>
    private IEnumerator CameraChange(bool fix2Tpv, Quaternion targetRotation, Vector3 targetPos)
    {
        Color tempColor = EyeToggle.transform.Find("Image").GetComponent<Image>().color;
        EyeToggle.transform.Find("Image").GetComponent<Image>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 0.4f);
        EyeToggle.interactable = false;
        ResetButton.gameObject.SetActive(false);
        isTPV = fix2Tpv;
        if (fix2Tpv)
        {
            mVirtualCamera.GetComponent<Camera>().orthographic = false;
            mVirtualCamera.GetComponent<Camera>().fieldOfView = TPVCameraSize;
            mVirtualCamera.GetComponent<Camera>().nearClipPlane = 0.01f;
            // The car must have a Gimbal/Node child; once parented there, the camera follows the
            // car without CameraViewControl.
            mVirtualCamera.transform.parent = mSimuCar.transform.Find("Gimbal/Node");
            var r = Quaternion.Slerp(mVirtualCamera.transform.localRotation, targetRotation, Time.deltaTime * lerpSpeed);
            var v = Vector3.Lerp(mVirtualCamera.transform.localPosition, targetPos, Time.deltaTime * lerpSpeed);
            while (!isEqual(mVirtualCamera.transform.localRotation, r) || !isEqual(mVirtualCamera.transform.localPosition, v))
            {
                mVirtualCamera.transform.localRotation = r;
                r = Quaternion.Slerp(mVirtualCamera.transform.localRotation, targetRotation, Time.deltaTime * lerpSpeed);
                mVirtualCamera.transform.localPosition = v;
                v = Vector3.Lerp(mVirtualCamera.transform.localPosition, targetPos, Time.deltaTime * lerpSpeed);
                if (!isTPVBegin) break;
                yield return true;
            }
        }
        else
        {
            mVirtualCamera.GetComponent<Camera>().orthographic = true;
            mVirtualCamera.GetComponent<Camera>().nearClipPlane = 0.01f;

            var size = Mathf.Lerp(mVirtualCamera.GetComponent<Camera>().orthographicSize, originSize, Time.deltaTime * lerpSpeed);
            mVirtualCamera.GetComponent<Camera>().orthographicSize = size;

            mVirtualCamera.transform.parent = mCameraRoot;
            var r = Quaternion.Slerp(mVirtualCamera.transform.rotation, targetRotation, Time.deltaTime * lerpSpeed);
            // The target is the car's current position plus the saved offset, so the camera
            // returns to the same place relative to the moved car; position eases 10 times faster
            // than rotation.
            var v = Vector3.Lerp(mVirtualCamera.transform.position, mSimuCar.transform.position + originOffset, Time.deltaTime * lerpSpeed * 10f);
            while (!isEqual(mVirtualCamera.transform.rotation, r) || !isEqual(mVirtualCamera.transform.position, v)
                || !((Mathf.Abs(mVirtualCamera.GetComponent<Camera>().orthographicSize - size) <= 0.001f)))
            {
                mVirtualCamera.transform.rotation = r;
                r = Quaternion.Slerp(mVirtualCamera.transform.rotation, targetRotation, Time.deltaTime * lerpSpeed);
                mVirtualCamera.transform.position = v;
                v = Vector3.Lerp(mVirtualCamera.transform.position, mSimuCar.transform.position + originOffset, Time.deltaTime * lerpSpeed * 10f);
                mVirtualCamera.GetComponent<Camera>().orthographicSize = size;
                size = Mathf.Lerp(mVirtualCamera.GetComponent<Camera>().orthographicSize, originSize, Time.deltaTime * lerpSpeed);
                if (isTPVBegin) break;
                yield return true;
            }
        }
        // Reset reappears only when the code is not running, matching OnRunOrStopToggleClick.
        if (!RunOrStopToggle.isOn)
            ResetButton.gameObject.SetActive(true);
        ResetEyeToogle();
        // Clearing this lets CameraViewControl resume.
        isCameraViewChange = false;
        Debuger.Log("log_ver1.0", "camera change complete");
        yield return true;
    }

    private void ResetEyeToogle()
    {
        // Restores full alpha and interactivity after CameraChange dimmed the toggle.
        Color tempColor = EyeToggle.transform.Find("Image").GetComponent<Image>().color;
        EyeToggle.transform.Find("Image").GetComponent<Image>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 1.0f);
        EyeToggle.interactable = true;
    }

    private bool isEqual(Vector3 v1, Vector3 v2)
    {
        Vector3 tempV = (v1 - v2);
        // Positions within 0.01 units count as equal.
        if (tempV.magnitude <= 0.01f) return true;
        return false;
    }

    private bool isEqual(Quaternion q1, Quaternion q2)
    {
        // Compared by the angle between the rotations, so close rotations count as equal at any
        // Euler angle.
        float angle = Quaternion.Angle(q1, q2);
        // The 0.001-degree threshold is much tighter than the 0.01-unit position test, so rotation
        // usually ends the loop last.
        if (angle <= 0.001f) return true;
        return false;
    }
}
}
