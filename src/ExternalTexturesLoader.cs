/*
 * Loads face textures from image files in a folder under Application.dataPath onto the matching
 * renderers, at start and again on each R key press. textureNames[i] goes to renderers[i], so
 * renderers needs at least as many entries as there are names. A missing file falls back to the
 * default material's texture, or is logged when there is none.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class ExternalTexturesLoader : MonoBehaviour {
    [SerializeField]
    private Renderer[] renderers;
    [SerializeField]
    private Material defaultMaterial;
    [SerializeField]
    private string textureDirectory = "Textures";
    [SerializeField]
    private string extension = ".png";
    [SerializeField]
    private string[] textureNames = new string[] { "front", "back", "top", "bottom", "left", "right" };

    private string protocol = "file://";
    private string delimeter = "/";

    void Start() {
        // Started by method name, so the coroutine is looked up as "LoadTextures".
        StartCoroutine("LoadTextures");
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.R)) {
            StartCoroutine("LoadTextures");
        }
    }

    private IEnumerator LoadTextures() {
        for (int i = 0; i < textureNames.Length; i++) {
            // With the defaults this is dataPath + "/Textures/front.png", then back, top and so
            // on.
            string path = Application.dataPath + delimeter + textureDirectory + delimeter + textureNames[i] + extension;
            if (File.Exists(path)) {
                WWW www = new WWW(protocol + path);
                // Yielding the request waits until the file has loaded before its texture is read.
                yield return www;
                renderers[i].material.mainTexture = www.texture;
                // Clamp keeps edge pixels from wrapping across seams where faces meet.
                renderers[i].material.mainTexture.wrapMode = TextureWrapMode.Clamp;
            } else if (defaultMaterial != null) {
                renderers[i].material.mainTexture = defaultMaterial.mainTexture;
            } else {
                Debug.LogError("Couldn't open file: " + path + " and default material is not set.");
            }
        }
    }
}
