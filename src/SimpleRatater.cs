/*
 * Spins Obj each frame around its own axes by RotateObj, in degrees per second, and skips rotation
 * while the time scale is zero.
 */
using UnityEngine;

/// <summary>
///  Компонент для вращения передаваемого объекта
/// </summary>
[AddComponentMenu("MyScripts/Scene/EathMoon")]
public class SimpleRatater : MonoBehaviour
{
    [Header("Вращаемый объект")]
    public Transform Obj;
    
    [Header("Вектор вращения")]
    public Vector3 RotateObj = new Vector3(0, 0, 0);

    private void Update()
    {
        if (Time.timeScale != 0f)
        {
            // Scaling by deltaTime makes the rotation independent of frame rate.
            Obj.Rotate(RotateObj * Time.deltaTime);
        }
    }
}
