using UnityEngine;

public class Laser : MonoBehaviour
{
    [SerializeField] private float speed;

    private void Start()
    {
    }

    private void Update()
    {
        transform.Translate(Vector3.up * (speed * Time.deltaTime));
        // Removed above y = 8, past the top of the screen, and counted as a wasted laser.
        if (transform.position.y > 8f)
        {
            var playerGameObject = GameObject.FindWithTag("Player");
            if (playerGameObject != null)
            {
                playerGameObject.GetComponent<Player>().LaserWasted();
            }

            Destroy(gameObject);
        }
    }
}
