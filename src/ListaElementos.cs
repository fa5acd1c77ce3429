/*
 * A serializable wrapper holding one list of Elemento3d records.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ListaElementos
{
    public List<Elemento3d> items;
}
