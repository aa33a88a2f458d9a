using UnityEngine;
using rha;

/// <summary>
/// A live shell: flies along its forward and, on what its ray meets along each step, compares its
/// penetration with the armour there.
/// </summary>
public class shellScript : MonoBehaviour
{
    public float shellSpeed = 150f;
    public float penetration = 50f;
    public float damageMin = 3f;
    public float damageMax = 6f;
    public float lifeTime = 2f;
    public LayerMask shellMask;
    public GameObject ricochetDebris;

    void Start()
    {
        // A shell that hits nothing is removed once its lifetime, and so its range, is spent.
        Destroy(gameObject, lifeTime);
    }

    void Update()
    {
        float step = shellSpeed * Time.deltaTime;
        RaycastHit shellHit;
        Ray shellRay = new Ray(transform.position, transform.forward);

        if (Physics.Raycast(shellRay, out shellHit, step, shellMask))
        {
            armourThickness armour = shellHit.collider.GetComponent<armourThickness>();
            if (armour != null)
            {
                // The messages go up from the armour to the tank's scripts; the player's tank has
                // no knockback, so none needs a receiver.
                if (penetration >= armour.rhaThickness)
                {
                    shellHit.collider.SendMessageUpwards("DecreaseHP", Random.Range(damageMin, damageMax), SendMessageOptions.DontRequireReceiver);
                    shellHit.collider.SendMessageUpwards("KnockbackPen", transform.forward, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    shellHit.collider.SendMessageUpwards("KnockbackDink", transform.forward, SendMessageOptions.DontRequireReceiver);
                    Instantiate(ricochetDebris, shellHit.point, Quaternion.LookRotation(transform.forward * -1, Vector3.up));
                }
                shellHit.collider.SendMessageUpwards("makeAware", SendMessageOptions.DontRequireReceiver);
            }
            Destroy(gameObject);
        }
        else
        {
            transform.position += transform.forward * step;
        }
    }
}
