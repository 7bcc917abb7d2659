using UnityEngine;

// What both sides' players share; each side keeps its own Instance.
public class AimingVikingsPlayer : MonoBehaviour
{
    public bool is_Dead;
    public bool isAiming;
    public bool IsBlockLevel;

    public GameObject spear;
    public GameObject spear_bullet;
    public float force = 5f;

    Vector2 aim;

    // The spear points along the pull, from the current point back to where the touch began.
    public void RotateAimingBlog(Vector2 start, Vector2 current)
    {
        aim = start - current;
        spear.transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(aim.y, aim.x) * Mathf.Rad2Deg);
    }

    // A longer pull throws faster.
    public void LaunchSpear()
    {
        spear.SetActive(false);
        GameObject bullet = Instantiate(spear_bullet, spear.transform.position, spear.transform.rotation);
        bullet.GetComponent<Rigidbody2D>().velocity = aim * force;
    }
}
