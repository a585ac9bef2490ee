/*
 * On Start, runs the attached Breaker's SplitMesh as a coroutine; Breaked only logs.
 */
using UnityEngine;

public class BreakMe : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(this.gameObject.GetComponent<Breaker>().SplitMesh());
    }

    public void Breaked()
    {
        Debug.Log("Breaked !!!");
    }
}
