using UnityEngine;

/// <summary>
/// Puts this mesh, often a TextMesh, on a named sorting layer.
/// </summary>
public class LayerSort : MonoBehaviour {
    // Use this for finding the sorting layer in the layer drop down menu.
    public enum Layers
    {
        /// <summary>
        /// The names must match the project's sorting layers exactly, since ToString supplies the
        /// layer name.
        /// </summary>
        Background,
        Effect,
        Hero,
        Monster,
        UI
    };

    // Sorting Layer
    public Layers mLayerName;

    // What position in the layer
    public int mOrderNumber;

    // Use this for initialization
    void Start()
    {
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();

        // By using 'ToString()' in an enum, it converts it to be compatible with layer names.
        meshRenderer.sortingLayerName = mLayerName.ToString();

        // How high in the sorting layer.
        meshRenderer.sortingOrder = mOrderNumber;
    }
}
