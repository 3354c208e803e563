/*
 * Picks the active player model generator by CurrentModelIndex, exposing it and its ModelHelper;
 * an index outside ModelGenerators throws.
 */
using UnityEngine;

public class ModelController : MonoBehaviour
{
    public ModelHelper[] Models;
    public PlayerModelGenerator[] ModelGenerators;
    public int CurrentModelIndex;
    
    public ModelHelper ModelHelper
    {
        get { return ModelGenerators[CurrentModelIndex].ModelHelper; }
    }

    public PlayerModelGenerator ModelGenerator
    {
        get { return ModelGenerators[CurrentModelIndex]; }
    }
}
