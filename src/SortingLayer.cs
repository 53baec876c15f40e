/*
 * Keeps the sorting layer and order of every Renderer on this object in line with two serialized
 * values. It runs in edit mode too, and OnValidate reapplies the values after each inspector
 * change, so edits show up without entering play mode. Each property setter writes its stored
 * field and then pushes it to all Renderers found with GetComponents.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Renderer))]
public class SortingLayer : MonoBehaviour
{
    [SerializeField]
    private int orderInLayer;

    private Renderer _renderer;
    [SortingLayer]
    [SerializeField]
    private string layerName = "Default";

    /// <summary>
    /// Applies the serialized values when the object loads, so renderers match them even if no
    /// inspector edit has happened.
    /// </summary>
    void Awake()
    {
        LayerName = layerName;
        OrderInLayer = orderInLayer;
    }

    /// <summary>
    /// Unity calls OnValidate when a serialized value changes in the inspector. Running both
    /// setters here pushes the edit to the renderers at once.
    /// </summary>
    void OnValidate()
    {
        LayerName = layerName;
        OrderInLayer = orderInLayer;
    }

    public string LayerName
    {
        get
        {
            return layerName;
        }
        set
        {
            // Changes every Renderer on the object, not just the one cached by RequireComponent.
            layerName = value;
            foreach (Renderer r in GetComponents<Renderer>())
            {
                r.sortingLayerName = layerName;
            }            
        }
    }

    public int OrderInLayer
    {
        get
        {
            return orderInLayer;
        }
        set
        {
            orderInLayer = value;
            foreach (Renderer r in GetComponents<Renderer>())
            {
                r.sortingOrder = orderInLayer;
            }
        }
    }
}

/// <summary>
/// An empty attribute used to mark layerName. It carries no data.
/// </summary>
class SortingLayerAttribute : PropertyAttribute
{
}
