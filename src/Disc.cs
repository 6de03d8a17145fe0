using UnityEngine;

public class Disc : MonoBehaviour {

	public float speed;
    Rigidbody2D _movingBody;

	// Use this for initialization
	void Start ()
    {
        _movingBody = transform.GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update ()
    {
        // A missing Rigidbody2D leaves the disc still instead of throwing.
        if(_movingBody != null)
            _movingBody.angularVelocity = speed;
	}
}
