/*
 * Swaps a vehicle's child mesh materials for their destroyed versions. Awake works out, for each
 * child MeshRenderer, which material it will get: it matches the renderer's shared material
 * against startMaterials and takes the destroyedMaterials entry at the same index.
 * ChangeMaterialToDestroyed later applies all of them at once and turns on the explosion's fire
 * object.
 */
using UnityEngine;

public class ChangeMaterial : MonoBehaviour {

    public Material[] startMaterials;
    public Material[] destroyedMaterials;

    MeshRenderer[] meshRenderers;
    Material[] toChangeMaterials;

    public Explosions explosions;

    private void Awake() {
        meshRenderers = GetComponentsInChildren<MeshRenderer>();
        toChangeMaterials = new Material[meshRenderers.Length];
        for (int i = 0; i < meshRenderers.Length; i++) {
            toChangeMaterials[i] = meshRenderers[i].sharedMaterial;
            for (int j = 0; j < startMaterials.Length; j++) {
                if (meshRenderers[i].sharedMaterial == startMaterials[j]) {
                    // destroyedMaterials must be at least as long as startMaterials, because the
                    // index j is reused. The first matching start material wins.
                    toChangeMaterials[i] = destroyedMaterials[j];
                    break;
                }
            }
        }
    }

    public void ChangeMaterialToDestroyed() {
        for (int j = 0; j < meshRenderers.Length; j++) {
            // Renderers whose material matched nothing keep their own.
            meshRenderers[j].sharedMaterial = toChangeMaterials[j];
        }
        explosions.fire.SetActive(true);
    }

}
