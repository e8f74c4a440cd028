/*
 * Each LateUpdate, sets the material's vertical tiling to the current Y scale divided by the Y
 * scale seen in Awake, so the texture repeats rather than stretches.
 */
using UnityEngine;

public class AdaptUVToScale :  MonoBehaviour {
    private Renderer _renderer;
    private Transform _transform;
    private Vector3 originalScale;
     
    void Awake() 
    {
        _renderer = renderer;
        _transform = transform;
        originalScale = transform.localScale;
    }
     
    void LateUpdate()
    {
        Material material = _renderer.material;
        Vector2 newMainTextureOffset = material.mainTextureOffset;
        Vector2 newMainTextureScale = material.mainTextureScale;
        newMainTextureScale.y = _transform.localScale.y / originalScale.y;
        // Keeps offset plus tiling at 1, so texture V = 1 stays where the mesh's own V is 1:
        // doubled height gives tiling 2 and offset -1.
        newMainTextureOffset.y = 1.0f - newMainTextureScale.y;
        material.mainTextureOffset = newMainTextureOffset;
        material.mainTextureScale = newMainTextureScale;
        _renderer.material = material;
    }
}
