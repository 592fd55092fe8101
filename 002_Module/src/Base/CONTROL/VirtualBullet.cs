/*
 * On spawn, applies a forward impulse of 600 and schedules destruction after 2 s. On collision it
 * hides its renderer, collider and trail and switches the "Particle" child off and the "Bomb"
 * child on.
 */
using Base.TOOL;
using UnityEngine;

namespace Base.CONTROL
{
    public class VirtualBullet : MonoBehaviour
    {
        void Start()
        {
            GetComponent<Rigidbody>().AddForce(transform.forward * 600, ForceMode.Impulse);
            Destroy(gameObject, 2);
        }
       
        private void OnCollisionEnter(Collision collision)
        {
            transform.Find("Particle").gameObject.SetActive(false);
            transform.Find("Bomb").gameObject.SetActive(true);
            GetComponent<Renderer>().enabled = false;
            GetComponent<Collider>().enabled = false;
            GetComponent<TrailRenderer>().enabled = false;
        }
    }
}
