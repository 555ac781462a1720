/*
 * Turns touches on VirtualPad-layer colliders, seen through the GUI camera, into InputMgr input.
 * Each frame the keys and mouse are cleared. Each touch is then handled as the finger holding the
 * slider, or raycast to find the Left key, Right key or slider handle. The axis is rebuilt from
 * the keys. The slider handle follows its finger between two markers, giving a value from -1 to 1
 * that becomes InputMgr's mouse x, and it eases back to centre when not moved.
 */
using UnityEngine;

public class VirtualPad : MonoBehaviour
{
    const string LeftKeyName = "LeftKey";
    const string RightKeyName = "RightKey";

    const string SwipeAreaName = "SwipeArea";
    const string SwipeSliderName = "SwipeSlider";

    [SerializeField]
    Camera GUICamera;

    LayerMask padLayerMask;

    float CurrentSliderDelta;

    /// <summary>
    /// -1 marks that no finger holds the slider.
    /// </summary>
    int SwipingFingerID = -1;

    Vector3 SwipeStartOffset;

    [SerializeField]
    Transform SwipeLeftMax;

    [SerializeField]
    Transform SwipeRightMax;

    [SerializeField]
    Transform SwipeSlider;

    Vector3 SwipeSliderStartPos;

    /// <summary>
    /// Set whenever the slider position is written, and cleared by Update, so easing runs only in
    /// frames where no finger moved the slider.
    /// </summary>
    bool SwipedCurrentFrame;

    void Start()
    {
        // A single-bit mask, so raycasts see only the VirtualPad layer.
        padLayerMask = 1 << LayerMask.NameToLayer("VirtualPad");

        InitSlider();
    }

    public void OnOpen()
    {
    }

    void Update()
    {
        // Runs before easing, so a drag this frame suppresses the pull back to centre.
        updateTouch();

        if (!SwipedCurrentFrame)
        {
            updateNotTouchedSlider();
        }
        else
        {
            SwipedCurrentFrame = false;
        }
    }

    void updateTouch()
    {
        // Cleared every frame, so a key counts only while a finger is on it.
        SingletonMonoBehaviour<InputMgr>.Instance.ResetKey();
        SingletonMonoBehaviour<InputMgr>.Instance.ResetMouse();

        for (int i = 0; i < Input.touches.Length; i++)
        {
            Touch touch = Input.touches[i];

            // The finger holding the slider skips the raycast and keeps driving the slider even
            // after leaving the handle.
            if (SwipingFingerID == touch.fingerId)
            {
                updateSlider(touch);
            }
            else
            {
                Vector2 pos = touch.position;
                GameObject hitObj = CheckTouchingButton(pos);
                if (hitObj != null)
                {
                    OnKey(hitObj, touch);
                }
            }
        }

        // Rebuilt after all touches set their keys, giving -1, 0 or 1.
        SingletonMonoBehaviour<InputMgr>.Instance.updateAxisByKey();
    }

    /// <summary>
    /// スクリーン座標系の位置に存在するvirtualPadを見つける.
    /// </summary>
    /// <param name="pos">スクリーン座標系の位置</param>
    /// <returns>見つからない場合 null </returns>
    GameObject CheckTouchingButton(Vector2 pos)
    {
        RaycastHit hit;
        Ray ray = GUICamera.ScreenPointToRay(pos);

        // Returns the nearest collider on the VirtualPad layer along the camera ray.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, padLayerMask))
        {
            return hit.collider.gameObject;
        }
        else
        {
            return null;
        }
    }

    void OnKey(GameObject key, Touch touch)
    {
        // Matches on GameObject names, so the scene objects must be named exactly as the
        // constants.
        switch (key.name)
        {
            case LeftKeyName:
                SingletonMonoBehaviour<InputMgr>.Instance.SetKey(InputKey.Left, true);
                break;
            case RightKeyName:
                SingletonMonoBehaviour<InputMgr>.Instance.SetKey(InputKey.Right, true);
                break;
            case SwipeSliderName:
                OnKeySlider(touch);
                break;
        }
    }

    #region w sliderControll
    private void InitSlider()
    {
        SwipeSliderStartPos = SwipeSlider.transform.position;
    }

    void OnKeySlider(Touch touch)
    {
        // From now on this finger owns the slider until its touch ends or is cancelled.
        SwipingFingerID = touch.fingerId;

        // Offset between the handle and the finger's world point at grab time.
        SwipeStartOffset = SwipeSlider.transform.position - GUICamera.ScreenToWorldPoint(touch.position);
    }

    void updateSlider(Touch touch)
    {
        switch (touch.phase)
        {
            case TouchPhase.Began:
                OnKeySlider(touch);
                break;
            case TouchPhase.Canceled:
            case TouchPhase.Ended:
                // Releasing frees the slider; with no movement written this frame, easing starts
                // in the same Update.
                SwipingFingerID = -1;
                break;


            case TouchPhase.Stationary:
            // Stationary is handled like Moved, so a held finger keeps rewriting its value every
            // frame.
            case TouchPhase.Moved:
                onMovedSlider(touch);
                break;
        }

    }

    void onMovedSlider(Touch touch)
    {
        Vector3 worldPos = GUICamera.ScreenToWorldPoint(touch.position);

        float sliderMaxX = SwipeLeftMax.position.x;
        float sliderMinX = SwipeRightMax.position.x;

        float sliderCenterX = (sliderMaxX + sliderMinX) / 2;
        // With the left marker at x -2 and the right at 2: centre 0, range 2, so a finger at 1
        // gives 0.5, and one at 5 is clamped to 2, giving 1.
        float sliderRange = (sliderMinX - sliderMaxX) / 2.0f;

        float insidePosX = Mathf.Clamp(worldPos.x, sliderMaxX, sliderMinX);

        float targetPosX = insidePosX - sliderCenterX;

        // -1 at SwipeLeftMax and +1 at SwipeRightMax, provided the left marker has the smaller x.
        CurrentSliderDelta = targetPosX / sliderRange;

        onUpdatedSliderDelta();
    }

    void updateNotTouchedSlider()
    {
        // Keeps 80 percent per frame: 1 becomes 0.8, then 0.64, approaching centre.
        CurrentSliderDelta = Mathf.Lerp(CurrentSliderDelta, 0.0f, 0.2f);
        onUpdatedSliderDelta();
        // Cancels the flag set by onUpdatedSliderDelta, so easing continues next frame unless a
        // drag intervenes.
        SwipedCurrentFrame = false;
    }

    void onUpdatedSliderDelta()
    {
        float sliderMaxX = SwipeLeftMax.position.x;
        float sliderMinX = SwipeRightMax.position.x;

        float sliderCenterX = (sliderMaxX + sliderMinX) / 2;
        float sliderRange = (sliderMinX - sliderMaxX) / 2.0f;

        // Inverse of the delta calculation: 0.5 with centre 0 and range 2 puts the handle at 1.
        float newPosX = sliderCenterX + (CurrentSliderDelta * sliderRange);

        // Written after updateTouch's reset, so this value is what Player reads to rotate the arm.
        SingletonMonoBehaviour<InputMgr>.Instance.SetMouse(new Vector2(CurrentSliderDelta, 0));

        updateSliderImage(newPosX);
        SwipedCurrentFrame = true;
    }

    void updateSliderImage(float x)
    {
        // Only x moves; y and z stay at the handle's starting position.
        SwipeSlider.transform.position = new Vector3(x, SwipeSliderStartPos.y, SwipeSliderStartPos.z);
    }

    #endregion
}
