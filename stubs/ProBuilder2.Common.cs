// Replacement for the ProBuilder2.Common mesh library: a flat plane on a new object, split into a
// grid of quad faces, whose face colours are kept to be read. Nothing is drawn here.
using UnityEngine;

namespace ProBuilder2.Common {
	public enum Axis { Up }

	public static class pb_Constant {
		public static readonly Material DefaultMaterial = new Material { name = "Default" };
	}

	public class pb_Face {
		public int[] distinctIndices;
		public Color color = Color.white;
		public Material material;
	}

	public class pb_Object : Component {
		public Vector3[] vertices;
		public pb_Face[] faces;

		public void SetFaceMaterial(pb_Face[] faces, Material material) {
			foreach (pb_Face face in faces)
				face.material = material;
		}

		public void SetFaceColor(pb_Face face, Color color) { face.color = color; }
		public void ToMesh() { }
		public void Refresh() { }
		public void RefreshColors() { }
	}

	public static class pb_ShapeGenerator {
		// A plane facing up, centred on its object, widthCuts by heightCuts faces.
		public static pb_Object PlaneGenerator(float width, float height, int widthCuts, int heightCuts, Axis axis, bool smooth) {
			pb_Object pb = new GameObject("Plane").AddComponent<pb_Object>();
			pb.vertices = new Vector3[(widthCuts + 1) * (heightCuts + 1)];
			for (int z = 0; z <= heightCuts; z++)
				for (int x = 0; x <= widthCuts; x++)
					pb.vertices[z * (widthCuts + 1) + x] = new Vector3(width * x / widthCuts - width / 2, 0, height * z / heightCuts - height / 2);
			pb.faces = new pb_Face[widthCuts * heightCuts];
			for (int z = 0; z < heightCuts; z++)
				for (int x = 0; x < widthCuts; x++) {
					int corner = z * (widthCuts + 1) + x;
					pb.faces[z * widthCuts + x] = new pb_Face { distinctIndices = new[] { corner, corner + 1, corner + widthCuts + 1, corner + widthCuts + 2 } };
				}
			return pb;
		}
	}
}
