/*
 * Shatters a mesh into one physics-driven fragment per triangle when JustBreak starts SplitMesh.
 * Each fragment copies its triangle's vertices, normals and UVs, gets a box collider and a
 * rigidbody pushed by an explosion, and is destroyed after TimeDestroy seconds. Afterwards
 * ancestors are sent Breaked, and this object or an ancestor chosen by numOfToParent is hidden and
 * destroyed.
 */
using UnityEngine;
using System.Collections;

public class Breaker : MonoBehaviour
{
	public PhysicsMaterial Physic;
	public float MinSize = 0.2f;
	public float ExplostionForce = 10;
	public float ExplotionRadius = 10;
	public float TimeDestroy = 5;
	private Vector3 myscale;
	/// <summary>
	/// Picks how many levels above the parent the fragments attach to. The destroyed object is one
	/// level below that attachment point, so the fragments outlive it.
	/// </summary>
	[SerializeField, Range(0, 2)] private int numOfToParent;

	void Start()
	{
		// Captured once at start and applied to every fragment, so fragments take this object's
		// starting local scale.
		myscale = transform.localScale;
	}

	public void JustBreak()
	{
		StartCoroutine(SplitMesh());
	}

	public IEnumerator SplitMesh()
	{
		if (GetComponent<MeshFilter>() == null && GetComponent<SkinnedMeshRenderer>() == null)
		{
			yield break;
		}

		if (GetComponent<Collider>())
		{
			GetComponent<Collider>().enabled = false;
		}

		Mesh mesh = new Mesh();

		if (GetComponent<MeshFilter>())
		{
			mesh = GetComponent<MeshFilter>().mesh;
		}

		else if (GetComponent<SkinnedMeshRenderer>())
		{
			mesh = GetComponent<SkinnedMeshRenderer>().sharedMesh;
		}




		Material[] materials = new Material[0];

		if (GetComponent<MeshRenderer>())
		{
			materials = GetComponent<MeshRenderer>().materials;
		}

		else if (GetComponent<SkinnedMeshRenderer>())
		{
			materials = GetComponent<SkinnedMeshRenderer>().materials;
		}



		Vector3[] vertices = mesh.vertices;
		Vector3[] normals = mesh.normals;
		Vector2[] uvs = mesh.uv;

		// Submesh index i also selects materials[i], so each fragment keeps the material of the
		// submesh its triangle came from.
		for (int i = 0; i < mesh.subMeshCount; i++)
		{
			int[] triangles = mesh.GetTriangles(i);
			for (int t = 0; t < triangles.Length; t += 3)
			{
				Vector3[] newVertices = new Vector3[3];
				Vector3[] newNormals = new Vector3[3];
				Vector2[] newUvs = new Vector2[3];

				for (int n = 0; n < 3; n++)
				{
					int vertexindex = triangles[t + n];
					newVertices[n] = vertices[vertexindex];
					newUvs[n] = uvs[vertexindex];
					newNormals[n] = normals[vertexindex];
				}
				// The indices 0,1,2 and 2,1,0 draw the triangle with both windings, so the
				// fragment is visible from either side.
				Mesh newMesh = new Mesh
				{
					vertices = newVertices,
					normals = newNormals,
					uv = newUvs,
					triangles = new int[] { 0, 1, 2, 2, 1, 0 }
				};
				GameObject go = new GameObject("Fleck " + (t / 3).ToString());

				if (numOfToParent == 0)
				{
					go.transform.parent = gameObject.transform.parent.gameObject.transform;
				}
				else if (numOfToParent == 1)
				{
					go.transform.parent = gameObject.transform.parent.parent.gameObject.transform;
				}
				else if (numOfToParent == 2)
				{
					go.transform.parent = gameObject.transform.parent.parent.parent.gameObject.transform;
				}
				go.transform.SetPositionAndRotation(transform.position,transform.rotation);

				go.AddComponent<MeshRenderer>().material = materials[i];
				go.AddComponent<MeshFilter>().mesh = newMesh;
				go.AddComponent<BoxCollider>();
				var boyutobj = go.GetComponent<BoxCollider>();
				boyutobj.material = Physic;
				// A single flat triangle gives the auto-sized box collider zero thickness along at
				// least one axis, so each zero axis is padded to MinSize.
				if (boyutobj.size.x <= 0)
				{
					boyutobj.size = new Vector3(MinSize, boyutobj.size.y, boyutobj.size.z);
				}
				if (boyutobj.size.y <= 0)
				{
					boyutobj.size = new Vector3(boyutobj.size.x, MinSize, boyutobj.size.z);
				}
				if (boyutobj.size.z <= 0)
				{
					boyutobj.size = new Vector3(boyutobj.size.x, boyutobj.size.y, MinSize);
				}
				// The explosion origin jitters within half a unit horizontally and up to half a
				// unit above this object, so fragments scatter unevenly.
				Vector3 exppos = new Vector3(transform.position.x + Random.Range(-0.5f, 0.5f), transform.position.y + Random.Range(0, 0.5f), transform.position.z + Random.Range(-0.5f, 0.5f));

				go.AddComponent<Rigidbody>().AddExplosionForce(ExplostionForce, exppos, ExplotionRadius);
				go.transform.localScale = myscale;
				go.layer = 7;
				Destroy(go, TimeDestroy);
			}
		}

		// Ancestors with a Breaked method, such as ParticleBreak, react here, and a missing
		// receiver is tolerated.
		SendMessageUpwards("Breaked", SendMessageOptions.DontRequireReceiver);

		GetComponent<Renderer>().enabled = false;
		if (numOfToParent == 0)
		{
			Destroy(gameObject);
		}
		else if (numOfToParent == 1)
		{
			Destroy(gameObject.transform.parent.gameObject);
		}
		else if (numOfToParent == 2)
		{
			Destroy(gameObject.transform.parent.parent.gameObject);
		}
		yield return new WaitForSeconds(1);
	}

}
