/*
 * Plays a sprite-sheet animation by stepping this renderer's shared material texture offset
 * through a grid of columns by rows frames at framesPerSecond. Start sets the tile scale to one
 * cell and launches a coroutine that runs for the object's lifetime. Every renderer sharing that
 * material shows the same frame.
 */
using UnityEngine;

[System.Serializable]
public class LevelsMapMarkerAnimator : MonoBehaviour {
    public int columns;
    public int rows;
    public float framesPerSecond;
    public int maxItems;
    private int index;
    private Vector2 size;
    public LevelsMapMarkerAnimator() {
        columns = 8;
        rows = 8;
        framesPerSecond = 60.0f;
    }
    public virtual void Start() {
        StartCoroutine(updateTiling());
        size = new Vector2(1.0f / columns, 1.0f / rows);
        this.renderer.sharedMaterial.SetTextureScale("_MainTex", size);
    }
    private System.Collections.IEnumerator updateTiling() {
        while (true) {
            index++;
            // Past maxItems the frame index restarts at 8, not 0.
            if (index >= maxItems) {
                index = 8;
            }
            var rowNumber = index / columns;
            var columnNumber = index % columns;
            // Offsets step across each row from the top, e.g. with 8 columns frame 10 is row 1,
            // column 2, at offset (0.25, 0.75).
            Vector2 offset = new Vector2((columnNumber * size.x), (1 - (rowNumber + 1) * size.y));
            this.renderer.sharedMaterial.SetTextureOffset("_MainTex", offset);
            yield return new WaitForSeconds((1.0f / framesPerSecond));
        }
    }
}
