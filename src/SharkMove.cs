using UnityEngine;

/// <summary>
/// Script for shark move randamly between the points this is for game journey
/// </summary>
public class SharkMove : MonoBehaviour
{
    public Transform[] movePoints;
    public float speed;
    int pointIndex;
	// Use this for initialization
	void Start ()
    {
        // movePoints must not be empty, or indexing throws.
        pointIndex = Random.Range(0, movePoints.Length);
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Within one unit the shark takes a new random point, which may be the same one.
        if (Vector3.Distance(transform.position, movePoints[pointIndex].position) > 1)
        {
            // Lerp by speed*deltaTime slows the shark as it nears the point.
            transform.position = Vector3.Lerp(transform.position, movePoints[pointIndex].position, speed * Time.deltaTime);
            transform.LookAt(movePoints[pointIndex].position);
        }
        else
        {
            pointIndex = Random.Range(0, movePoints.Length);
        }
	}
}
