using UnityEngine;

/// <summary>
/// The effect sorter of the legacy battle and SourceLoader: Obrivel.VFXSortHelper on the effect's
/// own layer. Layer and order set before Start are applied in Start.
/// </summary>
public class VFXSorter : Obrivel.VFXSortHelper
{
    void Start()
    {
        UpdateSortingLayer(sortingLayer, sortingOrder);
    }

    public void UpdateSortingLayer(string _sortingLayer, int _sortingOrder)
    {
        UpdateSortingLayer(_sortingLayer, _sortingOrder, gameObject.layer);
    }
}
