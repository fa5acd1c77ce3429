/*
 * A product record as serializable data: catalogue fields, size, price, lock and group flags, its
 * materials, and the scene object it is placed as.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Elemento3d
{
    public string id;
    public string referencia;
    public string nombre;
    public string categoria;
    public string categoria_id;
    public string subcategoria;
    public string link_imagen;
    /// <summary>
    /// Starts as an empty string rather than null, like config.
    /// </summary>
    public string link_assets = "";
    public string link_assets_mat;
    public string link_assets_alt;
    public string config = "";
    public string parameters;
    public string appliedmaterialsjson;
    public float largo;
    public float ancho;
    public float alto;
    public float precio;
    public int id_empresa;
    public int activa;
    public bool isLocked;
    public bool isGroup;
    // Left null until the product's detail is loaded: loadMaterialModels fetches it then.
    public List<Material_Item> materiales;
    /// <summary>
    /// Keyed by where a material applies; starts empty, so a new record can take materials at once.
    /// </summary>
    public Dictionary<string, Material_Item> appliedmateriales = new Dictionary<string, Material_Item>();
    public GameObject relatedObject;
}
