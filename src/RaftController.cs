/*
 * Sways the object along X around its start position with a sine wave, keeping Y and Z fixed and
 * picking a new random amplitude each full cycle.
 */
using UnityEngine;

public class RaftController : MonoBehaviour
{
    [Header("Parameter")]
    public float angularVelocityX = 0.5f;
    public float[] amplitudeXRange = new float[] { 1.0f, 3.0f };

    private Vector3 _initPos;
    private float _elapsedTime;
    private float _amplitudeX;

    void Start()
    {
        _initPos = transform.position;
        _amplitudeX = Random.Range(amplitudeXRange[0], amplitudeXRange[1]);
    }

    // Update is called once per frame
    void Update()
    {
        _elapsedTime += Time.deltaTime;

        var x = _initPos.x + _amplitudeX * Mathf.Sin(angularVelocityX * _elapsedTime);
        transform.position = new Vector3(x, _initPos.y, _initPos.z);

        // One period ends when the phase reaches 2π; with 0.5 that is about 12.57 s. Resetting
        // time there puts the raft near its start, so the new amplitude causes little jump.
        if (angularVelocityX * _elapsedTime >= 2 * Mathf.PI)
        {
            _amplitudeX = Random.Range(amplitudeXRange[0], amplitudeXRange[1]);
            _elapsedTime = 0.0f;
        }
    }
}
