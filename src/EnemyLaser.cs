/*
 * Moves an enemy laser down at the serialized speed each frame and destroys it once it drops below
 * y -6.
 */
using UnityEngine;

public class EnemyLaser : MonoBehaviour
{
    [SerializeField] private float speed;

    private void Start()
    {
    }

    private void Update()
    {
        transform.Translate(Vector3.down * (speed * Time.deltaTime));
        Debug.Log("enemy laser translating " + transform.position);
        if (transform.position.y < -6f)
        {
            Destroy(gameObject);
        }
    }
}
