/*
 * Serializable quote line: id, parameter and info strings, a count, and materials by key.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class QuoteElement3d
{
    public string id;
    public string parameters;
    public string info;
    public int cant;
    public Dictionary<string, Material_Item> appliedMaterials;
}
