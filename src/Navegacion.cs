/*
 * Plain serializable record: two integer ids and five strings, no behaviour.
 */
using System;

[Serializable]
public class Navegacion
{
    public int id;
    public int id_padre;
    public string nombre;
    public string accion;
    public string ref1;
    public string ref2;
    public string ref3;
}
