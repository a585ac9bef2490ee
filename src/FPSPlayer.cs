/*
 * First-person controller that locks the cursor, yaws the body and pitches the camera from mouse
 * movement, and moves with WASD. On Fire1 it raycasts through the screen centre and sends
 * JustBreak up each hit collider's hierarchy, for example to a Breaker.
 */
using UnityEngine;

public class FPSPlayer : MonoBehaviour
{

	public float SpeedMove = 3;
	public float MouseSensitive = 5;
	public Camera CameraFPS;
	public GameObject ParticleShoot;
	public Texture Curser;

	void OnGUI()
	{
		if (Curser != null)
		{
			
			// Centres the crosshair by offsetting half the texture's size from the screen
			// midpoint.
			GUI.DrawTexture(new Rect(Screen.width / 2 - Curser.width / 2, Screen.height / 2 - Curser.height / 2, Curser.width, Curser.height), Curser);
		}
	}

	void Update()
	{
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
		if (CameraFPS == null)
		{
			return;
		}
		var mousemoveX = Input.GetAxis("Mouse X") * MouseSensitive;
		var mousemoveY = Input.GetAxis("Mouse Y") * MouseSensitive;
		transform.Rotate(Vector3.up * mousemoveX);
		CameraFPS.transform.Rotate(Vector3.left * mousemoveY);


		if (Input.GetKey(KeyCode.W))
		{
			transform.position += transform.forward * SpeedMove * Time.deltaTime;
		}
		if (Input.GetKey(KeyCode.A))
		{
			transform.position += -transform.right * SpeedMove * Time.deltaTime;
		}
		if (Input.GetKey(KeyCode.S))
		{
			transform.position -= transform.forward * SpeedMove * Time.deltaTime;
		}
		if (Input.GetKey(KeyCode.D))
		{
			transform.position += transform.right * SpeedMove * Time.deltaTime;
		}

		if (Input.GetButtonDown("Fire1"))
		{
			Vector3 curserpos = new Vector3(Screen.width / 2, Screen.height / 2, 0);
			// RaycastAll returns every collider along the ray, not only the nearest, so one shot
			// can break several objects lined up behind each other.
			var hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(curserpos));
			for (var i = 0; i < hits.Length; i++)
			{
				if (hits[i].collider != null)
				{
					
					hits[i].collider.SendMessageUpwards("JustBreak", SendMessageOptions.DontRequireReceiver);
					if (ParticleShoot != null) 
					{
						Instantiate(ParticleShoot, hits[i].point, Quaternion.identity);
					}
				}
			}
		}
	}
}
