/*
 * Holds the game's input state: a mouse delta, eight key flags and a horizontal axis, which Player
 * reads. With no finger on screen, Update fills them from the mouse and the A/D or arrow keys.
 * With touches, VirtualPad writes them instead. The axis is always derived from the Left and Right
 * keys by updateAxisByKey.
 */
using UnityEngine;

public class InputMgr : SingletonMonoBehaviour<InputMgr>
{

    //!< ゲーム内入力
    Vector2 InputMouse = new Vector2();
    /// <summary>
    /// Indexed by the InputKey value cast to int, so InputKey values must stay below 8.
    /// </summary>
    bool[] inputKey = new bool[8];
    Vector2 InputAxis = new Vector2();

    public void ResetMouse()
    {
        InputMouse = Vector2.zero;
    }

    public Vector2 GetMouse()
    {
        return InputMouse;
    }

    public void SetMouse(Vector2 axis)
    {
        InputMouse = axis;
    }

    public void ResetKey()
    {
        for (int i = 0; i < inputKey.Length; ++i)
        {
            inputKey[i] = false;
        }
    }

    public bool GetKey(InputKey key)
    {
        return inputKey[(int)key];
    }

    public void SetKey(InputKey key, bool isDown)
    {
        inputKey[(int)key] = isDown;
    }

    public Vector2 GetAxis()
    {
        return InputAxis;
    }

    void SetAxis(Vector2 a)
    {
        InputAxis = a;
    }

    //!< 角度補正
    private float ParseAngle(float angle)
    {
        // Angles of 180 or more move into the negative range (270 becomes -90); smaller values
        // pass through unchanged.
        if (angle >= 180)
        {
            angle = angle - 360;
            return angle;
        }

        return angle;
    }

    void Update()
    {
        // Keyboard and mouse are read only when no touch exists, leaving touch frames to
        // VirtualPad.
        if (Input.touches.Length == 0) UpdateKeysPC();
    }

    private void UpdateKeysPC()
    {
        InputMouse = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));

        SetKey(InputKey.Left, Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow));
        SetKey(InputKey.Right, Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow));

        updateAxisByKey();
    }

    /// <summary>
    /// Left subtracts one and Right adds one, so holding both gives 0 and x is always -1, 0 or 1.
    /// </summary>
    public void updateAxisByKey()
    {
        Vector2 axis = new Vector2();
        if (GetKey(InputKey.Left))
        {
            axis.x--;
        }
        if (GetKey(InputKey.Right))
        {
            axis.x++;
        }

        SetAxis(axis);
    }
}
