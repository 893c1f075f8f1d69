using UnityEngine;

//для плашек - следящих голову игрока
public class LookToCamera : MonoBehaviour {
    private bool HaveStart;
    /// <summary>
    /// When false, rotation follows HeadSkeletonMover position updates instead of every frame.
    /// </summary>
    public bool RotateAlways; // false - для изменения только при обновлении HeadSkeleton позиции
    //внуртреннее
    Quaternion localOffset;

    void OnEnable() {
        // Skips the first enable, which comes before Start has recorded localOffset.
        if (HaveStart) {
            UpdateRotate();
        }
    }

    void Start() {
        localOffset = transform.localRotation;
        if (!RotateAlways) {
            HeadSkeletonMover.Singleton.UpdatePosition += UpdateRotate;
            UpdateRotate(); //при старте сразу
        }
        HaveStart = true;
    }
    void OnDestroy() {
        // The singleton may already be gone at teardown, so it is checked before unsubscribing.
        if (!RotateAlways && HeadSkeletonMover.Singleton != null) {
            HeadSkeletonMover.Singleton.UpdatePosition -= UpdateRotate;
        }
    }

    void Update() {
        if (RotateAlways) {
            UpdateRotate();
        }
    }

    public void UpdateRotate() {
        // только инверсия - исправляет червовость а так-же устраняет тряску при резком движении головой
        float newY = Quaternion.LookRotation(transform.position - CamPlatformManager.getRatatedHead.position).eulerAngles.y;
        transform.rotation = Quaternion.Euler(0, newY, 0);
        // Reapplies the rotation the object had at Start on top of the facing yaw.
        transform.localRotation *= localOffset;
    }
}
