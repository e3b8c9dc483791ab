using UnityEngine;

public class TripleShot : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// The group is removed once its last child laser is gone.
    /// </summary>
    void OnTransformChildrenChanged()
    {
        if (transform.childCount == 0)
            Destroy(this.gameObject);
    }
}
