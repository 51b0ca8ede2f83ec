/*
 * Builds a flat 25-by-25 subdivided ProBuilder plane at startup, then each frame moves this object
 * over it along a smooth Perlin-noise path and highlights the face whose center is closest. Start
 * creates the mesh and aims the main camera. Update moves the object, sets the previous highlight
 * back to white, scans every face through FaceCenter, and paints the winner blue. The plane and
 * the last highlighted face carry over between frames.
 */
using UnityEngine;
using ProBuilder2.Common;

public class HighlightNearestFace : MonoBehaviour
{
	pb_Object target;
	pb_Face nearest;		// Don't hold the memory of finding a new "closest" face each Update, so store it in a variable instead of allocating new memory
							// until we find a closer one.
	
	// Make a nice little field you can run around a 3D level, and highlight the single nearest triangle in ProBuilder
	public float travel = 50f;
	public float speed = 0.2f;
	
	void Start()
	{
		target = pb_ShapeGenerator.PlaneGenerator(travel, travel, 25, 25, Axis.Up, false);

		target.SetFaceMaterial(target.faces, pb_Constant.DefaultMaterial);
		target.transform.position = new Vector3(travel * .5f, 0f, travel * .5f);
		target.ToMesh();
		target.Refresh();

		Camera cam = Camera.main;
		cam.transform.position = new Vector3(25f, 40f, 0f);
		cam.transform.localRotation = Quaternion.Euler(new Vector3(65f, 0f, 0f));
	}
	
	void Update()
	{
		// Every Update, move this object around
		// Grab new float sample from a random position
		float r = Time.time * speed;
		
		// Make Vector3 from our new random float
		Vector3 dest = new Vector3(Mathf.PerlinNoise(r, r) * travel, 2f, Mathf.PerlinNoise(r+1f, r+1f) * travel);
		
		// Stick it on to our transform
		transform.position = dest;

		if(target == null)
		{
			Debug.LogWarning("Missing the ProBuilder Mesh target!");
			return;
		}

		// Get our position in the target mesh space
		Vector3 tp = target.transform.InverseTransformPoint(transform.position);

		// Set the last nearest face color back to default
		if(nearest != null)
		{
			target.SetFaceColor(nearest, Color.white);
		}

		int faceCount = target.faces.Length;

		float dist = Mathf.Infinity;
		// Starting dist at infinity means the first face always wins the first comparison. Seeding
		// nearest with faces[0] keeps it non-null even before the loop runs.
		nearest = target.faces[0];

		for(int i = 0; i < faceCount; i++)
		{
			// Both points are in the mesh's local space: tp came from InverseTransformPoint, and
			// FaceCenter averages the raw local vertex positions.
			float d = Vector3.Distance( tp, FaceCenter(target, target.faces[i]) );
			
			if(d < dist)
			{
				dist = d;
				nearest = target.faces[i];
			}
		}

		// Set the one we found to blue
		target.SetFaceColor(nearest, Color.blue);
		// Applies both of this frame's color changes, the reset to white and the new blue, in one
		// refresh.
		target.RefreshColors();
	}

	Vector3 FaceCenter(pb_Object pb, pb_Face face)
	{
		Vector3[] vertices = pb.vertices;
		Vector3 c = Vector3.zero;

		// distinctIndices lists each corner once, so the center is a plain mean. For example,
		// corners at x = 0, 0, 2, 2 give x = 1.
		foreach(int index in face.distinctIndices)
		{
			c.x += vertices[ index ].x;
			c.y += vertices[ index ].y;
			c.z += vertices[ index ].z;
		}

		float count = face.distinctIndices.Length;

		c.x /= count;
		c.y /= count;
		c.z /= count;

		return c;
	}
}
