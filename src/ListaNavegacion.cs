/*
 * A serializable wrapper holding one list of Navegacion entries.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ListaNavegacion
{
    public List<Navegacion> navegacion;
}
