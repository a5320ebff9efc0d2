/*
 * Serializable pairing of one default material with a list of custom materials.
 */
using System;

using UnityEngine;

[Serializable]
public class MaterialDefaultAndCustom
{
  public Material DefaultMaterial;
  
  public Material[] CustomMaterials;
}
