// Stand-ins for the third-party first-person kit's components that the level script calls: crosshair,
// touch look, mobile HUD and respawner. They hold the values the script sets; the respawner moves its object.
using UnityEngine;

public class vp_NGUICrosshair : MonoBehaviour
{
    public bool AssistedTargeting;
}

public class vp_UITouchLook : MonoBehaviour
{
    public Vector2 RotationSensitivity;
}

public class vp_NGUISimpleHUDMobile : MonoBehaviour
{
}

public class vp_Respawner : MonoBehaviour
{
    public void PickSpawnPoint()
    {
        GameObject[] points = GameObject.FindGameObjectsWithTag("SpawnPoint");
        transform.position = points[new System.Random().Next(points.Length)].transform.position;
    }
}
