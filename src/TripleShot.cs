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
    /// The whole group is removed as soon as its set of child lasers changes.
    /// </summary>
    void OnTransformChildrenChanged()
    {
        Destroy(this.gameObject);
    }
}
