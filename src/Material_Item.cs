/*
 * A material's serializable record: names, image and thumbnail links, tag, aplicacion, referencia
 * and empresa_id.
 */
using System;

[Serializable]
public class Material_Item
{
    public string id;
    public string nombre;
    public string image_url;
    public string miniatura_url;
    public string tag;
    public string aplicacion;
    public string referencia;
    public string empresa_id;
}
