/*
 * Puts side textures onto six room materials under "_MainTex". Awake and inspector changes apply
 * the default textures, skipping any side left empty. SetSideTexture swaps one side later.
 */
using UnityEngine;

public class RoomTextureLoader : MonoBehaviour {

	[System.Serializable]
	public class Textures {
		public Texture front;
		public Texture back;
		public Texture left;
		public Texture right;
		public Texture top;
		public Texture bottom;
	}

	[System.Serializable]
	public class Materials {
		public Material front;
		public Material back;
		public Material left;
		public Material right;
		public Material top;
		public Material bottom;
	}

	[SerializeField]
	private Materials materials;

	[SerializeField]
	private Textures textures;

	public enum Side {
		Front,
		Back,
		Left,
		Right,
		Top,
		Bottom,
	}

	private void Awake() {
		SetDefaultTextures();
	}

	private void OnValidate() {
		SetDefaultTextures();
	}

	private void SetDefaultTextures() {
		// The change lands on the material itself, so every renderer sharing that material changes
		// too.
		if (textures.front != null) {
			materials.front.SetTexture("_MainTex", textures.front);
		}
		if (textures.back != null) {
			materials.back.SetTexture("_MainTex", textures.back);
		}
		if (textures.left != null) {
			materials.left.SetTexture("_MainTex", textures.left);
		}
		if (textures.right != null) {
			materials.right.SetTexture("_MainTex", textures.right);
		}
		if (textures.top != null) {
			materials.top.SetTexture("_MainTex", textures.top);
		}
		if (textures.bottom != null) {
			materials.bottom.SetTexture("_MainTex", textures.bottom);
		}
	}

	public void SetSideTexture(Side side, Texture texture) {
		Material material = null;
		switch (side) {
			case Side.Front:
			material = materials.front;
			break;
			case Side.Back:
			material = materials.back;
			break;
			case Side.Left:
			material = materials.left;
			break;
			case Side.Right:
			material = materials.right;
			break;
			case Side.Top:
			material = materials.top;
			break;
			case Side.Bottom:
			material = materials.bottom;
			break;
		}
		// Only an unmatched Side is skipped here; a null texture is still passed through to the
		// material.
		if(material != null) {
			material.SetTexture("_MainTex", texture);
		}
	}
}
