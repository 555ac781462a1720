/*
 * Editor aid that draws a wire rectangle gizmo at this object's position, sized for the screen
 * type chosen. Height is fixed at 2 units, so width is roughly twice the aspect ratio. For
 * example, 1024x768 is 4:3, giving 2 × 4/3 ≈ 2.6666.
 */
using UnityEngine;

public class ViewPortRectangle : MonoBehaviour {
    public enum RectType
    {
        iPhone9_16,
        Size1024x768,
        Size1366x768, 
        Size1920x1080,
        _640x480,
    };
    public RectType type;

    void OnDrawGizmos()
    {
        // Set before the switch to the same size as the iPhone case, so a type with no case still
        // draws a 9:16 box.
        Vector3 RectSize = new Vector3(1.1f, 2f, 1f); //iPhone9:16 

        switch (type)
        {
            case RectType.iPhone9_16:
                RectSize = new Vector3(1.1f, 2f, 1f); //iPhone9:16 
                break;
            case RectType.Size1024x768:
                RectSize = new Vector3(2.6666f, 2f, 1f);
                break;
            case RectType.Size1366x768:
                // 1366x768 is about 1.78:1; this width is set a little narrower than twice that.
                RectSize = new Vector3(3.5f, 2f, 1f);
                break;
            case RectType.Size1920x1080:
                RectSize = new Vector3(3.55f, 2f, 1f);
                break;
            case RectType._640x480:
                RectSize = new Vector3(2.67f, 2f, 1f); //640x480
                break;
        }

        // Depth 1 keeps the box flat, facing along z.
        Gizmos.DrawWireCube(transform.position, RectSize); 
    }
}
